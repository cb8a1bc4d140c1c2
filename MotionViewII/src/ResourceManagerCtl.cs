/*
 * Settings are read and written through the .resx file on every call, with no cache. Each read
 * parses the whole file, and each write reads it all, changes one entry and rewrites the file from
 * the start.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Resources;

namespace ResourceManagerCtl
{
    // The user's settings: name and value pairs kept in the .resx file at pathToResxFile.
    public class ResourceManagerCtl
    {
        public string pathToResxFile = "";

        Dictionary<string, string> readAll()
        {
            var settings = new Dictionary<string, string>();
            // A missing file reads as no settings, so readSetting returns its default.
            if (File.Exists(pathToResxFile))
                using (var reader = new ResXResourceReader(pathToResxFile))
                    foreach (DictionaryEntry d in reader)
                        settings[(string)d.Key] = d.Value as string ?? "";
            return settings;
        }

        public string readSetting(string name, string defaultValue)
        {
            string value;
            return readAll().TryGetValue(name, out value) ? value : defaultValue;
        }

        public void writeSetting(string name, string value)
        {
            var settings = readAll();
            settings[name] = value ?? "";
            // The folder is created first so the first write works when neither the file nor its
            // folder exists yet.
            string folder = Path.GetDirectoryName(Path.GetFullPath(pathToResxFile));
            Directory.CreateDirectory(folder);
            // The writer replaces the whole file, so the other entries survive only because
            // readAll loaded them above.
            using (var writer = new ResXResourceWriter(pathToResxFile))
                foreach (var s in settings)
                    writer.AddResource(s.Key, s.Value);
        }
    }
}
