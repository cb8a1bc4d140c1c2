/*
 * Tests PlayerControl alone, without the main window. Host shows a 480 by 360 form at the screen
 * origin with one player filling it and, unless told not to, opens a header-only AVI of 90 frames
 * at 25 fps, so each frame lasts 40 ms and frame n sits at n times 40 ms. The static helpers reach
 * private fields, call private handlers, feed mouse events to the picture box and pump messages,
 * so drawing, timers and menus run without real input. Each test disposes its Host, which closes
 * the form and deletes the AVI.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MotionControl;
using VectorSpace;
using Xunit;
using Translator;

/// <summary>
/// Declares its own F, Call and Pump rather than deriving from ProgramTest.
/// </summary>
public class PlayerControlTests
{
    // a shown player in a window away from the pointer, with a header-only AVI of 90 frames of 40 ms
    sealed class Host : IDisposable
    {
        public readonly Form Form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(0, 0), Size = new Size(480, 360) };
        public readonly PlayerControl Pc = new PlayerControl { Dock = DockStyle.Fill, Tag = "0" };
        public readonly string Avi = Path.GetTempFileName() + ".avi";
        public Host(bool open = true)
        {
            // 320 by 240 at 25 fps with 90 frames: 1000 / 25 gives the 40 ms frame length asserted
            // below.
            StandIns.AviHeader.Write(Avi, 320, 240, 25, 90);
            Form.Controls.Add(Pc);
            Form.Show();
            // open false leaves the file unopened so a test can overwrite it first.
            if (open) Assert.True(Pc.OpenFile(Avi));
        }
        /// <summary>
        /// Disposing the form disposes its child controls, the player among them, before the file
        /// is removed.
        /// </summary>
        public void Dispose() { Form.Dispose(); File.Delete(Avi); }
    }

    /// <summary>
    /// Looks up a field of the object's runtime type by name, public or not; GetField with
    /// NonPublic does not return private fields of base classes, and a missing name gives null and
    /// then a NullReferenceException.
    /// </summary>
    static T F<T>(object o, string name) =>
        (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);

    /// <summary>
    /// Finds only non-public instance methods, so a public one by that name is not found; an
    /// overloaded name throws AmbiguousMatchException.
    /// </summary>
    static void Call(object o, string name, params object[] args) =>
        o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);

    /// <summary>
    /// Calls Control's protected OnMouseDown, OnMouseMove or OnMouseUp on the player's picture box
    /// with a one-click event at x, y, which runs its handlers without real input.
    /// </summary>
    static void Mouse(PlayerControl pc, string what, MouseButtons b, int x, int y) =>
        typeof(Control).GetMethod("OnMouse" + what, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(F<PictureBox>(pc, "pictureBox1"), new object[] { new MouseEventArgs(b, 1, x, y, 0) });

    /// <summary>
    /// A left-button press at the first point, one move to the second and a release there.
    /// </summary>
    static void Drag(PlayerControl pc, string tool, int x1, int y1, int x2, int y2)
    {
        pc.setDrawingTool(tool);
        Mouse(pc, "Down", MouseButtons.Left, x1, y1);
        Mouse(pc, "Move", MouseButtons.Left, x2, y2);
        Mouse(pc, "Up", MouseButtons.Left, x2, y2);
    }

    /// <summary>
    /// Processes messages every 10 ms until the condition holds or ms pass, then returns the
    /// condition's final value for the caller to assert; 3000 ms allows about 300 rounds.
    /// </summary>
    static bool Pump(Func<bool> until, int ms)
    {
        for (DateTime end = DateTime.Now.AddMilliseconds(ms); !until() && DateTime.Now < end; System.Threading.Thread.Sleep(10))
            Application.DoEvents();
        return until();
    }

    /// <summary>
    /// Finds the item by its translated text under the Timing submenu of the context menu; First
    /// throws if either is missing.
    /// </summary>
    static MenuItem TimingItem(PlayerControl pc, string key) =>
        pc.ContextMenu.MenuItems.Cast<MenuItem>().First(m => m.Text == Translate.translate("Timing")).MenuItems.Cast<MenuItem>().First(m => m.Text == Translate.translate(key));

    [Fact]
    public void OpensPlaysSeeksEndsAndCloses()
    {
        using (var h = new Host())
        {
            var pc = h.Pc;
            int ended = 0;
            pc.VideoPlaybackEnded += s => ended++;
            Assert.Equal(90, pc.numFrames);
            Assert.Equal(40, pc.frameLenMS);
            // Opening renders the first frame into the picture box.
            Assert.NotNull(F<PictureBox>(pc, "pictureBox1").Image);
            pc.Play();
            Assert.True(pc.videoIsPlaying);
            // While playing, the picture box is hidden, and Stop shows it again.
            Assert.False(F<PictureBox>(pc, "pictureBox1").Visible);
            pc.Stop();
            Assert.False(pc.videoIsPlaying);
            Assert.True(F<PictureBox>(pc, "pictureBox1").Visible);
            pc.SetFrame(50);
            // Frame 50 at 40 ms is 2000 ms.
            Assert.Equal(2000, pc.currentPos);
            pc.SetFrame(85);
            pc.Play();  // within 10 frames of the end it does not restart
            Assert.False(pc.videoIsPlaying);
            pc.SetFrame(76);
            // From 76 playback runs 14 frames, about 560 ms, to the end, well within the 3000 ms
            // pump, and raises VideoPlaybackEnded once.
            pc.Play();
            Assert.True(Pump(() => ended == 1, 3000));
            // The end is 90 times 40 = 3600 ms.
            Assert.Equal(3600, pc.currentPos);
            pc.Close();
            Assert.Null(F<PictureBox>(pc, "pictureBox1").Image);
            Assert.Equal("", pc.currentVideoFile);
            // FileShare.None throws IOException if any handle to the file is still open, so this
            // proves Close released it.
            File.Open(h.Avi, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            // With no file open the relative position is -1.
            Assert.Equal(-1, pc.SetPosRelativeToSync(1000, 0));
        }
    }

    [Fact]
    public void UnreadableFileIsHandedOnForConversion()
    {
        using (var h = new Host(false))
        {
            string asked = null;
            h.Pc.FileConvertEvent += (s, e) => asked = e.filename;
            // Text in place of the header makes the file unreadable.
            File.WriteAllText(h.Avi, "not a video");
            Assert.False(h.Pc.OpenFile(h.Avi));
            // The failed open hands the path on through FileConvertEvent and leaves no file open.
            Assert.Equal(h.Avi, asked);
            Assert.Equal("", h.Pc.currentVideoFile);
        }
    }

    [Fact]
    public void EachToolNameDrawsItsShapeInTheColourAndWidthOnTheFrame()
    {
        using (var h = new Host())
        {
            var pc = h.Pc;
            pc.setDrawingColor(Color.Blue);
            pc.drawingWidth = 6;
            // tools and types are parallel: each name maps to the ToolType at the same index, e.g.
            // target to TargetLeft and ekgleft to SineEKGLeft.
            var tools = new[] { "line", "circle", "angle", "quickangle", "square", "lightmouseleft", "target", "free", "porthole", "spotlight", "polyline", "polycurve", "polylinearrow", "polycurvearrow", "text", "ekgleft", "ekgright", "ekgup", "ekgdown", "sineleft", "sineright", "sineup", "sinedown" };
            var types = new[] { ToolType.Line, ToolType.Circle, ToolType.Angle, ToolType.QuickAngle, ToolType.Square, ToolType.LightMouseLeft, ToolType.TargetLeft, ToolType.Free, ToolType.Porthole, ToolType.SpotLight, ToolType.Polyline, ToolType.PolyCurve, ToolType.PolylineArrow, ToolType.PolyCurveArrow, ToolType.Text, ToolType.SineEKGLeft, ToolType.SineEKGRight, ToolType.SineEKGUp, ToolType.SineEKGDown, ToolType.SineLeft, ToolType.SineRight, ToolType.SineUp, ToolType.SineDown };
            for (int i = 0; i < tools.Length; i++)
            {
                pc.setDrawingTool(tools[i]);
                Mouse(pc, "Down", MouseButtons.Left, 100, 100);
                // After press and move, before release, the shape already sits last in Shapes with
                // the current colour and width.
                Mouse(pc, "Move", MouseButtons.Left, 180, 150);
                var s = pc.vs.Shapes.Last();
                Assert.Equal(types[i], s.Tool);
                Assert.Equal(Color.Blue.ToArgb(), s.Color.ToArgb());
                Assert.Equal(6, s.Width);
                Mouse(pc, "Up", MouseButtons.Right, 180, 150);
                // Clearing keeps Last() on the newly drawn shape each round.
                pc.vs.ClearAll();
            }
            Drag(pc, "line", 100, 100, 300, 100);
            var bmp = (Bitmap)F<PictureBox>(pc, "pictureBox1").Image;
            // The line runs from (100, 100) to (300, 100), so its midpoint (200, 100) is painted
            // blue in the picture box's image.
            Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(200, 100).ToArgb());
        }
    }

    [Fact]
    public void SelectDeleteAndTypedText()
    {
        using (var h = new Host())
        {
            var pc = h.Pc;
            Drag(pc, "line", 100, 100, 300, 100);
            // A select drag of zero length on the line's midpoint selects it.
            Drag(pc, "select", 200, 100, 200, 100);
            Assert.NotNull(pc.vs.GetSelectedShape());
            pc.deleteSelectedItems();
            Assert.Empty(pc.vs.Shapes);
            // A text click at (50, 50) starts a text shape that takes the typed keys; Single also
            // proves no second shape was added.
            Drag(pc, "text", 50, 50, 50, 50);
            foreach (char c in "Hi")
                pc.SendKeys(pc, new KeyPressEventArgs(c));
            Assert.Equal("Hi", ((TextShape)pc.vs.Shapes.Single()).Text);
        }
    }

    [Fact]
    public void TimingItemsSetTheSelectedShapesMomentsAndShowAllToggles()
    {
        using (var h = new Host())
        {
            var pc = h.Pc;
            // true enables the Timing items, as the next test shows by passing false.
            pc.addToContextMenu(new MenuItem[0], true);
            Drag(pc, "line", 100, 100, 300, 100);
            Drag(pc, "select", 200, 100, 200, 100);
            var s = (Shape)pc.vs.GetSelectedShape();
            pc.SetFrame(50);
            TimingItem(pc, "ShowDrawingNow").PerformClick();
            // Frame 50 gives a start of 2000 ms with no end, float.MaxValue, and turns on temporal
            // rendering.
            Assert.Equal(2000, s.StartMoment);
            Assert.Equal(float.MaxValue, s.EndMoment);
            Assert.True(pc.vs.TemporalRendering);
            pc.SetFrame(60);
            TimingItem(pc, "HideDrawingNow").PerformClick();
            // Frame 60 gives an end of 2400 ms.
            Assert.Equal(2400, s.EndMoment);
            TimingItem(pc, "ShowDrawingAlways").PerformClick();
            // Always resets start to 0 and end to float.MaxValue.
            Assert.Equal(0, s.StartMoment);
            Assert.Equal(float.MaxValue, s.EndMoment);
            var showAll = TimingItem(pc, "ShowAllDrawings");
            // ShowAllDrawings toggles: the first click checks it and shows every shape regardless
            // of time, the second restores temporal rendering.
            showAll.PerformClick();
            Assert.False(pc.vs.TemporalRendering);
            Assert.True(showAll.Checked);
            showAll.PerformClick();
            Assert.True(pc.vs.TemporalRendering);
        }
    }

    [Fact]
    public void WithoutEliteTheTimingItemsAreDisabled()
    {
        using (var h = new Host())
        {
            h.Pc.addToContextMenu(new[] { new MenuItem("host item") }, false);
            // Items passed in come first in the context menu.
            Assert.Equal("host item", h.Pc.ContextMenu.MenuItems[0].Text);
            foreach (var key in new[] { "ShowDrawingAlways", "ShowDrawingNow", "HideDrawingNow", "ShowAllDrawings" })
                Assert.False(TimingItem(h.Pc, key).Enabled);
            // Temporal rendering stays off.
            Assert.False(h.Pc.vs.TemporalRendering);
        }
    }

    [Fact]
    public void ZoomPanAndCentre()
    {
        using (var h = new Host())
        {
            var pc = h.Pc;
            var hBar = F<HScrollBar>(pc, "hScrollBar1");
            var vBar = F<VScrollBar>(pc, "UpDownSlider");
            pc.zoom = 2;
            // Zoom above 1 shows the scroll bars.
            Assert.True(hBar.Visible);
            pc.centerVideo();
            // Centring puts the horizontal bar at 50.
            Assert.Equal(50, hBar.Value);
            pc.panVideoLeft();
            // Each pan moves a bar by 10: 50, 40, then 60 after two steps right; up and down do
            // the same on the vertical bar.
            Assert.Equal(40, hBar.Value);
            pc.panVideoRight();
            pc.panVideoRight();
            Assert.Equal(60, hBar.Value);
            int v = vBar.Value;
            pc.panVideoUp();
            Assert.Equal(v - 10, vBar.Value);
            pc.panVideoDown();
            Assert.Equal(v, vBar.Value);
            hBar.Value = 95;
            pc.panVideoRight();  // a step past the bar is skipped
            // 95 plus 10 passes the bar, so the value stays 95; 5 minus 10 likewise leaves 5.
            Assert.Equal(95, hBar.Value);
            hBar.Value = 5;
            pc.panVideoLeft();
            Assert.Equal(5, hBar.Value);
            pc.zoom = 1;
            // Back at zoom 1 both bars hide.
            Assert.False(hBar.Visible);
            Assert.False(vBar.Visible);
        }
    }

    [Fact]
    public void CameraWithoutZoomAsksThePlayerForOneDigitalZoomStep()
    {
        using (var h = new Host())
        {
            var cc = new CaptureControl.CaptureControl();
            h.Form.Controls.Add(cc);
            cc.showCamControls = true;
            // Wiring the capture control into the player lets its zoom buttons reach the player.
            h.Pc.motionCapture = cc.axMotionCapture1;
            h.Pc.captureCtl = cc;
            ((Button)cc.Controls.Find("ZoomInBtn", true)[0]).PerformClick();
            // One step is 0.5: zoom in gives 1.5 and zoom out returns to 1.0.
            Assert.Equal(1.5, h.Pc.zoom);
            ((Button)cc.Controls.Find("ZoomOutBtn", true)[0]).PerformClick();
            Assert.Equal(1.0, h.Pc.zoom);
        }
    }

    [Fact]
    public void SyncOffsetsAndRange()
    {
        using (var h = new Host())
        {
            var pc = h.Pc;
            int changed = 0;
            pc.SyncPositionChangedEvent += s => changed++;
            // Begin 10, end 80 and sync frame 6, so the player moves to 6 times 40 = 240 ms.
            pc.SetInOutSync(10, 80, 6);
            Assert.Equal(10, pc.BeginFrame);
            Assert.Equal(80, pc.EndFrame);
            Assert.Equal(240, pc.currentPos);
            // The position is the sync point's time plus the master's: 240 + 1000 = 1240.
            Assert.Equal(1240, pc.SetPosRelativeToSync(1000, 0));
            Assert.Equal(1240, pc.currentPos);
            pc.setMomentOfInterest(200);  // outside the slider: ignored
            pc.setMomentOfInterest(0);  // frame 0 now meets the master's 1000 ms
            // Across these calls SyncPositionChangedEvent has been raised twice.
            Assert.Equal(2, changed);
            // Frame 0 now meets the master's 1000 ms, so master 2000 gives 0 + 1000 = 1000.
            Assert.Equal(1000, pc.SetPosRelativeToSync(2000, 0));
            pc.SetFrame(85);  // no further than the end frame
            // End frame 80 times 40 = 3200 ms.
            Assert.Equal(3200, pc.currentPos);
            var info = pc.getFileInfo();
            Assert.Equal(h.Avi, info.filename);
            // The info reports seconds: begin 10 is 0.4 s and end 80 is 3.2 s, compared to six
            // decimals.
            Assert.Equal(0.4, info.startMoment, 6);
            Assert.Equal(3.2, info.endMoment, 6);
        }
    }

    [Fact]
    public void AddedMenuItemsAndTheMenusRaiseTheirEvents()
    {
        using (var h = new Host())
        {
            var pc = h.Pc;
            string seen = "";
            // Every handler appends to seen, so the final string records which events were raised
            // and in what order.
            pc.MenuSelectedEvent += (s, mi) => seen += mi.Text;
            pc.FileTrimEvent += (s, e) => seen += " trim " + (e.filename == h.Avi);
            pc.FileOverlayEvent += (s, e) => seen += " overlay";
            pc.AboutEventEvent += s => seen += " about";
            pc.ShowControlsEventEvent += s => seen += " controls";
            pc.StrobeEvent += s => seen += " strobe";
            pc.FileCloseRequestedEvent += (s, e) => seen += " close " + (e.filename == h.Avi);
            pc.FileClosedEvent += (s, e) => seen += " closed " + pc.currentVideoFile;
            // Saved is inserted at index 6 of the File menu; Watch is appended to the end of View.
            pc.createMenuItem("file", "Saved", 6);
            pc.createMenuItem("view", "Watch");
            var file = F<ToolStripMenuItem>(pc, "FileToolStripMenuItem");
            var view = F<ToolStripMenuItem>(pc, "ViewToolStripMenuItem");
            file.DropDownItems[6].PerformClick();
            var watch = (ToolStripMenuItem)view.DropDownItems[view.DropDownItems.Count - 1];
            watch.PerformClick();
            // The added View item toggles its check on click.
            Assert.True(watch.Checked);
            foreach (var name in new[] { "ExportToolStripMenuItem", "overlayMicroPlayer2ToolStripMenuItem", "aboutToolStripMenuItem", "controlPanelToolStripMenuItem", "strobeToolStripMenuItem", "closeToolStripMenuItem" })
                F<ToolStripMenuItem>(pc, name).PerformClick();
            // Export raises FileTrimEvent with the open file, and by the time FileClosedEvent
            // fires currentVideoFile is already empty, so the string ends with "closed ".
            Assert.Equal("SavedWatch trim True overlay about controls strobe close True closed ", seen);
        }
    }

    [Fact]
    public void ControlsAutoHideAndComeBack()
    {
        using (var h = new Host())
        {
            var pc = h.Pc;
            var menu = F<MenuStrip>(pc, "menuStrip1");
            var basePanel = F<Panel>(pc, "BasePanel");
            int menuHeight = menu.Height, baseHeight = basePanel.Height;
            pc.ShowHideControls(false);
            // Hiding is not instant: the menu keeps its height until the timer has shrunk the base
            // panel to 0, after which the menu is 4 pixels high.
            Assert.Equal(menuHeight, menu.Height);
            Assert.True(Pump(() => basePanel.Height == 0, 3000));
            Assert.Equal(4, menu.Height);
            // Showing restores both heights at once.
            pc.ShowHideControls(true);
            Assert.Equal(menuHeight, menu.Height);
            Assert.Equal(baseHeight, basePanel.Height);
            pc.autoHideControls = false;
            pc.ShowHideControls(false);
            // With auto-hide off, asking to hide does not start the timer.
            Assert.False(F<Timer>(pc, "hideControlsTimer").Enabled);
            pc.PreventAllPanelsFromShowing = true;
            // PreventAllPanelsFromShowing collapses the base panel at once, and clearing it
            // restores the height.
            Assert.Equal(0, basePanel.Height);
            pc.PreventAllPanelsFromShowing = false;
            Assert.Equal(baseHeight, basePanel.Height);
        }
    }

    [Fact]
    public void NoLicensePanelCrossesTheMiddleAndDockingMovesThePlayer()
    {
        using (var h = new Host())
        {
            var pc = h.Pc;
            pc.handleNoLicense("line", true);
            var panel = F<Panel>(pc, "NoLicensePanel");
            Assert.True(panel.Visible);
            // The panel spans the full width and starts at the player's vertical middle.
            Assert.Equal(new Rectangle(0, pc.Height / 2, pc.Width, panel.Height), panel.Bounds);
            Assert.False(F<ToolStripMenuItem>(pc, "rawVideoToolStripMenuItem").Enabled);
            // After handleNoLicense with true, distraction is forced and raw video is disabled.
            Assert.True(pc.vs.forceDistraction);
            pc.DockUndockControl(false);
            // Undocking moves the player into a window of its own; closing that window docks it
            // back into the host form.
            Assert.NotSame(h.Form, pc.Parent);
            ((Form)pc.Parent).Close();
            Assert.Same(h.Form, pc.Parent);
        }
    }

    [Fact]
    public void LessonIsCompressedWithProgressAndCompletion()
    {
        // The capture control is never added to a form; the second using disposes it.
        using (var h = new Host())
        using (var cc = new CaptureControl.CaptureControl())
        {
            h.Pc.motionCapture = cc.axMotionCapture1;
            h.Pc.captureCtl = cc;
            string output = h.Avi + ".wmv";
            int progress = 0;
            bool done = false;
            h.Pc.lessonCompressionProgress += (s, p) => progress = p;
            h.Pc.lessonCompressionComplete += (s, e) => done = true;
            // Compresses the 90-frame AVI into output; the handlers record the last progress value
            // and completion.
            h.Pc.CompressLesson(h.Avi, output);
            Assert.True(Pump(() => done, 5000));
            Assert.Equal(100, progress);
            // The output keeps all 90 frames, and progress ends at 100.
            Assert.Equal(90, StandIns.AviHeader.Read(output).frames);
            File.Delete(output);
        }
    }
}
