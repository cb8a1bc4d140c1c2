using System;
using System.Windows.Forms;

namespace CameraExample
{
    /// <summary>
    /// Shows the IPCameraSelector in a window; OK prints the settings it hands on.
    /// Usage: CameraExample.exe [camera address]   (127.0.0.1 when none is given)
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            var selector = new IPCameraSelector.IPCameraSelector { Dock = DockStyle.Fill };
            var settings = selector.currentIpSettings;
            settings.AxisIpAddress = args.Length > 0 ? args[0] : "127.0.0.1";
            selector.currentIpSettings = settings;
            Console.WriteLine("Camera URL: " + selector.currentIpSettings.CameraUrl);
            selector.IPConnectEvent += (sender, s) => Console.WriteLine(
                "isAxisCamera={0} CaptureRtspStream={1} CameraUrl={2} AxisIpAddress={3} GenericCameraURL={4} loginID={5} passwd={6}",
                s.isAxisCamera, s.CaptureRtspStream, s.CameraUrl, s.AxisIpAddress, s.GenericCameraURL, s.loginID, s.passwd);
            var form = new Form { Text = "Camera example", ClientSize = selector.Size };
            form.Controls.Add(selector);
            Application.Run(form);
        }
    }
}
