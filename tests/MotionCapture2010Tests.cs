/*
 * Checks the MotionCapture2010 control and the AxVideoCapX controls it hosts, from listing devices
 * through connecting local and network cameras, recording, trimming and passthrough commands. Each
 * test creates its own control in a using block and writes files into a temp folder of its own,
 * which Dispose deletes. The device list that AxVideoCapX reports is static, so the constructor
 * records it and Dispose restores it after tests that change it. Asynchronous results such as the
 * end of a capture or of a trim are awaited by pumping the message loop, not by blocking.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AxVIDEOCAPXLib;
using StandIns;
using VIDEOCAPXLib;
using Xunit;
using MC = MotionCapture2010.MotionCapture2010;
using State = MotionCapture2010.MotionCapture2010.MCAP_CAPTURE_STATE;

public class MotionCapture2010Tests : IDisposable
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so every test gets its own folder and no
    /// files are shared.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "mcap-" + Guid.NewGuid().ToString("N"));
    readonly string[] devices;

    public MotionCapture2010Tests()
    {
        Directory.CreateDirectory(dir);
        // Records the device names from a throwaway AxVideoCapX before any test changes them.
        using (var c = new AxVideoCapX()) devices = Enumerable.Range(0, c.GetVideoDeviceCount()).Select(c.GetVideoDeviceName).ToArray();
    }

    public void Dispose()
    {
        // Puts the recorded names back so a test that calls SetVideoDevices does not change what
        // later tests see; the folder is then removed with every file written into it.
        AxVideoCapX.SetVideoDevices(devices);
        Directory.Delete(dir, true);
    }

    string F(string name) => Path.Combine(dir, name);
    static AxVideoCapX Cap(MC m, string name = "axVideoCapX1") => (AxVideoCapX)m.Controls[name];
    /// <summary>
    /// Pumps window messages in 5 ms steps until done is true or ms have passed, 10 s by default.
    /// It never fails on timeout, leaving that to the assertion after it; with a done that is
    /// always false it just lets events run for ms milliseconds.
    /// </summary>
    static void Pump(Func<bool> done, int ms = 10000)
    {
        var sw = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && sw.ElapsedMilliseconds < ms) { Application.DoEvents(); Thread.Sleep(5); }
    }
    /// <summary>
    /// Wraps the ref-only passthrough call: the command and second string go in as locals, while l1
    /// to l3 are passed on by ref so callers see the values written back.
    /// </summary>
    static int Pass(MC m, string command, ref int l1, ref int l2, ref int l3, string s2 = "") => m.MCAP_Passthrough(ref command, ref s2, ref l1, ref l2, ref l3);

    [Fact]
    public void ListsAreFilledFromTheDevices()
    {
        AxVideoCapX.SetVideoDevices("Front", "Side");
        using (var m = new MC())
        using (var c = new AxVideoCapX())
        {
            // Camera names get a 1-based Cam prefix, so device 0 named Front becomes Cam1:Front;
            // the audio list has two fixed entries before one entry per audio device.
            Assert.Equal(new[] { "Cam1:Front", "Cam2:Side" }, m.MCAP_CameraList);
            Assert.Equal(new[] { "Do Not Record Audio", "Audio Source: Video Capture Device" }
                .Concat(Enumerable.Range(0, c.GetAudioDeviceCount()).Select(i => "Audio Source: " + c.GetAudioDeviceName(i))), m.MCAP_AudioDeviceList);
            Assert.Equal(Enumerable.Range(0, c.GetVideoCodecCount()).Select(c.GetVideoCodecName), m.MCAP_CodecList);
            Assert.Equal(Enumerable.Range(0, c.GetProfileCount()).Select(c.GetProfileName), m.MCAP_ProfileList);
            Assert.NotEmpty(m.MCAP_ProfileList);
        }
    }

    [Fact]
    public void LocalCameraConnectsWithItsFormatsAndDisconnects()
    {
        using (var m = new MC())
        {
            Assert.True(m.MCAP_ConnectCamera(0, F("a.avi"), 30, false));
            Assert.Equal("640x480x24,0", m.MCAP_VideoFormatList[0]);
            Assert.Equal(new[] { 640, 480 }, new[] { m.MCAP_VideoWidth, m.MCAP_VideoHeight });
            Assert.NotEmpty(m.MCAP_VideoPortsList);
            Assert.NotEmpty(m.MCAP_AudioInputList);
            Assert.True(Cap(m).Preview);
            Assert.True(m.MCAP_QueryConnected());
            // the chosen format is applied again on the next connect
            m.MCAP_SetVideoFormat(1, 1280, 720);
            Assert.True(m.MCAP_ConnectCamera(0, F("a.avi"), 30, false));
            Assert.Equal(new[] { 1280, 720, 1 }, new[] { m.MCAP_VideoWidth, m.MCAP_VideoHeight, m.MCAP_VideoFormatIndex });
            m.MCAP_DisconnectCamera();
            Assert.Equal(State.Idle, m.MCAP_CaptureState);
            Assert.False(m.MCAP_QueryConnected());
            // Camera index 5 and an empty file name both make the connect fail and leave the
            // control disconnected.
            Assert.False(m.MCAP_ConnectCamera(5, F("a.avi"), 30, false));
            Assert.False(m.MCAP_ConnectCamera(0, "", 30, false));
            Assert.False(m.MCAP_QueryConnected());
        }
    }

    [Fact]
    public void NetworkCameraConnectsOnPreviewAndRecordsRtspToMp4()
    {
        using (var m = new MC())
        {
            // Index -1 selects the network camera given by MCAP_IPCameraURL. For an rtsp URL the
            // .avi name passed in is turned into .mp4, so clip.avi becomes clip.mp4, and the
            // connect already leaves the control Previewing.
            m.MCAP_IPCameraURL = "rtsp://127.0.0.1:1/axis-media/media.amp";
            m.MCAP_IPCamera_LoginId = "user";
            Assert.True(m.MCAP_ConnectCamera(-1, F("clip.avi"), 25, false));
            Assert.Equal(State.Previewing, m.MCAP_CaptureState);
            Assert.Equal(F("clip.mp4"), m.MCAP_videoFileName);
            Assert.False(m.MCAP_QueryCapturing());
            Assert.Equal(1, m.MCAP_StartCapture(0));
            Assert.Equal(State.Recording, m.MCAP_CaptureState);
            // hiding and showing the live view keeps the recording
            m.showHideLivePreview(false);
            m.showHideLivePreview(true);
            Pump(() => false, 200);
            Assert.Equal(State.Recording, m.MCAP_CaptureState);
            Assert.True(m.MCAP_QueryCapturing());
            m.MCAP_PauseCapture();
            Assert.Equal(State.Paused, m.MCAP_CaptureState);
            Assert.True(m.MCAP_ResumeCapture());
            m.MCAP_EndCapture();
            Assert.Equal(State.Idle, m.MCAP_CaptureState);
            Assert.True(File.Exists(F("clip.mp4")));
            // an http stream keeps its name; with no stream to open, OnPreviewStarted never comes and the connect fails
            m.MCAP_IPCameraURL = "http://127.0.0.1:1/axis-cgi/mjpg/video.cgi";
            Assert.True(m.MCAP_ConnectCamera(-1, F("clip.avi"), 25, false));
            Assert.Equal(F("clip.avi"), m.MCAP_videoFileName);
            m.MCAP_IPCameraURL = "";
            Assert.False(m.MCAP_ConnectCamera(-1, F("clip.avi"), 25, false));
            Assert.False(m.MCAP_QueryConnected());
        }
    }

    [Fact]
    public void LocalCaptureWithTimeLimitWritesFramesFromTimeAndRate()
    {
        using (var m = new MC())
        {
            Assert.Equal(-1, m.MCAP_StartCapture(2));
            Assert.Equal(State.Idle, m.MCAP_CaptureState);
            int ends = 0;
            m.VideoCaptureEnd += (s, e) => ends++;
            Assert.True(m.MCAP_ConnectCamera(0, F("cap.avi"), 30, false));
            // With a 2 s limit at 30 frames per second the capture stops by itself: one
            // VideoCaptureEnd, back to Idle, and 2 × 30 = 60 frames in the AVI header with 2000
            // captured milliseconds in the stats, despite the pause and resume in between.
            Assert.Equal(1, m.MCAP_StartCapture(2));
            Assert.Equal(State.Recording, m.MCAP_CaptureState);
            m.MCAP_PauseCapture();
            Assert.Equal(State.Paused, m.MCAP_CaptureState);
            Assert.True(m.MCAP_ResumeCapture());
            Assert.Equal(State.Recording, m.MCAP_CaptureState);
            Pump(() => ends > 0);
            Assert.Equal(1, ends);
            Assert.Equal(State.Idle, m.MCAP_CaptureState);
            Assert.Equal(60, AviHeader.Read(F("cap.avi")).frames);
            m.MCAP_RefreshCaptureStats();
            Assert.Equal(new[] { 60, 2000, 640, 480, 0 }, new[] { m.MCAP_NumFrames, m.MCAP_CapturedMSecs, m.MCAP_VideoWidth, m.MCAP_VideoHeight, m.MCAP_DroppedFrames });
        }
    }

    [Fact]
    public void NewFileSplitsTheCaptureAndEndWritesTheRest()
    {
        using (var m = new MC())
        {
            Assert.True(m.MCAP_ConnectCamera(0, F("a.avi"), 30, false));
            Assert.Equal(1, m.MCAP_StartCapture(0));
            Pump(() => false, 300);
            // NewCaptureFile switches to b.avi while recording goes on; after the end, the frame
            // counts of the two files must add up to the total, allowing one frame of difference
            // at the split.
            m.MCAP_NewCaptureFile(F("b.avi"));
            Assert.Equal(F("b.avi"), m.MCAP_videoFileName);
            Assert.Equal(State.Recording, m.MCAP_CaptureState);
            Pump(() => false, 300);
            m.MCAP_EndCapture();
            Assert.Equal(State.Idle, m.MCAP_CaptureState);
            m.MCAP_RefreshCaptureStats();
            int a = AviHeader.Read(F("a.avi")).frames, b = AviHeader.Read(F("b.avi")).frames;
            Assert.True(a > 0 && b > 0 && Math.Abs(a + b - m.MCAP_NumFrames) <= 1, $"{a}+{b} vs {m.MCAP_NumFrames}");
        }
    }

    [Fact]
    public void TrimWritesTheRangeWithProgressThenOneCompletion()
    {
        // Writes a 320x240 source at 30 fps with 300 frames, 10 s. Trimming 2000 to 5000 ms keeps
        // 3 s, so 3 × 30 = 90 frames, and 33333 matches 1,000,000 / 30, the per-frame time in
        // microseconds that AVI headers store.
        AviHeader.Write(F("src.avi"), 320, 240, 30, 300);
        using (var m = new MC())
        {
            int ticks = 0, done = 0;
            m.TrimProgress += (s, e) => ticks++;
            m.TrimComplete += (s, e) => done++;
            m.MCAP_TrimFile(F("src.avi"), "", F("out.avi"), 2000, 5000);
            // The first pump waits for completion, the second lets late progress or completion
            // events arrive, so the checks for one completion and progress 100 run after
            // everything has settled.
            Pump(() => done > 0);
            Pump(() => false, 200);
            Assert.True(ticks > 0);
            Assert.Equal(1, done);
            Assert.Equal(100, m.MCAP_TrimProgress);
            Assert.Equal((33333, 90, 320, 240), AviHeader.Read(F("out.avi")));
        }
    }

    [Fact]
    public void CancelOrStalledProgressEndsTheTrimEarly()
    {
        AviHeader.Write(F("short.avi"), 320, 240, 30, 300);
        AviHeader.Write(F("long.avi"), 320, 240, 30, 1000000);
        using (var m = new MC())
        {
            int done = 0;
            m.TrimComplete += (s, e) => done++;
            // The handler cancels on the first progress tick; the trim still completes exactly
            // once and leaves no output file.
            MC.TrimProgressEvent cancel = (s, e) => m.MCAP_CancelTrim = true;
            m.TrimProgress += cancel;
            m.MCAP_TrimFile(F("short.avi"), "", F("cut.avi"), 0, 10000);
            Pump(() => done > 0);
            Pump(() => false, 200);
            Assert.Equal(1, done);
            Assert.False(File.Exists(F("cut.avi")));
            m.TrimProgress -= cancel;

            // TRIMTIMEOUTSECS is a private instance field lowered to 1 by reflection; a source of
            // 1,000,000 frames with an end far past it keeps the trim going, so the timeout has to
            // end it within 1 to 3.5 s without an output file.
            typeof(MC).GetField("TRIMTIMEOUTSECS", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(m, 1);
            var sw = System.Diagnostics.Stopwatch.StartNew();
            m.MCAP_TrimFile(F("long.avi"), "", F("hung.avi"), 0, 1000000000);
            Pump(() => done > 1);
            Assert.Equal(2, done);
            Assert.InRange(sw.ElapsedMilliseconds, 1000, 3500);
            Assert.False(File.Exists(F("hung.avi")));
            // a source that can't be read ends the trim at once
            m.MCAP_TrimFile(F("missing.avi"), "", F("none.avi"), 0, 1000);
            Assert.Equal(3, done);
        }
    }

    [Fact]
    public void PassthroughGivesLocalRangesAndSetsValues()
    {
        using (var m = new MC())
        {
            Assert.True(m.MCAP_ConnectCamera(0, F("a.avi"), 30, false));
            int l1 = 0, l2 = 0, l3 = 0;
            // Commands have the form Property:verb~magic, with the suffix matched in any case. A
            // get puts the range in l1 and l2 and the current value in l3: zoom runs 100 to 400,
            // so setting 200 reads back as l3 = 200, while 999 lies outside and returns -1.
            // Brightness runs 0 to 255.
            Assert.Equal(0, Pass(m, "Zoom:getzoomrange~MAGIC", ref l1, ref l2, ref l3));
            Assert.Equal(new[] { 100, 400 }, new[] { l1, l2 });
            l1 = 200;
            Assert.Equal(0, Pass(m, "Zoom:setzoomrange~magic", ref l1, ref l2, ref l3));
            Assert.Equal(0, Pass(m, "Zoom:getzoomrange~MAGIC", ref l1, ref l2, ref l3));
            Assert.Equal(200, l3);
            l1 = 128;
            Assert.Equal(0, Pass(m, "Bright:setbrightnessrange~MAGIC", ref l1, ref l2, ref l3));
            Assert.Equal(0, Pass(m, "Bright:getbrightnessrange~MAGIC", ref l1, ref l2, ref l3));
            Assert.Equal(new[] { 0, 255, 128 }, new[] { l1, l2, l3 });
            l1 = 999;
            Assert.Equal(-1, Pass(m, "Zoom:setzoomrange~MAGIC", ref l1, ref l2, ref l3));
            // without ~magic, with two ':' or an unknown property nothing is done
            l1 = 7; l2 = 8; l3 = 9;
            // Rejected commands return -1 and leave all three numbers untouched, which the 7, 8, 9
            // check shows.
            Assert.Equal(-1, Pass(m, "Zoom:getzoomrange", ref l1, ref l2, ref l3));
            Assert.Equal(-1, Pass(m, "Zoom:get:zoomrange~MAGIC", ref l1, ref l2, ref l3));
            Assert.Equal(-1, Pass(m, "Zoom:getwhatever~MAGIC", ref l1, ref l2, ref l3));
            Assert.Equal(new[] { 7, 8, 9 }, new[] { l1, l2, l3 });
        }
    }

    [Fact]
    public void PassthroughSendsPtzToTheNetworkCamera()
    {
        // Listening on port 0 lets the system pick a free port, which is freed again and reused
        // for an HttpListener serving the camera URL. The task collects the raw URLs of the first
        // two requests and closes each response empty.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        var got = Task.Run(() => Enumerable.Range(0, 2).Select(i => { var c = listener.GetContext(); c.Response.Close(); return c.Request.RawUrl; }).ToArray());
        try
        {
            using (var m = new MC())
            {
                m.MCAP_IPCameraURL = $"http://127.0.0.1:{port}/axis-cgi/mjpg/video.cgi";
                Assert.True(m.MCAP_ConnectCamera(-1, F("ip.avi"), 25, false));
                int l1 = 0, l2 = 0, l3 = 0;
                // On a network camera a pan is sent as a ptz.cgi move request carrying the second
                // string as direction, and a zoom set as a zoom request carrying l1, so 5000 gives
                // zoom=5000.
                Assert.Equal(0, Pass(m, "PTZ:ip-pan~MAGIC", ref l1, ref l2, ref l3, "left"));
                l1 = 5000;
                Assert.Equal(0, Pass(m, "Zoom:setzoomrange~MAGIC", ref l1, ref l2, ref l3));
#pragma warning disable xUnit1031 // the camera command is sent synchronously on this thread; the listener answers on its own
                Assert.True(got.Wait(5000));
                Assert.Equal(new[] { "/axis-cgi/com/ptz.cgi?move=left", "/axis-cgi/com/ptz.cgi?zoom=5000" }, got.Result);
#pragma warning restore xUnit1031
                // The network camera reports a zoom range of 1 to 9999 instead of the local 100 to
                // 400.
                Assert.Equal(0, Pass(m, "Zoom:getzoomrange~MAGIC", ref l1, ref l2, ref l3));
                Assert.Equal(new[] { 1, 9999 }, new[] { l1, l2 });
            }
        }
        finally { listener.Close(); }
    }

    [Fact]
    public void AudioDeviceFormatAndCompressionReachTheDevice()
    {
        using (var m = new MC())
        {
            // Audio list entry 0 turns audio off and entry 1, the capture device's own source, is
            // expected to set device index 100; entries from 2 on map to audio device n − 2, so
            // entry 3 gives device 1.
            foreach (var (listIndex, device, audio) in new[] { (0, -1, false), (1, 100, true), (3, 1, true) })
            {
                m.MCAP_SetAudioDevice(listIndex);
                Assert.Equal((device, audio), (Cap(m).AudioDeviceIndex, m.MCAP_CaptureAudio));
            }
            Assert.True(m.MCAP_ConnectCamera(0, F("a.avi"), 30, false));
            m.MCAP_SetVideoFormat(1, 1280, 720);
            m.MCAP_RefreshCaptureStats();
            Assert.Equal(new[] { 1280, 720 }, new[] { m.MCAP_VideoWidth, m.MCAP_VideoHeight });
            // entry 2 is 320x240: its colour format is taken, its size is not
            m.MCAP_SetVideoFormat(2, 1280, 720);
            Assert.Equal(1, m.MCAP_ColorFormat);
            m.MCAP_RefreshCaptureStats();
            Assert.Equal(new[] { 1280, 720 }, new[] { m.MCAP_VideoWidth, m.MCAP_VideoHeight });
            Assert.True(Cap(m).Preview);
            // Compression goes to the second capture control and camera compression to the first,
            // which also stores the index in userCameraCodecIndex.
            m.MCAP_SetCompression(1);
            Assert.Equal(1, Cap(m, "axVideoCapX2").VideoCodecIndex);
            m.MCAP_SetCameraCompression(1);
            Assert.Equal(new[] { 1, 1 }, new[] { Cap(m).VideoCodecIndex, m.userCameraCodecIndex });
        }
    }

    [Fact]
    public void FlipOverlayFrameGrabAndVcrModeFollowTheDevice()
    {
        using (var m = new MC())
        {
            // Before a connect the VCR mode call returns -1 and the overlay handle stays zero;
            // once connected, mode 2 is kept, a call with 0 returns it, and the overlay handle is
            // stored.
            Assert.Equal(-1, m.MCAP_GetSetVCRMode(2));
            m.MCAP_SetBitmapOverlay(5);
            Assert.Equal(IntPtr.Zero, m.MCAP_OverlayImage);
            Assert.True(m.MCAP_ConnectCamera(0, F("a.avi"), 30, false));
            // No frame comes back right after connecting; with EmbedDrawings on and FlipVideo off
            // a 640x480 frame is returned.
            Assert.Null(m.MCAP_GetFrameAsIPic());
            m.MCAP_EmbedDrawings = true;
            m.MCAP_FlipVideo = false;
            using (var pic = m.MCAP_GetFrameAsIPic()) Assert.Equal(new System.Drawing.Size(640, 480), pic.Size);
            Assert.Equal(2, m.MCAP_GetSetVCRMode(2));
            Assert.Equal(2, m.MCAP_GetSetVCRMode(0));
            m.MCAP_SetBitmapOverlay(5);
            Assert.Equal((IntPtr)5, m.MCAP_OverlayImage);
        }
        // a buffer length picks the grabbing preview filter, which a kept flip leaves in place
        using (var m = new MC())
        {
            m.MCAP_BufferLengthSecs = 5;
            Assert.Equal(5, m.MCAP_BufferLengthSecs);
            m.MCAP_FlipVideo = true;
            Assert.True(m.MCAP_ConnectCamera(0, F("a.avi"), 30, false));
            Assert.Equal((2, vcxUseVideoFilterEnum.vcxUseVideoFilterUglyPreview), (Cap(m).VideoFlip, Cap(m).UseVideoFilter));
        }
        // an "mq" camera flips through the VMR filter
        AxVideoCapX.SetVideoDevices("MQ022CG-CM");
        using (var m = new MC())
        {
            Assert.True(m.MCAP_ConnectCamera(0, F("a.avi"), 30, false));
            // Here the flip is set after connecting and still reaches the device.
            m.MCAP_FlipVideo = true;
            Assert.Equal((101, vcxUseVideoFilterEnum.vcxUseVideoFilterVMRFilter), (Cap(m).VideoFlip, Cap(m).UseVideoFilter));
        }
    }

    [Fact]
    public void MouseAndKeysArriveScaledToTheVideo()
    {
        using (var m = new MC())
        {
            // A 640x360 control showing video set to 1280x720 gives a scale of 2, so mouse
            // positions are doubled before they reach the handlers: 100,50 becomes 200,100 and
            // 320,180 becomes 640,360.
            m.Size = new System.Drawing.Size(640, 360);
            // a local camera after a network one shows its video again; the scale follows the size the video is set to
            m.MCAP_IPCameraURL = "rtsp://127.0.0.1:1/axis-media/media.amp";
            Assert.True(m.MCAP_ConnectCamera(-1, F("ip.avi"), 25, false));
            Assert.True(m.MCAP_ConnectCamera(0, F("a.avi"), 30, false));
            Assert.True(Cap(m).Visible);
            m.MCAP_SetVideoFormat(1, 1280, 720);
            var seen = new System.Collections.Generic.List<string>();
            m.MouseDown += (s, e) => seen.Add($"down {e.Button} {e.X},{e.Y}");
            m.MouseMove += (s, e) => seen.Add($"move {e.Button} {e.X},{e.Y}");
            m.MouseUp += (s, e) => seen.Add($"up {e.Button} {e.X},{e.Y}");
            m.KeyPress += (s, e) => seen.Add("key " + e.KeyChar);
            // Raises the events on the inner capture control through Control's non-public On
            // methods, as input over the video would; the key press arrives unchanged.
            Action<string, object> raise = (name, arg) => typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Cap(m), new[] { arg });
            raise("OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 100, 50, 0));
            raise("OnMouseMove", new MouseEventArgs(MouseButtons.Right, 0, 10, 20, 0));
            raise("OnMouseUp", new MouseEventArgs(MouseButtons.Middle, 1, 320, 180, 0));
            raise("OnKeyPress", new KeyPressEventArgs('k'));
            Assert.Equal(new[] { "down Left 200,100", "move Right 20,40", "up Right 640,360", "key k" }, seen);
        }
    }
}
