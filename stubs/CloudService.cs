// Stand-in for the cloud video service the program uploads clips to (a server that can't be had
// here): an upload copies each file into Folder\<provider> and adds it to Received.
using System.Collections.Generic;
using System.IO;

namespace CloudService
{
    public static class CloudService
    {
        public static string Folder = Path.Combine(Path.GetTempPath(), "CloudService");
        public static readonly List<string> Received = new List<string>();

        public static void Upload(string provider, IEnumerable<string> files)
        {
            string dest = Path.Combine(Folder, provider);
            Directory.CreateDirectory(dest);
            foreach (string f in files)
            {
                string target = Path.Combine(dest, Path.GetFileName(f));
                File.Copy(f, target, true);
                Received.Add(target);
            }
        }
    }
}
