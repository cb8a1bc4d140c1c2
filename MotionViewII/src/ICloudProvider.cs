using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace ICloudProvider
{
    // The cloud service the clips are sent to. Its name is the program's "CloudProvider" setting
    // (beside RootFolder under Software\<exe name>\settings); none by default.
    public class ICloudProvider
    {
        string providerName = "";
        Action<Control> colorScheme;

        public void initialize()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\" + Path.GetFileNameWithoutExtension(Application.ExecutablePath) + @"\settings"))
                    if (key != null)
                        providerName = (string)key.GetValue("CloudProvider", "");
            }
            catch { }
        }

        public string getProviderName()
        {
            return providerName;
        }

        public void customColorScheme(Action<Control> initializeColors)
        {
            colorScheme = initializeColors;
        }

        // Shows what is sent while the service takes the files.
        public void sendFiles(List<string> files)
        {
            using (Form progress = new Form())
            {
                progress.Text = "Sending to " + providerName;
                progress.Controls.Add(new Label { Text = string.Join(Environment.NewLine, files.ConvertAll(Path.GetFileName)), Dock = DockStyle.Fill });
                progress.StartPosition = FormStartPosition.CenterScreen;
                if (colorScheme != null)
                    colorScheme(progress);
                progress.Show();
                Application.DoEvents();
                CloudService.CloudService.Upload(providerName, files);
            }
        }
    }
}
