/*
 * Builds one window that joins a network-camera selector, a capture control and a row of buttons,
 * and prints every result to the console. The capture file and camera address come from the
 * arguments. Every button and the selector's connect event call methods on the same capture
 * control. report refreshes the control's statistics before printing them, so each line shows the
 * state right after the call. Events raised by the control (capture end, trim progress and
 * completion, log lines, mouse and keys) are printed as they arrive.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace CameraExample
{
    /// <summary>
    /// Shows the IPCameraSelector above a MotionCapture2010 and joins them: OK on the selector connects the network
    /// camera; the buttons connect local camera 0, start (10 s limit), pause, resume and end a capture into the file,
    /// trim its seconds 1-3, and send a camera command ("Zoom:getzoomrange~MAGIC", "Zoom:setzoomrange~MAGIC 200").
    /// Usage: CameraExample.exe [camera address] [capture file]   (127.0.0.1 and capture.avi in the temp folder when none is given)
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // A relative path is resolved against the current directory, and the trim target is
            // derived from this full path, so it lands in the same folder.
            string file = args.Length > 1 ? Path.GetFullPath(args[1]) : Path.Combine(Path.GetTempPath(), "capture.avi");
            var selector = new IPCameraSelector.IPCameraSelector { Dock = DockStyle.Top };
            var settings = selector.currentIpSettings;
            settings.AxisIpAddress = args.Length > 0 ? args[0] : "127.0.0.1";
            // The settings are assigned back through the setter, so the selector takes the new
            // address even if the getter hands out a copy.
            selector.currentIpSettings = settings;
            Console.WriteLine("Camera URL: " + selector.currentIpSettings.CameraUrl);
            var cap = new MotionCapture2010.MotionCapture2010 { Dock = DockStyle.Fill };
            Console.WriteLine("Cameras: {0}\nCodecs: {1}\nProfiles: {2}\nAudio: {3}", string.Join(", ", cap.MCAP_CameraList),
                string.Join(", ", cap.MCAP_CodecList), string.Join(", ", cap.MCAP_ProfileList), string.Join(", ", cap.MCAP_AudioDeviceList));
            Action<string> report = what =>
            {
                cap.MCAP_RefreshCaptureStats();
                Console.WriteLine("{0}: file={1} state={2} size={3}x{4} frames={5} ms={6} dropped={7} fps={8}", what, cap.MCAP_videoFileName, cap.MCAP_CaptureState,
                    cap.MCAP_VideoWidth, cap.MCAP_VideoHeight, cap.MCAP_NumFrames, cap.MCAP_CapturedMSecs, cap.MCAP_DroppedFrames, cap.MCAP_ActualFramerate);
            };
            selector.IPConnectEvent += (sender, s) =>
            {
                Console.WriteLine("isAxisCamera={0} CaptureRtspStream={1} CameraUrl={2} AxisIpAddress={3} GenericCameraURL={4} loginID={5} passwd={6}",
                    s.isAxisCamera, s.CaptureRtspStream, s.CameraUrl, s.AxisIpAddress, s.GenericCameraURL, s.loginID, s.passwd);
                cap.MCAP_IPCameraURL = s.CameraUrl;
                cap.MCAP_IPCamera_LoginId = s.loginID;
                cap.MCAP_IPCamera_Password = s.passwd;
                // The network camera is connected with index -1 and the local-camera button uses
                // 0. The other arguments are the same, so both capture into file.
                report("Network camera connected=" + cap.MCAP_ConnectCamera(-1, file, 30, false));
            };
            cap.VideoCaptureEnd += (s, e) => report("Capture ended");
            cap.TrimProgress += (s, e) => Console.WriteLine("Trim " + cap.MCAP_TrimProgress + "%");
            cap.TrimComplete += (s, e) => Console.WriteLine("Trim complete");
            cap.LogMessageEvent += (s, m) => Console.WriteLine("Log: " + m);
            cap.MouseDown += (s, e) => Console.WriteLine("Mouse down at video {0},{1}", e.X, e.Y);
            cap.KeyPress += (s, e) => Console.WriteLine("Key " + e.KeyChar);
            var command = new TextBox { Text = "Zoom:getzoomrange~MAGIC", Width = 200 };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            Action<string, Action> button = (text, click) => { var b = new Button { Text = text, AutoSize = true }; b.Click += (s, e) => click(); buttons.Controls.Add(b); };
            button("Local camera 0", () => { report("Local camera connected=" + cap.MCAP_ConnectCamera(0, file, 30, false)); Console.WriteLine("Formats: " + string.Join(" ", cap.MCAP_VideoFormatList)); });
            button("Start", () => report("Start=" + cap.MCAP_StartCapture(10)));
            button("Pause", () => { cap.MCAP_PauseCapture(); report("Paused"); });
            button("Resume", () => report("Resume=" + cap.MCAP_ResumeCapture()));
            button("End", () => { cap.MCAP_EndCapture(); report("Ended"); });
            // For C:\tmp\capture.avi the trimmed copy goes to C:\tmp\capture-trim.avi, because
            // ChangeExtension with null strips ".avi" before the suffix is added. 1000 and 3000
            // are the start and end in milliseconds.
            button("Trim 1-3 s", () => cap.MCAP_TrimFile(file, "", Path.ChangeExtension(file, null) + "-trim.avi", 1000, 3000));
            buttons.Controls.Add(command);
            button("Send", () =>
            {
                string[] parts = command.Text.Split(' ');
                // Only the first two space-separated words are used. "Zoom:setzoomrange~MAGIC 200"
                // gives cmd "Zoom:setzoomrange~MAGIC" and s2 "200"; empty text gives an empty cmd.
                string cmd = parts[0], s2 = parts.Length > 1 ? parts[1] : "";
                int l1 = 0, l2 = 0, l3 = 0;
                // TryParse sets l1 to 0 when the second word is missing or not a number, so "200"
                // passes 200 and a lone command passes 0.
                int.TryParse(s2, out l1);
                // All five arguments go by ref, so the values printed next are whatever the call
                // left in them.
                int ret = cap.MCAP_Passthrough(ref cmd, ref s2, ref l1, ref l2, ref l3);
                Console.WriteLine("{0} returned {1}: l1={2} l2={3} l3={4}", command.Text, ret, l1, l2, l3);
            });
            var form = new Form { Text = "Camera example", ClientSize = new System.Drawing.Size(1000, 640) };
            // Docking is laid out from the last-added control back. The selector therefore takes
            // the top edge, the buttons sit under it and the capture control fills what remains.
            form.Controls.Add(cap);
            form.Controls.Add(buttons);
            form.Controls.Add(selector);
            Application.Run(form);
        }
    }
}
