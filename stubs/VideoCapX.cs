// Stand-in for the VideoCapX ActiveX capture/player library (AxVIDEOCAPXLib, VIDEOCAPXLib). It has no codec:
// it writes and reads only the RIFF AVI main header (frame size, frame count, microseconds a frame); grabbed
// frames are blank. Progress and end events come from a WinForms timer. Also holds what both stand-ins share.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using StandIns;

namespace StandIns
{
    /// <summary>Writes and reads a header-only AVI: RIFF 'AVI ', LIST 'hdrl' with the 'avih' main header, empty LIST 'movi'.</summary>
    public static class AviHeader
    {
        public static void Write(string path, int width, int height, double fps, int frames)
        {
            if (string.IsNullOrEmpty(path) || Path.GetFileNameWithoutExtension(path).ToLower() == "nul") return; // the null device
            using (var w = new BinaryWriter(File.Create(path)))
            {
                Action<string> id = s => w.Write(Encoding.ASCII.GetBytes(s));
                id("RIFF"); w.Write(92); id("AVI "); id("LIST"); w.Write(68); id("hdrl"); id("avih"); w.Write(56);
                foreach (int v in new[] { fps > 0 ? (int)Math.Round(1e6 / fps) : 0, 0, 0, 0, frames, 0, 1, 0, width, height, 0, 0, 0, 0 }) w.Write(v);
                id("LIST"); w.Write(4); id("movi");
            }
        }

        public static (int usPerFrame, int frames, int width, int height) Read(string path)
        {
            using (var r = new BinaryReader(File.OpenRead(path)))
            {
                Func<string> id = () => Encoding.ASCII.GetString(r.ReadBytes(4));
                if (id() != "RIFF" || r.ReadInt32() < 4 || id() != "AVI ") throw new InvalidDataException(path + " is not an AVI file");
                while (r.BaseStream.Length - r.BaseStream.Position >= 8)
                {
                    string chunk = id(); int size = r.ReadInt32();
                    if (chunk == "LIST") { r.ReadBytes(4); continue; }
                    if (chunk != "avih") { r.BaseStream.Seek(size + (size & 1), SeekOrigin.Current); continue; }
                    var v = new int[10];
                    for (int i = 0; i < 10; i++) v[i] = r.ReadInt32();
                    return (v[0], v[4], v[8], v[9]);
                }
                throw new InvalidDataException(path + " has no AVI main header");
            }
        }
    }

    /// <summary>What the ActiveX stand-ins share: OcxState, ISupportInitialize, a status line and the timer their events come from.</summary>
    public abstract class AxStandIn : Control, ISupportInitialize
    {
        readonly Timer timer = new Timer { Interval = 20 };
        protected AxStandIn() { timer.Tick += (s, e) => { bool more = OnTick(); if (!IsDisposed) timer.Enabled = more; }; }
        /// <summary>
        /// This is a plain property that nothing reads, unlike AxHost's OcxState, whose assigned
        /// state is loaded into the ActiveX control when that control is created.
        /// </summary>
        public AxHost.State OcxState { get; set; }
        /// <summary>
        /// BeginInit and EndInit do nothing here, unlike AxHost, whose EndInit completes the setup
        /// of the hosted ActiveX control.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
        /// <summary>Runs on each timer tick; returns whether there is still work for the timer.</summary>
        protected abstract bool OnTick();
        protected abstract string Status { get; }
        protected void Wake() { timer.Enabled = true; Invalidate(); }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Status, Font, ClientRectangle, Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak);
        }
        protected override void Dispose(bool disposing) { if (disposing) timer.Dispose(); base.Dispose(disposing); }
    }
}

namespace VIDEOCAPXLib
{
    public enum vcxUseVideoFilterEnum { vcxUseVideoFilterNone, vcxUseVideoFilterUglyPreview, vcxUseVideoFilterVMRFilter }
    public enum vcxVideoRendererEnum { vcxVRenderer_Default, vcxVideoRendererVMR9, vcxVideoRendererEVR }
    public enum vcxStretchModeEnum { vcxStretchModeCropToFit, vcxSM_PanAndScan }
}

namespace AxVIDEOCAPXLib
{
    using VIDEOCAPXLib;

    public class _DVideoCapXEvents_RecompressProgressEvent { public int nPercent; public int cancel; }
    public delegate void _DVideoCapXEvents_RecompressProgressEventHandler(object sender, _DVideoCapXEvents_RecompressProgressEvent e);
    public class _DVideoCapXEvents_KeyPressEvent { public short keyAscii; }
    public delegate void _DVideoCapXEvents_KeyPressEventHandler(object sender, _DVideoCapXEvents_KeyPressEvent e);
    /// <summary>button: 1 left, 2 right, 4 middle; shift: 1 Shift, 2 Ctrl, 4 Alt; x, y in control pixels.</summary>
    public class _DVideoCapXEvents_MouseEvent { public short button; public short shift; public int x; public int y; }
    public class _DVideoCapXEvents_MouseDownEvent : _DVideoCapXEvents_MouseEvent { }
    public class _DVideoCapXEvents_MouseMoveEvent : _DVideoCapXEvents_MouseEvent { }
    public class _DVideoCapXEvents_MouseUpEvent : _DVideoCapXEvents_MouseEvent { }
    public delegate void _DVideoCapXEvents_MouseDownEventHandler(object sender, _DVideoCapXEvents_MouseDownEvent e);
    public delegate void _DVideoCapXEvents_MouseMoveEventHandler(object sender, _DVideoCapXEvents_MouseMoveEvent e);
    public delegate void _DVideoCapXEvents_MouseUpEventHandler(object sender, _DVideoCapXEvents_MouseUpEvent e);

    /// <summary>
    /// This class derives from Control through AxStandIn, not from AxHost as a wrapper generated
    /// for an ActiveX control does. It therefore hosts no COM object and lacks AxHost members such
    /// as GetOcx.
    /// </summary>
    public class AxVideoCapX : AxStandIn
    {
        static string[] videoDevices = { "USB Video Device" };
        static readonly string[] audioDevices = { "Microphone" }, audioInputs = { "Microphone", "Line In" };
        static readonly string[] videoInputs = { "Video Composite", "Video SVideo" };
        static readonly string[] profiles = { "Windows Media Video 8 for Local Area Network (384 Kbps)", "Windows Media Video 8 for Broadband (NTSC, 700 Kbps)" };
        internal static readonly string[] Codecs = { "Microsoft Video 1", "ffdshow Video Codec" };
        // Each format: width, height, bits a pixel, colour format.
        static readonly int[,] caps = { { 640, 480, 24, 0 }, { 1280, 720, 24, 0 }, { 320, 240, 16, 1 } };
        // Camera control (0 pan, 1 tilt, 3 zoom, 4 exposure, 6 focus) and proc amp (0 brightness, 1 contrast, 5 gamma) ranges: min, max, step, default.
        static readonly Dictionary<int, int[]> cameraRanges = new Dictionary<int, int[]>
            { { 0, new[] { -180, 180, 1, 0 } }, { 1, new[] { -90, 90, 1, 0 } }, { 3, new[] { 100, 400, 10, 100 } }, { 4, new[] { -11, -1, 1, -6 } }, { 6, new[] { 0, 250, 5, 0 } } },
            procAmpRanges = new Dictionary<int, int[]> { { 0, new[] { 0, 255, 1, 128 } }, { 1, new[] { 0, 100, 1, 50 } }, { 5, new[] { 100, 500, 1, 100 } } };

        /// <summary>Sets the video devices every AxVideoCapX lists (one camera by default).</summary>
        public static void SetVideoDevices(params string[] names) { videoDevices = names; }

        public int GetVideoDeviceCount() => videoDevices.Length;
        public string GetVideoDeviceName(int i) => videoDevices[i];
        public int GetAudioDeviceCount() => audioDevices.Length;
        public string GetAudioDeviceName(int i) => audioDevices[i];
        public int GetVideoCodecCount() => Codecs.Length;
        public string GetVideoCodecName(int i) => Codecs[i];
        public int GetProfileCount() => profiles.Length;
        public string GetProfileName(int i) => profiles[i];
        public int GetVideoInputCount() => videoInputs.Length;
        public string GetVideoInputName(int i) => videoInputs[i];
        public int GetAudioInputCount() => audioInputs.Length;
        public string GetAudioInputName(int i) => audioInputs[i];
        public object GetVideoCaps() => caps.Clone();

        public event EventHandler CaptureEnd, RecompressCompleted, PlayerCompleted;
        public event _DVideoCapXEvents_RecompressProgressEventHandler RecompressProgress;
        public event _DVideoCapXEvents_KeyPressEventHandler KeyPressEvent;
        public event _DVideoCapXEvents_MouseDownEventHandler MouseDownEvent;
        public event _DVideoCapXEvents_MouseMoveEventHandler MouseMoveEvent;
        public event _DVideoCapXEvents_MouseUpEventHandler MouseUpEvent;

        public int VideoDeviceIndex { get; set; }
        public int AudioDeviceIndex { get; set; }
        public int VideoInputIndex { get; set; }
        public int AudioInputIndex { get; set; }
        public int VideoCodecIndex { get; set; }
        public int AudioCodecIndex { get; set; }
        public int ProfileIndex { get; set; }
        public int ColorFormat { get; set; }
        public int VideoFlip { get; set; }
        public vcxUseVideoFilterEnum UseVideoFilter { get; set; }
        public vcxVideoRendererEnum VideoRenderer { get; set; }
        public vcxStretchModeEnum StretchMode { get; set; }
        public bool PreviewAudio { get; set; }
        public bool CaptureAudio { get; set; }
        public string VideoSourceURL { get; set; }
        public double CaptureRate { get; set; } = 30;
        public int CapTimeLimit { get; set; }
        public bool CapTimeLimitEnabled { get; set; }

        Size frame = new Size(caps[0, 0], caps[0, 1]);
        bool connected, preview;
        int vcrMode;
        public bool Preview { get => preview; set { preview = value; Invalidate(); } }
        public bool Connected
        {
            get => connected;
            set
            {
                if (value && (VideoDeviceIndex < 0 || VideoDeviceIndex >= videoDevices.Length)) throw new ArgumentException("No video device " + VideoDeviceIndex);
                if (!value) StopCapture();
                connected = value;
                Invalidate();
            }
        }
        public void SetVideoFormatEx(int index) { frame = new Size(caps[index, 0], caps[index, 1]); }
        /// <summary>The device takes only a size that one of its formats has; otherwise it keeps its size.</summary>
        public void SetVideoFormat(int width, int height)
        {
            for (int i = 0; i < caps.GetLength(0); i++)
                if (caps[i, 0] == width && caps[i, 1] == height) frame = new Size(width, height);
        }
        public void ShowVideoSourceDlg() { }
        public void ShowVideoFormatDlg() { }
        public void ShowVideoCodecDlg() { }
        public void SetHighPriority(bool on) { }
        public void SetAudioVolume(int volume) { }
        public void SetAudioInputLevel(int level) { }
        public void SetBitmapOverlay(int index, int bitmapHandle, int x, int y, int width, int height, int transparentColor, int alpha)
        {
            if (!Connected) throw new InvalidOperationException("No device connected");
        }
        /// <summary>Mode 0 asks for the current mode; any other sets it. -1 when no device is connected.</summary>
        public int VCRSetMode(int mode) { if (!Connected) return -1; if (mode != 0) vcrMode = mode; return vcrMode; }

        static int Range(Dictionary<int, int[]> t, int p, bool on, ref int min, ref int max, ref int step, ref int def)
        {
            if (!on || !t.TryGetValue(p, out var r)) return -1;
            min = r[0]; max = r[1]; step = r[2]; def = r[3];
            return 0;
        }
        int Set(Dictionary<int, int[]> t, int p, int value) =>
            Connected && t.TryGetValue(p, out var r) && value >= r[0] && value <= r[1] ? 0 : -1;
        public int CameraControlGetRange(int p, ref int min, ref int max, ref int step, ref int def, ref int flags) { flags = 2; return Range(cameraRanges, p, Connected, ref min, ref max, ref step, ref def); }
        public int CameraControlSet(int p, int value) => Set(cameraRanges, p, value);
        public int GetVideoProcAmpValueRange(int p, ref int min, ref int max, ref int step, ref int def) => Range(procAmpRanges, p, Connected, ref min, ref max, ref step, ref def);
        public int SetVideoProcAmp(int p, int value) => Set(procAmpRanges, p, value);

        // Capture: the frame count follows from the time captured (pauses excluded) and CaptureRate.
        readonly Stopwatch capClock = new Stopwatch();
        double fileStartMs;
        string capFilename = "";
        public bool IsCapturing { get; private set; }
        double LimitMs => CapTimeLimitEnabled && CapTimeLimit > 0 ? CapTimeLimit * 1000.0 : double.MaxValue;
        double CapMs => Math.Min(capClock.Elapsed.TotalMilliseconds, LimitMs);
        int Frames(double ms) => (int)(ms * CaptureRate / 1000);
        void WriteCapFile() => AviHeader.Write(capFilename, frame.Width, frame.Height, CaptureRate, Frames(CapMs - fileStartMs));
        /// <summary>Set while capturing, the file so far is written and the capture goes on into the new one.</summary>
        public string CapFilename
        {
            get => capFilename;
            set { if (IsCapturing) { WriteCapFile(); fileStartMs = CapMs; } capFilename = value; }
        }
        public void StartCapture()
        {
            if (!Connected || string.IsNullOrEmpty(capFilename)) throw new InvalidOperationException("Cannot capture: no device connected or no capture file");
            StopCapture();
            capClock.Restart(); fileStartMs = 0; IsCapturing = true;
            Wake();
        }
        public void PauseCapture() { capClock.Stop(); Invalidate(); }
        public void ResumeCapture() { if (IsCapturing) capClock.Start(); Invalidate(); }
        public void StopCapture()
        {
            if (!IsCapturing) return;
            capClock.Stop(); WriteCapFile(); IsCapturing = false;
            Invalidate();
        }
        public void GetCapStatus(out int width, out int height, out int frames, out int dropped, out int capturedMSecs, out int reserved)
        {
            width = frame.Width; height = frame.Height; frames = Frames(CapMs); dropped = 0; capturedMSecs = (int)CapMs; reserved = 0;
        }
        public double GetActualFrameRate() => Connected ? CaptureRate : 0;

        // Recompress: writes the frames within [startSec, endSec) (each bound taken to the nearest frame), 50 frames a tick.
        class Job { public string dest; public int width, height, count, done; public double fps; }
        Job job;
        public void RecompressEx(string src, string audioFile, string dest, double startSec, double endSec)
        {
            var h = AviHeader.Read(src);
            Func<double, int> at = sec => Math.Max(0, Math.Min(h.frames, h.usPerFrame > 0 ? (int)Math.Round(sec * 1e6 / h.usPerFrame) : 0));
            job = new Job { dest = dest, width = h.width, height = h.height, count = Math.Max(0, at(endSec) - at(startSec)), fps = h.usPerFrame > 0 ? 1e6 / h.usPerFrame : 0 };
            Wake();
        }

        // Player: the position advances with real time while playing.
        readonly Stopwatch playClock = new Stopwatch();
        double playBaseMs;
        public int PlayerNumFrames { get; private set; }
        public double PlayerFrameLenMS { get; private set; }
        public int PlayerWidth { get; private set; }
        public int PlayerHeight { get; private set; }
        public bool PlayerIsPlaying => playClock.IsRunning;
        double PlayerLenMS => PlayerNumFrames * PlayerFrameLenMS;
        public void PlayerOpen(string fileName)
        {
            var h = AviHeader.Read(fileName);
            PlayerClose();
            PlayerNumFrames = h.frames; PlayerFrameLenMS = h.usPerFrame / 1000.0; PlayerWidth = h.width; PlayerHeight = h.height;
            Invalidate();
        }
        public double PlayerGetPos() => Math.Min(playBaseMs + playClock.Elapsed.TotalMilliseconds, PlayerLenMS);
        public void PlayerSetPos(double ms) { playBaseMs = Math.Max(0, Math.Min(ms, PlayerLenMS)); if (playClock.IsRunning) playClock.Restart(); else playClock.Reset(); }
        public void PlayerStart() { if (PlayerGetPos() < PlayerLenMS && !playClock.IsRunning) { playClock.Start(); Wake(); } }
        public void PlayerPause() { playBaseMs = PlayerGetPos(); playClock.Reset(); Invalidate(); }
        public void PlayerStop() { PlayerPause(); playBaseMs = 0; }
        public void PlayerClose() { PlayerStop(); PlayerNumFrames = PlayerWidth = PlayerHeight = 0; PlayerFrameLenMS = 0; Invalidate(); }
        public int PlayerSetFullScreen(int on) => 0;

        public Image GrabFrame() => PlayerWidth > 0 ? new Bitmap(PlayerWidth, PlayerHeight) : new Bitmap(frame.Width, frame.Height);

        // Single frames written one by one into a file.
        Job single;
        public void SingleFrameOpen(string fileName, int width, int height, double fps) { single = new Job { dest = fileName, width = width, height = height, fps = fps }; }
        public void SingleFrameAdd(Bitmap frame) { if (single == null) throw new InvalidOperationException("No single-frame file open"); single.count++; }
        public void SingleFrameClose() { if (single != null) AviHeader.Write(single.dest, single.width, single.height, single.fps, single.count); single = null; }

        protected override bool OnTick()
        {
            if (IsCapturing && capClock.Elapsed.TotalMilliseconds >= LimitMs) { StopCapture(); CaptureEnd?.Invoke(this, EventArgs.Empty); }
            if (playClock.IsRunning && PlayerGetPos() >= PlayerLenMS) { PlayerPause(); PlayerCompleted?.Invoke(this, EventArgs.Empty); }
            var r = job;
            if (r != null)
            {
                r.done = Math.Min(r.count, r.done + 50);
                var e = new _DVideoCapXEvents_RecompressProgressEvent { nPercent = r.count > 0 ? (int)(100L * r.done / r.count) : 100 };
                RecompressProgress?.Invoke(this, e);
                if (e.cancel != 0) { if (job == r) job = null; }
                else if (r.done == r.count)
                {
                    AviHeader.Write(r.dest, r.width, r.height, r.fps, r.count);
                    if (job == r) job = null;
                    RecompressCompleted?.Invoke(this, EventArgs.Empty);
                }
            }
            Invalidate();
            return IsCapturing || playClock.IsRunning || job != null;
        }

        protected override string Status =>
            PlayerWidth > 0 ? $"Player {PlayerWidth}x{PlayerHeight}  {PlayerGetPos():0} / {PlayerLenMS:0} ms" :
            !Connected ? "" : $"{videoDevices[VideoDeviceIndex]}  {frame.Width}x{frame.Height}" + (IsCapturing ? capClock.IsRunning ? "  recording " : "  paused " : Preview ? "  preview" : "") + (IsCapturing ? $"{CapMs / 1000:0.0} s" : "");

        static T Mouse<T>(T a, MouseEventArgs e) where T : _DVideoCapXEvents_MouseEvent
        {
            a.button = (short)(e.Button == MouseButtons.Left ? 1 : e.Button == MouseButtons.Right ? 2 : e.Button == MouseButtons.Middle ? 4 : 0);
            a.shift = (short)(((ModifierKeys & Keys.Shift) != 0 ? 1 : 0) | ((ModifierKeys & Keys.Control) != 0 ? 2 : 0) | ((ModifierKeys & Keys.Alt) != 0 ? 4 : 0));
            a.x = e.X; a.y = e.Y;
            return a;
        }
        protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); MouseDownEvent?.Invoke(this, Mouse(new _DVideoCapXEvents_MouseDownEvent(), e)); }
        protected override void OnMouseMove(MouseEventArgs e) { base.OnMouseMove(e); MouseMoveEvent?.Invoke(this, Mouse(new _DVideoCapXEvents_MouseMoveEvent(), e)); }
        protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); MouseUpEvent?.Invoke(this, Mouse(new _DVideoCapXEvents_MouseUpEvent(), e)); }
        protected override void OnKeyPress(KeyPressEventArgs e) { base.OnKeyPress(e); KeyPressEvent?.Invoke(this, new _DVideoCapXEvents_KeyPressEvent { keyAscii = (short)e.KeyChar }); }
    }
}
