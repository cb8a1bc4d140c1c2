/*
 * Drives the IP camera selector form through its private controls, which are found by field name
 * with reflection, and checks the settings it exposes and the event it raises. Each test builds a
 * fresh selector in a using block, so every form is disposed at the end. The camera URL is
 * expected to follow the address, the stream radio buttons and the camera-type radio buttons as
 * soon as they change, with no extra call. The assembly attribute turns off parallel runs for the
 * whole test assembly, so forms and shared static state from different test classes are never used
 * at the same time.
 */
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Selector = IPCameraSelector.IPCameraSelector;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class IPCameraSelectorTests
{
    /// <summary>
    /// Reads a private instance field of the selector by its exact name and casts it to T; a
    /// misspelt or renamed field makes GetField return null and the call throw, so the test fails
    /// at once.
    /// </summary>
    static T Field<T>(Selector s, string name) =>
        (T)typeof(Selector).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(s);

    /// <summary>
    /// Reads the current settings, changes only the address and assigns them back, so the change
    /// goes through the currentIpSettings setter and is not left in a local value.
    /// </summary>
    static Selector Make(string address)
    {
        var s = new Selector();
        var settings = s.currentIpSettings;
        settings.AxisIpAddress = address;
        s.currentIpSettings = settings;
        return s;
    }

    [Fact]
    public void AxisUrlFollowsStreamTypeAndAddress()
    {
        using (var s = Make("127.0.0.1"))
        {
            Assert.Equal("http://127.0.0.1/axis-cgi/mjpg/video.cgi", s.currentIpSettings.CameraUrl);
            Assert.Equal("http://127.0.0.1/axis-cgi/mjpg/video.cgi", Field<TextBox>(s, "VideoStreamURLTB").Text);
            // Checking a radio button runs its handler at once; the RTSP choice changes both
            // scheme and path and sets CaptureRtspStream, and going back to MJPG rebuilds the http
            // URL in the settings.
            Field<RadioButton>(s, "RtspRB").Checked = true;
            Assert.Equal("rtsp://127.0.0.1/axis-media/media.amp", Field<TextBox>(s, "VideoStreamURLTB").Text);
            Assert.True(s.currentIpSettings.CaptureRtspStream);
            Field<RadioButton>(s, "MjpgRB").Checked = true;
            Assert.Equal("http://127.0.0.1/axis-cgi/mjpg/video.cgi", s.currentIpSettings.CameraUrl);
        }
    }

    [Fact]
    public void OtherCameraHidesAxisBoxesAndHandsOnTypedUrl()
    {
        using (var s = Make("127.0.0.1"))
        {
            // With the other-camera choice the URL box text is handed on exactly as typed while
            // the address-based boxes are hidden; switching back to AxisCamRB rebuilds the URL
            // from the stored address and shows the login boxes again.
            Field<RadioButton>(s, "OtherCamRB").Checked = true;
            Field<TextBox>(s, "VideoStreamURLTB").Text = "http://127.0.0.1:8080/live";
            Assert.False(Field<GroupBox>(s, "AxisSettingsGB").Visible);
            Assert.False(Field<GroupBox>(s, "UserNameGB").Visible);
            Assert.False(Field<GroupBox>(s, "PasswordGB").Visible);
            Assert.Equal(Field<GroupBox>(s, "AxisSettingsGB").Location, Field<GroupBox>(s, "GeneralSettingsGB").Location);
            var settings = s.currentIpSettings;
            Assert.False(settings.isAxisCamera);
            Assert.Equal("http://127.0.0.1:8080/live", settings.CameraUrl);
            Field<RadioButton>(s, "AxisCamRB").Checked = true;
            Assert.True(Field<GroupBox>(s, "UserNameGB").Visible);
            Assert.Equal("http://127.0.0.1/axis-cgi/mjpg/video.cgi", s.currentIpSettings.CameraUrl);
        }
    }

    [Fact]
    public void SettingsWrittenAreReadBack()
    {
        using (var s = new Selector())
        {
            var set = new Selector.IPCamerasSettings
            {
                isAxisCamera = false, CaptureRtspStream = true, AxisIpAddress = "127.0.0.1",
                GenericCameraURL = "rtsp://127.0.0.1/stream", CameraUrl = "rtsp://127.0.0.1/stream",
                loginID = "coach", passwd = "secret"
            };
            s.currentIpSettings = set;
            Assert.Equal(set, s.currentIpSettings);
            s.showAxisSettings = true;
            Assert.True(s.showAxisSettings);
            Assert.False(Field<GroupBox>(s, "GeneralSettingsGB").Visible);
            s.showAxisSettings = false;
            Assert.True(Field<GroupBox>(s, "GeneralSettingsGB").Visible);
        }
    }

    [Fact]
    public void OkRaisesIPConnectEventOnceWithAllSettings()
    {
        using (var s = Make("127.0.0.1"))
        {
            Field<TextBox>(s, "UserNameTB").Text = "coach";
            Field<TextBox>(s, "PasswordTB").Text = "secret";
            // This click comes before any handler is attached and must not throw; only the click
            // after subscribing counts, so exactly one event with every field filled is expected.
            Field<Button>(s, "ConnectButton").PerformClick();   // no subscriber: nothing happens
            var got = new System.Collections.Generic.List<Selector.IPCamerasSettings>();
            s.IPConnectEvent += (sender, settings) => got.Add(settings);
            Field<Button>(s, "ConnectButton").PerformClick();
            var one = Assert.Single(got);
            Assert.True(one.isAxisCamera);
            Assert.False(one.CaptureRtspStream);
            Assert.Equal("http://127.0.0.1/axis-cgi/mjpg/video.cgi", one.CameraUrl);
            Assert.Equal(one.CameraUrl, one.GenericCameraURL);
            Assert.Equal("127.0.0.1", one.AxisIpAddress);
            Assert.Equal("coach", one.loginID);
            Assert.Equal("secret", one.passwd);
        }
    }

    [Fact]
    public void CaptionsComeFromTranslateResources()
    {
        using (var s = new Selector())
        {
            Assert.Equal("RTSP (MP4)", Field<RadioButton>(s, "RtspRB").Text);
            Assert.Equal("IP ADDRESS (xxx.xxx.xxx.xxx)", Field<GroupBox>(s, "AxisIPAddressGB").Text);
            Assert.Equal("AXIS SETTINGS", Field<GroupBox>(s, "AxisSettingsGB").Text);
            // A key with no translation comes back unchanged as the key itself.
            Assert.Equal("missing_key", Translator.Translate.translate("missing_key"));
        }
    }
}
