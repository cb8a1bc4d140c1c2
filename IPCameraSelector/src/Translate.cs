using System;
using System.Globalization;
using System.IO;
using System.Resources;

namespace Translator
{
    /// <summary>
    /// Reads the file-based resources named "Translate" in the program's folder
    /// (Translate.resources, Translate.&lt;culture&gt;.resources) in the current UI culture.
    /// </summary>
    public static class Translate
    {
        static ResourceManager manager;

        public static string translate(string key)
        {
            try
            {
                if (manager == null)
                    manager = ResourceManager.CreateFileBasedResourceManager("Translate", AppDomain.CurrentDomain.BaseDirectory, null);
                return manager.GetString(key, CultureInfo.CurrentUICulture) ?? key;
            }
            catch (MissingManifestResourceException)
            {
                return key;
            }
        }
    }
}
