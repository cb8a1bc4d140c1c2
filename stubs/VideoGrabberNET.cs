// Stand-in for the VideoGrabber.NET network-camera library (AxVidgrab_NET, Vidgrab_NET). It reads no stream: every
// setting is a plain property; preview and recording calls raise their events from a WinForms timer; a recording is
// written as a header-only AVI (StandIns.AviHeader); SendIPCameraCommand sends the HTTP GET it is given.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Windows.Forms;
using StandIns;
using Vidgrab_NET;

namespace Vidgrab_NET
{
    public enum TxAuthenticationType { atBasic, atDigest }
    public enum TxCompressionMode { cmNoCompression, cmPassThrough, cmMixed }
    public enum TxCompressionType { ctWithVfWDialog }
    public enum TxFrameGrabber { fgBMPAuto }
    public enum TxIPCameraSetting { ipisIgnoreMissingPackets, ipisTransportLayerTimeoutMs }
    public enum TxRecordingMethod { rmTraditionalAVI, rmTimeShiftedMP4 }
    public enum TxRecordingTimer { rtManualStop, rtAutoStop }
    public enum TxVideoRenderer { vrBasicEngine }
    public enum TxVideoSource { vsIPCamera }
}

namespace AxVidgrab_NET
{
    public class IVideoGrabberNETEvents_OnLogEvent { public string logType; public string infoMsg; }
    public delegate void IVideoGrabberNETEvents_OnLogEventHandler(object sender, IVideoGrabberNETEvents_OnLogEvent e);
    public class IVideoGrabberNETEvents_OnRecordingStartedEvent { public string filename; }
    public delegate void IVideoGrabberNETEvents_OnRecordingStartedEventHandler(object sender, IVideoGrabberNETEvents_OnRecordingStartedEvent e);

    public class AxVideoGrabberNET : AxStandIn
    {
        public bool ASFFixedFrameRate { get; set; }
        public bool ASFMediaServerRemovePublishingPointAfterDisconnect { get; set; }
        public bool AVIDurationUpdated { get; set; } public bool AVIFormatOpenDML { get; set; }
        public bool AVIFormatOpenDMLCompatibilityIndex { get; set; } public bool AdjustOverlayAspectRatio { get; set; }
        public bool AdjustPixelAspectRatio { get; set; } public bool AssociateAudioAndVideoDevices { get; set; }
        public bool AudioDeviceRendering { get; set; } public bool AudioInputMono { get; set; }
        public bool AudioPeakEvent { get; set; } public bool AudioRecording { get; set; }
        public bool AudioSyncAdjustmentEnabled { get; set; } public bool AutoConnectRelatedPins { get; set; }
        public bool AutoRefreshPreview { get; set; } public bool AutoStartPlayer { get; set; }
        public bool BurstMode { get; set; } public bool CameraControlSettings { get; set; }
        public bool ColorKeyEnabled { get; set; } public bool Cropping_Enabled { get; set; }
        public bool Cropping_Outbounds { get; set; } public bool DVDateTimeEnabled { get; set; } public bool DVRgb219 { get; set; }
        public bool DVRecordingInNativeFormatSeparatesStreams { get; set; } public bool DVReduceFrameRate { get; set; }
        public bool DVTimeCodeEnabled { get; set; } public bool Display_Active { get; set; }
        public bool Display_AlphaBlendEnabled { get; set; } public bool Display_AutoSize { get; set; }
        public bool Display_Embedded { get; set; } public bool Display_FullScreen { get; set; }
        public bool Display_MouseMovesWindow { get; set; } public bool Display_StayOnTop { get; set; }
        public bool Display_TransparentColorEnabled { get; set; } public bool Display_VideoPortEnabled { get; set; }
        public bool Display_Visible { get; set; } public bool DualDisplay_Active { get; set; }
        public bool DualDisplay_AlphaBlendEnabled { get; set; } public bool DualDisplay_AutoSize { get; set; }
        public bool DualDisplay_Embedded { get; set; } public bool DualDisplay_FullScreen { get; set; }
        public bool DualDisplay_MouseMovesWindow { get; set; } public bool DualDisplay_StayOnTop { get; set; }
        public bool DualDisplay_TransparentColorEnabled { get; set; } public bool DualDisplay_VideoPortEnabled { get; set; }
        public bool DualDisplay_Visible { get; set; } public bool EventNotificationSynchrone { get; set; }
        public bool FixFlickerOrBlackCapture { get; set; } public bool FrameCaptureWithoutOverlay { get; set; }
        public bool FrameNumberStartsFromZero { get; set; } public bool HoldRecording { get; set; }
        public bool ImageOverlayEnabled { get; set; } public bool ImageOverlay_AlphaBlend { get; set; }
        public bool ImageOverlay_ChromaKey { get; set; } public bool ImageOverlay_StretchToVideoSize { get; set; }
        public bool ImageOverlay_Transparent { get; set; } public bool ImageOverlay_UseTransparentColor { get; set; }
        public bool JPEGProgressiveDisplay { get; set; } public bool LogoDisplayed { get; set; }
        public bool MotionDetector_CompareBlue { get; set; } public bool MotionDetector_CompareGreen { get; set; }
        public bool MotionDetector_CompareRed { get; set; } public bool MotionDetector_Enabled { get; set; }
        public bool MotionDetector_GreyScale { get; set; } public bool MotionDetector_ReduceVideoNoise { get; set; }
        public bool MotionDetector_Triggered { get; set; } public bool MouseWheelEventEnabled { get; set; }
        public bool MultiplexedInputEmulation { get; set; } public bool MuteAudioRendering { get; set; }
        public bool OnFrameBitmapEventSynchrone { get; set; } public bool OpenURLAsync { get; set; }
        public bool OverlayAfterTransform { get; set; } public bool PlayerAudioRendering { get; set; }
        public bool PlayerRefreshPausedDisplay { get; set; } public bool PlayerTrackBarSynchrone { get; set; }
        public bool PreallocCapFileCopiedAfterRecording { get; set; } public bool PreallocCapFileEnabled { get; set; }
        public bool QuickDeviceInitialization { get; set; } public bool RawAudioSampleCapture { get; set; }
        public bool RawCaptureAsyncEvent { get; set; } public bool RawVideoSampleCapture { get; set; }
        public bool RecordingCanPause { get; set; } public bool RecordingInNativeFormat { get; set; }
        public bool RecordingOnMotion_Enabled { get; set; } public bool RecordingPauseCreatesNewFile { get; set; }
        public bool Reencoding_IncludeAudioStream { get; set; } public bool Reencoding_IncludeVideoStream { get; set; }
        public bool Reencoding_UseAudioCompressor { get; set; } public bool Reencoding_UseFrameGrabber { get; set; }
        public bool Reencoding_UseVideoCompressor { get; set; } public bool Reencoding_WMVOutput { get; set; }
        public bool ScreenRecordingLayeredWindows { get; set; } public bool ScreenRecordingNonVisibleWindows { get; set; }
        public bool ScreenRecordingThroughClipboard { get; set; } public bool ScreenRecordingWithCursor { get; set; }
        public bool SpeakerControl { get; set; } public bool StoreDeviceSettingsInRegistry { get; set; }
        public bool SyncCommands { get; set; } public bool TVUseFrequencyOverrides { get; set; }
        public bool TextOverlay_Enabled { get; set; } public bool TextOverlay_HighResFont { get; set; }
        public bool TextOverlay_Scrolling { get; set; } public bool TextOverlay_Shadow { get; set; }
        public bool TextOverlay_Transparent { get; set; } public bool TranslateMouseCoordinates { get; set; }
        public bool UseClock { get; set; } public bool VCRHorizontalLocking { get; set; }
        public bool VideoControlSettings { get; set; } public bool VideoFromImages_RepeatIndefinitely { get; set; }
        public bool VideoProcessing_FlipHorizontal { get; set; } public bool VideoProcessing_FlipVertical { get; set; }
        public bool VideoProcessing_GrayScale { get; set; } public bool VideoProcessing_InvertColors { get; set; }
        public bool VideoQualitySettings { get; set; } public bool VideoVisibleWhenStopped { get; set; }
        public int ASFAudioBitRate { get; set; } public int ASFAudioChannels { get; set; }
        public int ASFBufferWindow { get; set; } public int ASFNetworkMaxUsers { get; set; }
        public int ASFNetworkPort { get; set; } public int ASFProfile { get; set; } public int ASFVideoBitRate { get; set; }
        public int ASFVideoFrameRate { get; set; } public int ASFVideoHeight { get; set; }
        public int ASFVideoMaxKeyFrameSpacing { get; set; } public int ASFVideoQuality { get; set; }
        public int ASFVideoWidth { get; set; } public int AnalogVideoStandard { get; set; }
        public int AspectRatioToUse { get; set; } public int AudioBalance { get; set; }
        public int AudioCompressor { get; set; } public int AudioDevice { get; set; } public int AudioInput { get; set; }
        public int AudioInputBalance { get; set; } public int AudioInputLevel { get; set; }
        public int AudioRenderer { get; set; } public int AudioStreamNumber { get; set; }
        public int AudioSyncAdjustment { get; set; } public int AudioVolume { get; set; }
        public int AutoFileNameMinDigits { get; set; } public int BufferCount { get; set; }
        public int BurstCount { get; set; } public int BurstInterval { get; set; } public int Cropping_Height { get; set; }
        public int Cropping_Width { get; set; } public int Cropping_X { get; set; } public int Cropping_Y { get; set; }
        public int Cropping_Zoom { get; set; } public int DVDTitle { get; set; }
        public int DVDiscontinuityMinimumInterval { get; set; } public int Display_AlphaBlendValue { get; set; }
        public int Display_Height { get; set; } public int Display_Left { get; set; }
        public int Display_Monitor { get; set; } public int Display_PanScanRatio { get; set; }
        public int Display_Top { get; set; } public int Display_TransparentColorValue { get; set; }
        public int Display_Width { get; set; } public int DroppedFramesPollingInterval { get; set; }
        public int DualDisplay_AlphaBlendValue { get; set; } public int DualDisplay_Height { get; set; }
        public int DualDisplay_Left { get; set; } public int DualDisplay_Monitor { get; set; }
        public int DualDisplay_PanScanRatio { get; set; } public int DualDisplay_Top { get; set; }
        public int DualDisplay_TransparentColorValue { get; set; } public int DualDisplay_Width { get; set; }
        public int FrameCaptureHeight { get; set; } public int FrameCaptureWidth { get; set; }
        public int FrameCaptureZoomSize { get; set; } public int FrameRateDivider { get; set; }
        public int ImageOverlaySelector { get; set; } public int ImageOverlay_AlphaBlendValue { get; set; }
        public int ImageOverlay_ChromaKeyLeewayPercent { get; set; } public int ImageOverlay_ChromaKeyRGBColor { get; set; }
        public int ImageOverlay_Height { get; set; } public int ImageOverlay_LeftLocation { get; set; }
        public int ImageOverlay_RotationAngle { get; set; } public int ImageOverlay_TargetDisplay { get; set; }
        public int ImageOverlay_TopLocation { get; set; } public int ImageOverlay_TransparentColorValue { get; set; }
        public int ImageOverlay_Width { get; set; } public int JPEGQuality { get; set; }
        public int MixAudioSamples_CurrentSourceLevel { get; set; }
        public int MixAudioSamples_ExternalSourceLevel { get; set; } public int Mixer_MosaicColumns { get; set; }
        public int Mixer_MosaicLines { get; set; } public int MotionDetector_MaxDetectionsPerSecond { get; set; }
        public int MotionDetector_ReduceCPULoad { get; set; } public int MultiplexedStabilizationDelay { get; set; }
        public int MultiplexedSwitchDelay { get; set; } public int Multiplexer { get; set; }
        public int NotificationSleepTime { get; set; } public int PlayerDuration { get; set; }
        public int PlayerFastSeekSpeedRatio { get; set; } public int PlayerFramePosition { get; set; }
        public int PlayerRefreshPausedDisplayFrameRate { get; set; } public int PlayerSpeedRatio { get; set; }
        public int PlayerTimePosition { get; set; } public int PlaylistIndex { get; set; }
        public int PreallocCapFileSizeInMB { get; set; } public int PreviewZoomSize { get; set; }
        public int RecordingAudioBitRate { get; set; } public int RecordingBacktimedFramesCount { get; set; }
        public int RecordingOnMotion_MotionThreshold { get; set; }
        public int RecordingOnMotion_NoMotionPauseDelayMs { get; set; } public int RecordingTimerInterval { get; set; }
        public int RecordingVideoBitRate { get; set; } public int Reencoding_StartFrame { get; set; }
        public int Reencoding_StartTime { get; set; } public int Reencoding_StopFrame { get; set; }
        public int Reencoding_StopTime { get; set; } public int ScreenRecordingMonitor { get; set; }
        public int SendToDV_DeviceIndex { get; set; } public int SpeakerBalance { get; set; }
        public int SpeakerVolume { get; set; } public int TVChannel { get; set; } public int TVCountryCode { get; set; }
        public int TextOverlay_Left { get; set; } public int TextOverlay_Right { get; set; }
        public int TextOverlay_ScrollingSpeed { get; set; } public int TextOverlay_Selector { get; set; }
        public int TextOverlay_TargetDisplay { get; set; } public int TextOverlay_Top { get; set; }
        public int TunerFrequency { get; set; } public int VideoCompression_DataRate { get; set; }
        public int VideoCompression_KeyFrameRate { get; set; } public int VideoCompression_PFramesPerKeyFrame { get; set; }
        public int VideoCompression_Quality { get; set; } public int VideoCompression_WindowSize { get; set; }
        public int VideoCompressor { get; set; } public int VideoDevice { get; set; } public int VideoFormat { get; set; }
        public int VideoInput { get; set; } public int VideoProcessing_Brightness { get; set; }
        public int VideoProcessing_Contrast { get; set; } public int VideoProcessing_Hue { get; set; }
        public int VideoProcessing_Pixellization { get; set; } public int VideoProcessing_Saturation { get; set; }
        public int VideoRendererExternalIndex { get; set; } public int VideoSize { get; set; }
        public int VideoSource_FileOrURL_StartTime { get; set; } public int VideoSource_FileOrURL_StopTime { get; set; }
        public int VideoSubtype { get; set; } public int VirtualAudioStreamControl { get; set; }
        public int VirtualVideoStreamControl { get; set; } public int ZoomCoeff { get; set; }
        public int ZoomXCenter { get; set; } public int ZoomYCenter { get; set; }
        public double FrameRate { get; set; } public double VideoProcessing_RotationCustomAngle { get; set; }
        public string ASFMediaServerPublishingPoint { get; set; }
        public string ASFMediaServerTemplatePublishingPoint { get; set; }
        public string ASFProfileFromCustomFile { get; set; } public string AutoFileNameDateTimeFormat { get; set; }
        public string AutoFilePrefix { get; set; } public string CaptureFileExt { get; set; }
        public string IPCameraURL { get; set; } public string LicenseString { get; set; }
        public string MotionDetector_Grid { get; set; } public string PlayerFileName { get; set; }
        public string PlayerForcedCodec { get; set; } public string PreallocCapFileName { get; set; }
        public string RecordingFileName { get; set; } public string Reencoding_NewVideoClip { get; set; }
        public string Reencoding_SourceVideoClip { get; set; } public string StoragePath { get; set; }
        public string ThirdPartyDeinterlacer { get; set; } public string Version { get; set; }
        public string VideoFromImages_SourceDirectory { get; set; } public string VideoFromImages_TemporaryFile { get; set; }
        public string VideoSource_FileOrURL { get; set; }
        public TxCompressionMode CompressionMode { get; set; }
        public TxCompressionType CompressionType { get; set; }
        public TxFrameGrabber FrameGrabber { get; set; }
        public TxRecordingMethod RecordingMethod { get; set; }
        public TxRecordingTimer RecordingTimer { get; set; }
        public TxVideoRenderer VideoRenderer { get; set; }
        public TxVideoSource VideoSource { get; set; }
        public new bool DoubleBuffered { get; set; }

        /// <summary>The frame size of the camera's stream.</summary>
        public int RecordingWidth { get; } = 640;
        public int RecordingHeight { get; } = 480;
        public string VideoCompressors => string.Join("\r\n", AxVIDEOCAPXLib.AxVideoCapX.Codecs);
        /// <summary>
        /// Here this only echoes the FrameRate setting while recording and is 0 otherwise, where
        /// the real component reports a rate measured from the incoming stream.
        /// </summary>
        public double CurrentFrameRate => recording ? FrameRate : 0;
        /// <summary>
        /// Always 0 in this stub, while the real component counts the frames it actually dropped.
        /// </summary>
        public int DroppedFrames => 0;

        public event EventHandler OnPreviewStarted, OnRecordingPaused;
        public event IVideoGrabberNETEvents_OnRecordingStartedEventHandler OnRecordingStarted;
        public event IVideoGrabberNETEvents_OnLogEventHandler OnLog;

        readonly Queue<Action> pending = new Queue<Action>();
        readonly Stopwatch recClock = new Stopwatch();
        bool previewing, recording;
        string recFile;
        NetworkCredential login;

        void Raise(Action a) { pending.Enqueue(a); Wake(); }
        void Started() => Raise(() => OnRecordingStarted?.Invoke(this, new IVideoGrabberNETEvents_OnRecordingStartedEvent { filename = recFile }));
        void Log(string type, string msg) => OnLog?.Invoke(this, new IVideoGrabberNETEvents_OnLogEvent { logType = type, infoMsg = msg });
        bool AutoStop => recording && RecordingTimer == TxRecordingTimer.rtAutoStop;
        void WriteRecording()
        {
            // No frames are captured: the file gets only a header, whose frame count is the
            // elapsed recording time times FrameRate, capped at RecordingTimerInterval under
            // auto-stop; 10.3 s at 25 fps gives (int)257.5 = 257 frames.
            double secs = AutoStop ? Math.Min(recClock.Elapsed.TotalSeconds, RecordingTimerInterval) : recClock.Elapsed.TotalSeconds;
            AviHeader.Write(recFile, RecordingWidth, RecordingHeight, FrameRate, (int)(secs * FrameRate));
        }

        /// <summary>
        /// Ignores both arguments and always reports success.
        /// </summary>
        public bool SetIPCameraSetting(TxIPCameraSetting setting, int value) => true;
        public void SetAuthentication(TxAuthenticationType type, string user, string password) { login = string.IsNullOrEmpty(user) ? null : new NetworkCredential(user, password); }
        /// <summary>
        /// Connects to nothing: it only checks that IPCameraURL is set and raises OnPreviewStarted
        /// on a later timer tick, so no camera video is ever shown.
        /// </summary>
        public bool StartPreview()
        {
            if (string.IsNullOrEmpty(IPCameraURL)) { Log("error", "StartPreview: no IP camera URL"); return false; }
            previewing = true;
            Raise(() => OnPreviewStarted?.Invoke(this, EventArgs.Empty));
            return true;
        }
        public bool PausePreview() { previewing = false; Invalidate(); return true; }
        public bool StartRecording()
        {
            if (string.IsNullOrEmpty(IPCameraURL) || string.IsNullOrEmpty(RecordingFileName)) { Log("error", "StartRecording: no URL or file name"); return false; }
            StopRecording();
            recFile = RecordingFileName; recording = previewing = true; recClock.Restart();
            Started();
            return true;
        }
        public bool PauseRecording()
        {
            if (!recording || !RecordingCanPause) return false;
            recClock.Stop();
            Raise(() => OnRecordingPaused?.Invoke(this, EventArgs.Empty));
            return true;
        }
        public bool ResumeRecording() { if (!recording) return false; recClock.Start(); Started(); return true; }
        /// <summary>Writes the recording so far and goes on recording into fileName.</summary>
        public bool RecordToNewFileNow(string fileName, bool resetStreamTime)
        {
            if (!recording) return false;
            WriteRecording(); recFile = fileName; recClock.Restart();
            Started();
            return true;
        }
        public bool StopRecording()
        {
            if (!recording) return false;
            recClock.Stop(); WriteRecording(); recording = false;
            Invalidate();
            return true;
        }
        public void Stop() { StopRecording(); previewing = false; Invalidate(); }
        /// <summary>Drops the events of the commands still pending.</summary>
        public bool Cancel() { pending.Clear(); return true; }
        public bool SendIPCameraCommand(string command)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(command);
                request.Proxy = null; request.Timeout = 3000; request.Credentials = login;
                using (request.GetResponse()) return true;
            }
            catch (Exception ex) { Log("error", "SendIPCameraCommand: " + ex.Message); return false; }
        }

        protected override bool OnTick()
        {
            if (AutoStop && recClock.Elapsed.TotalSeconds >= RecordingTimerInterval) StopRecording();
            while (pending.Count > 0) pending.Dequeue()();
            Invalidate();
            return recording || pending.Count > 0;
        }
        protected override string Status => !previewing ? "" : IPCameraURL + (recording ? recClock.IsRunning ? $"  recording {recClock.Elapsed.TotalSeconds:0.0} s" : "  paused" : "  preview");
    }
}
