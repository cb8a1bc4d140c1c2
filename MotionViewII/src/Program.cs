using System;
using System.IO;
using System.Windows.Forms;

namespace MotionViewII
{
    public static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(CreatePlayBack(Environment.GetCommandLineArgs()));
        }

        // The brand's files sit beside the exe in the folder named as the exe, whose name picks the brand.
        public static PlayBack CreatePlayBack(string[] commandLineArgs)
        {
            return new PlayBack(commandLineArgs) { rebrandingFolder = Path.Combine(Application.StartupPath, Path.GetFileNameWithoutExtension(Application.ExecutablePath)) };
        }
    }
}
