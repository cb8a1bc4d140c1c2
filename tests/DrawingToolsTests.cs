/*
 * Drives the playback window's drawing, timing, film-strip, zoom and image tools as a user would,
 * and checks the shapes, files, status text and pixels that result. Synthetic mouse and key events
 * go into player 1's picture box and the window's handlers. Each test first writes a header-only
 * 25 fps AVI of the length it needs into the Captured Videos folder, then opens it with a User
 * whose scripted replies answer the dialogs that appear, and pauses it before acting. The last
 * test also drives a Canvas directly, without any window.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MotionControl;
using MotionViewII;
using VectorSpace;
using Xunit;

public class DrawingToolsTests : ProgramTest
{
    /// <summary>
    /// The event name is built as "OnMouse" plus Down, Move or Up, and the picture box's protected
    /// handler is invoked with it, so the player's own mouse handlers run as for a real mouse;
    /// clicks defaults to 1 and the wheel delta is always 0.
    /// </summary>
    static void Mouse(PlayerControl p, string what, MouseButtons b, int x, int y, int clicks = 1) =>
        Call(F<PictureBox>(p, "pictureBox1"), "OnMouse" + what, new MouseEventArgs(b, clicks, x, y, 0));

    static void Click(PlayerControl p, MouseButtons b, int x, int y)
    {
        Mouse(p, "Down", b, x, y);
        Mouse(p, "Up", b, x, y);
    }

    static void Press(PlayBack pb, string button) => F<Button>(pb, button).PerformClick();

    // the tool's button, then a drag on player 1; a poly tool takes one more click, and a right click ends it
    static Shape Draw(PlayBack pb, string button, int x1, int y1, int x2, int y2)
    {
        // Every drawing goes onto the first player, whatever players are showing.
        PlayerControl p = pb.Ucontrols[0];
        F<RadioButton>(pb, button).Checked = true;
        Mouse(p, "Down", MouseButtons.Left, x1, y1);
        Mouse(p, "Move", MouseButtons.Left, x2, y2);
        Mouse(p, "Up", MouseButtons.Left, x2, y2);
        // For a tool that is not a poly tool, PolyActive is already false after the drag and the
        // body never runs. For a poly tool, the first extra point is a left click 30 px right of
        // the drag's end, and right clicks follow until the shape is closed.
        for (MouseButtons b = MouseButtons.Left; p.vs.PolyActive; b = MouseButtons.Right)
        {
            Mouse(p, "Down", b, x2 + 30, y1);
            Assert.Equal(b == MouseButtons.Right, p.noContextMenu);   // the right click that ends the shape opens no menu
            Mouse(p, "Up", b, x2 + 30, y1);
        }
        // LastOrDefault gives null when the tool added no shape, which the image test relies on.
        return p.vs.Shapes.LastOrDefault();
    }

    string Clip25(int frames, string name = "swing_cam1.avi")
    {
        string file = Path.Combine(root, "Captured Videos", name);
        // Each clip is 320 by 240 at 25 fps, so one frame lasts 40 ms, and 150 frames make 6 s.
        StandIns.AviHeader.Write(file, 320, 240, 25, frames);
        return file;
    }

    static void Key(PlayBack pb, string what, EventArgs e) => Call(pb, "OnKey" + what, e);

    // the clip in player 1, paused after Auto Play started it
    PlayBack Paused(User user, string clip)
    {
        PlayBack pb = Start(user, clip);
        // Unchecking PlayPause stops the playback that Auto Play started.
        F<CheckBox>(pb, "PlayPause").Checked = false;
        return pb;
    }

    static void Seek(PlayBack pb, int frame)
    {
        F<TrackBar>(pb, "trackBar1").Value = frame;
        // Setting TrackBar.Value from code does not raise Scroll, so the handler is called by hand
        // to move the players.
        Call(pb, "trackBar1_Scroll", pb, EventArgs.Empty);
    }

    [Fact]
    public void EachToolButtonDrawsItsShapeAndColourSelectDeleteClearAndTextWork()
    {
        string clip = Clip25(150);
        using (User user = new User(trial, elite, User.Says("OK")))
        {
            PlayBack pb = Paused(user, clip);
            PlayerControl p = pb.Ucontrols[0];
            // Each entry is a button prefix and, after a colon, the tool it should draw; with no
            // colon, t.Last() is the prefix itself. For example, "Box:Square" presses BoxButton
            // and expects Square, while "Circle" expects Circle.
            string[] tools = ("Line Arrow:PolylineArrow Box:Square Circle Angle QuickAngle Free Target:TargetLeft Poly:Polyline PolyArrow:PolylineArrow Curve:PolyCurve " +
                "CurveArrow:PolyCurveArrow SineLeft SineRight SineUp SineDown Port:Porthole SpotLight Trak:Polyline").Split(' ');
            foreach (string[] t in tools.Select(t => t.Split(':')))
                Assert.Equal(t.Last(), Draw(pb, t[0] + "Button", 40, 40, 90, 80).Tool.ToString());
            // Each tool must add exactly one shape.
            Assert.Equal(tools.Length, p.vs.Shapes.Count);
            // The last tool drawn, Trak, leaves the shared drawing tool at "polyline" on every
            // player, not just the one drawn on.
            Assert.All(pb.Ucontrols, x => Assert.Equal("polyline", F<string>(x, "currentDrawingTool")));

            F<Button>(pb, "ColorButton").ForeColor = Color.Blue;    // the colour dialog starts at it; the user says OK
            Press(pb, "ColorButton");
            Assert.Equal(Color.Blue.ToArgb(), Draw(pb, "LineButton", 20, 150, 120, 150).Color.ToArgb());

            // A zero-length drag with the select tool picks the shape under (70,150), which is the
            // blue line from (20,150) to (120,150).
            Draw(pb, "SelectButton", 70, 150, 70, 150);
            Press(pb, "DeleteButton");
            Assert.DoesNotContain(p.vs.Shapes, s => s.Color.ToArgb() == Color.Blue.ToArgb());
            // Every earlier shape starts at (40,40), so this picks one of them, and the Delete key
            // removes just that one.
            Draw(pb, "SelectButton", 40, 40, 40, 40);
            Key(pb, "Down", new KeyEventArgs(Keys.Delete));
            Assert.Equal(tools.Length - 1, p.vs.Shapes.Count);
            Press(pb, "ClearAll");
            Assert.Empty(p.vs.Shapes);

            // A single click places an empty text shape, and the key presses are appended to it in
            // order.
            Draw(pb, "TextButton", 30, 30, 30, 30);
            foreach (char c in "Hi ")
                Key(pb, "Press", new KeyPressEventArgs(c));
            Assert.Equal("Hi ", ((TextShape)p.vs.Shapes.Single()).Text);
        }
    }

    [Fact]
    public void APresetSavedFromThePlayersMenuComesBackAfterClearAll()
    {
        string clip = Clip25(150);
        using (User user = new User(trial, elite))
        {
            PlayBack pb = Paused(user, clip);
            PlayerControl p = pb.Ucontrols[0];
            AskAboutPreset ask = F<AskAboutPreset>(pb, "askAboutPreset");  // shown twice, each time the user says OK
            // The result is set through BeginInvoke so that it lands after ShowDialog's modal loop
            // has started; setting DialogResult on a modal form closes it.
            ask.VisibleChanged += delegate { if (ask.Visible) ask.BeginInvoke((MethodInvoker)delegate { ask.DialogResult = DialogResult.OK; }); };
            Draw(pb, "BoxButton", 20, 20, 80, 60);
            Draw(pb, "CurveArrowButton", 30, 100, 60, 140);
            string[] before = p.vs.Shapes.Select(s => s.ToLine()).ToArray();
            // Menu items are found by their translated captions, so the lookup follows the current
            // language.
            Func<Menu, string, MenuItem> item = (m, key) => m.MenuItems.Cast<MenuItem>().First(i => i.Text == Translator.Translate.translate(key));
            ask.PresetName.Text = "serve";
            item(item(p.ContextMenu, "Presets"), "SavePreset").PerformClick();
            Assert.True(File.Exists(Path.Combine(root, "Presets", "serve.preset")));
            Press(pb, "ClearAll");
            item(item(p.ContextMenu, "Presets"), "LoadPreset").PerformClick();
            // The shapes are compared through their ToLine serialisations, so the loaded preset
            // must match the saved one field for field.
            Assert.Equal(before, p.vs.Shapes.Select(s => s.ToLine()));
        }
    }

    [Fact]
    public void InOutAndOnTimeTheSelectedShapeAndRevealAllShowsEveryShape()
    {
        string clip = Clip25(150);
        using (User user = new User(trial, elite))
        {
            PlayBack pb = Paused(user, clip);
            PlayerControl p = pb.Ucontrols[0];
            // The shape counts as shown when the pixel at (60,40), on the box's top edge, is
            // strongly red.
            Func<bool> shown = () => ((Bitmap)F<PictureBox>(p, "pictureBox1").Image).GetPixel(60, 40) is Color c && c.R > 200 && c.G < 60;
            Func<int, bool> at = f => { Seek(pb, f); return shown(); };
            Shape box = Draw(pb, "BoxButton", 40, 40, 80, 70);
            Draw(pb, "SelectButton", 60, 40, 60, 40);
            CheckBox all = F<CheckBox>(pb, "RevealAllDrawingsCB");
            Assert.True(all.Checked);     // every shape shows already
            Assert.False(p.vs.TemporalRendering);
            Seek(pb, 30);
            Press(pb, "ShowDrawingNow");
            Seek(pb, 60);
            Press(pb, "HideDrawingNow");
            // The trackbar positions 30 and 60, at 40 ms a frame, become 1200 ms and 2400 ms.
            Assert.Equal((1200, 2400), (box.StartMoment, box.EndMoment));
            Assert.False(all.Checked);
            // Frames 29 and 61 fall just outside the 30 to 60 window, and frame 45 falls inside
            // it.
            Assert.Equal(new[] { false, true, false }, new[] { 29, 45, 61 }.Select(at));
            all.Checked = true;
            Assert.True(shown());
            all.Checked = false;
            Assert.False(shown());
            Press(pb, "ShowDrawingAlways");
            // ShowDrawingAlways resets the window to run from 0 to float.MaxValue.
            Assert.Equal((0, float.MaxValue), (box.StartMoment, box.EndMoment));
            Assert.True(shown());
        }
    }

    [Fact]
    public void TheBasicEditionRefusesStrobeAndTimings()
    {
        string clip = Clip25(150);
        using (User user = new User(trial, User.Says("Basic", "OK"), User.Says("OK"), User.Says("OK")))
        {
            PlayBack pb = Paused(user, clip);
            F<ToolStripMenuItem>(pb.Ucontrols[0], "strobeToolStripMenuItem").PerformClick();
            Press(pb, "ShowDrawingNow");
            Assert.Equal(4, user.Seen.Count);  // the trial's two dialogs, then a refusal each
            // Only the clip is left in the folder, so the refused strobe wrote no image.
            Assert.Single(Directory.GetFiles(Path.GetDirectoryName(clip)));
        }
    }

    [Fact]
    public void SnapShotAndStrobeSaveBesideTheClipAndStopwatchAndRpmReadTheMarkedTime()
    {
        string clip = Clip25(150);
        using (User user = new User(trial, elite))
        {
            PlayBack pb = Paused(user, clip);
            // Like the trackbar, the begin-moment bar must have its scroll handler called by hand.
            F<TrackBar>(pb, "BeginMoment").Value = 15;
            Call(pb, "BeginMoment_Scroll", pb, EventArgs.Empty);
            Seek(pb, 30);
            ToolStripStatusLabel status = F<ToolStripStatusLabel>(pb, "toolStripStatusLabel1");
            Press(pb, "StopWatchButton");
            // The snapshot name _45 below shows that position 30 counts from the begin moment at
            // 15. The stopwatch reads those 30 frames × 40 ms = 1.200 s, and RPM is 60 / 1.2 =
            // 50.0.
            Assert.Equal(Translator.Translate.translate("stopwatch") + ": 1.200 s", status.Text);
            Press(pb, "RPMButton");
            Assert.Equal("RPM: 50.0", status.Text);
            Press(pb, "SnapShot");
            // The snapshot goes beside the clip, named after it with the frame number and a .jpg
            // extension.
            Assert.True(new FileInfo(Path.ChangeExtension(clip, null) + "_45.jpg").Length > 0);
            F<ToolStripMenuItem>(pb.Ucontrols[0], "strobeToolStripMenuItem").PerformClick();
            Assert.Single(Directory.GetFiles(Path.GetDirectoryName(clip), "*_strobe.jpg"));
        }
    }

    [Fact]
    public void FilmStripsSpreadTheClipsFramesOverThePlayersAndNonePutsThemBack()
    {
        string clip = Clip25(160), cam2 = Clip25(160, "swing_cam2.avi");
        using (User user = new User(trial, elite))
        {
            PlayBack pb = Paused(user, clip);
            // Each visible player's position in milliseconds is turned back into a frame number.
            Func<int[]> frames = () => pb.Ucontrols.Where(p => p.Visible).Select(p => (int)Math.Round(p.currentPos / p.frameLenMS)).ToArray();
            Press(pb, "Film1x4");
            // The 160 frames are spread over 4 players, so each starts 40 frames after the one
            // before; the 1x8 strip steps by 20.
            Assert.Equal(new[] { 0, 40, 80, 120 }, frames());
            Press(pb, "Film1x8");
            Assert.Equal(new[] { 0, 20, 40, 60, 80, 100, 120, 140 }, frames());
            Press(pb, "Film2x4");
            // In the 2x4 strip, the second row shows the second camera's clip at the same four
            // frames as the first row.
            Assert.Equal(new[] { 0, 40, 80, 120, 0, 40, 80, 120 }, frames());
            Assert.All(pb.Ucontrols.Skip(4), p => Assert.Equal(cam2, p.currentVideoFile));
            Press(pb, "FilmStripNone");
            Assert.Equal(new[] { clip, cam2 }, pb.Ucontrols.Where(p => p.Visible).Select(p => p.currentVideoFile));
            // After None, Auto Play is back on but playback stays paused.
            Assert.Equal((true, false), (F<CheckBox>(pb, "AutoPlayCheckBox").Checked, F<CheckBox>(pb, "PlayPause").Checked));
        }
    }

    [Fact]
    public void ZoomActsOnThePlayerUnderTheMouseClickInDragPanRightClickOut()
    {
        string clip = Clip25(150);
        Clip25(150, "swing_cam2.avi");
        using (User user = new User(trial, elite))
        {
            PlayBack pb = Paused(user, clip);
            F<CheckBox>(pb, "ShowVid2").Checked = true;
            PlayerControl p2 = pb.Ucontrols[1];
            F<RadioButton>(pb, "ZoomButton").Checked = true;
            // Each zoom click on player 2 adds 0.5, from 1.0 to 1.5 to 2.0, while player 1 keeps
            // its zoom.
            for (int i = 0; i < 2; i++)
                Click(p2, MouseButtons.Left, 100, 100);
            Assert.Equal((1.0, 2.0), (pb.Ucontrols[0].zoom, p2.zoom));
            HScrollBar bar = F<HScrollBar>(p2, "hScrollBar1");
            int at = bar.Value;
            Mouse(p2, "Down", MouseButtons.Left, 100, 100);
            Mouse(p2, "Move", MouseButtons.Left, 60, 100);
            Mouse(p2, "Up", MouseButtons.Left, 60, 100);
            // A drag of 40 px to the left pans: the horizontal bar moves by 10 and the zoom stays
            // the same.
            Assert.Equal((at + 10, 2.0), (bar.Value, p2.zoom));
            Mouse(p2, "Down", MouseButtons.Right, 60, 100);
            Assert.True(p2.noContextMenu);
            Mouse(p2, "Up", MouseButtons.Right, 60, 100);
            // The right click zooms out by one step and is kept from opening the context menu.
            Assert.Equal(1.5, p2.zoom);
            Mouse(p2, "Down", MouseButtons.Left, 60, 100, 2);   // a double click centres and keeps the zoom tool
            Assert.True(F<RadioButton>(pb, "ZoomButton").Checked);
            F<RadioButton>(pb, "Step").Checked = true;
            Mouse(p2, "Down", MouseButtons.Right, 60, 100);
            // Under the Step tool, a right click no longer suppresses the context menu.
            Assert.False(p2.noContextMenu);
        }
    }

    [Fact]
    public void TheImageToolPlacesClipArtAtItsSizeOrOverTheBoxDraggedAndWithoutOneNothing()
    {
        string clip = Clip25(150), art = Path.Combine(root, "ball.png");
        using (User user = new User(trial, elite))     // the picture dialog is closed unanswered
        {
            PlayBack pb = Paused(user, clip);
            // With no picture chosen, the image tool adds nothing and falls back to Step.
            Assert.Null(Draw(pb, "ImageButton", 40, 40, 40, 40));
            Assert.True(F<RadioButton>(pb, "Step").Checked);
        }
        using (Bitmap b = new Bitmap(12, 8))
        using (Graphics g = Graphics.FromImage(b))
        {
            g.Clear(Color.Lime);
            b.Save(art);
        }
        Canvas c = new Canvas { Picture = art };
        c.SetTool(ToolType.Image);
        foreach (int[] d in new[] { new[] { 10, 10 }, new[] { 60, 120 } })    // a click, a drag
        {
            // The x value is used for both coordinates, so each point lies on the diagonal.
            c.MouseDown(new MouseEventArgs(MouseButtons.Left, 1, d[0], d[0], 0));
            c.MouseMove(new MouseEventArgs(MouseButtons.Left, 0, d[1], d[1], 0));
            c.MouseUp(new MouseEventArgs(MouseButtons.Left, 1, d[1], d[1], 0));
        }
        // Field 5 of the tab-separated line holds the two corners. The click at (10,10) places the
        // 12 by 8 picture at its own size, ending at (22,18); the drag from (60,60) to (120,120)
        // stretches it over the box.
        Assert.Equal(new[] { "10,10 22,18", "60,60 120,120" }, c.Shapes.Select(s => s.ToLine().Split('\t')[5]));
        using (Bitmap frame = new Bitmap(200, 200))
        {
            using (Graphics g = Graphics.FromImage(frame))
                c.Draw(g);
            // The point (100,100) lies inside the dragged box, so it takes the picture's lime.
            Assert.Equal(Color.Lime.ToArgb(), frame.GetPixel(100, 100).ToArgb());
        }
    }
}
