using System.IO;
using System.Linq;

namespace CSUtilities
{
    public static class Utilities
    {
        // Drops every character that a file name may not hold, on Windows as here.
        public static string sanitizeFilename(string name)
        {
            char[] bad = Path.GetInvalidFileNameChars().Concat("\\/:*?\"<>|").ToArray();
            return new string(name.Where(c => c >= ' ' && !bad.Contains(c)).ToArray());
        }
    }
}
