/*
 * Exercises the player window end to end through its menus, dialogs, mouse handlers and settings
 * files. Menu items are found by caption and clicked, modal dialogs opened by a click are answered
 * from a timer that keeps firing while the dialog's own loop runs, and drags are replayed through
 * the player's private mouse handlers. Each test opens a session with a User object, starts the
 * program and checks private fields and files under the test root. Settings written in one step,
 * such as a saved configuration or settings.resx, are read back later in the same test to show
 * they persisted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MotionControl;
using MotionViewII;
using Xunit;

public class MenusAndSettingsTests : ProgramTest
{
    /// <summary>
    /// Flattens the control tree depth first: each child comes before its own descendants, so every
    /// nested control of a dialog is reached, which PickFile needs to find the file-name box.
    /// </summary>
    static IEnumerable<Control> All(Control c) { return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x))); }

    // the user picks the item of a player's menu
    static ToolStripMenuItem Pick(PlayerControl p, string menu, string text)
    {
        // First throws when no item has exactly this caption, so the caption must be given in the
        // language the menu shows at that moment.
        ToolStripMenuItem item = F<ToolStripMenuItem>(p, menu).DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == text);
        item.PerformClick();
        return item;
    }

    // what the user does in the dialog that the action opens (the User leaves it to this with an empty answer)
    static void InDialog(Action action, Action<Form> answer)
    {
        // The timer ticks on this thread, and the modal loop of a dialog opened by action keeps
        // those ticks coming while action is blocked. Each tick looks for the last open modal form
        // and keeps polling every 50 ms until one appears; the timer is stopped before answering,
        // so the answer runs once. If action opens no dialog, the timer is disposed when action
        // returns.
        using (Timer t = new Timer() { Interval = 50 })
        {
            t.Tick += delegate
            {
                Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal);
                if (f == null)
                    return;
                t.Stop();
                answer(f);
            };
            t.Start();
            action();
        }
    }

    // the file's name typed into the file dialog, then Save or Open
    static void PickFile(PlayerControl p, string text, string file, string button)
    {
        InDialog(() => Pick(p, "FileToolStripMenuItem", text), f =>
        {
            // Comparing GetType with ComboBox skips derived combo types, and the DropDown style
            // skips list-only combos, leaving the editable file-name box.
            All(f).First(c => c.GetType() == typeof(ComboBox) && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown).Text = file;
            All(f).OfType<Button>().First(b => b.Text == button).PerformClick();
        });
    }

    /// <summary>
    /// Replays a left-button drag from coordinate pairs: the first pair is the press, every later
    /// pair a move, and the release repeats the last pair. Mouse(p, 10, 10, 110, 10) gives down at
    /// 10,10, a move to 110,10 and up at 110,10; a single pair such as Mouse(p, 100, 120) is a
    /// plain click. The array needs an even count of at least two.
    /// </summary>
    static void Mouse(PlayerControl p, params int[] xy)
    {
        for (int i = 0; i < xy.Length; i += 2)
            Call(p, i == 0 ? "handleMouseDown" : "handleMouseMove", new MouseEventArgs(MouseButtons.Left, 1, xy[i], xy[i + 1], 0));
        Call(p, "handleMouseUp", new MouseEventArgs(MouseButtons.Left, 1, xy[xy.Length - 2], xy[xy.Length - 1], 0));
    }

    [Fact]
    public void ASavedConfigurationLoadsBackTheLanguageAndTheCheckBoxes()
    {
        // The de resources file goes next to the test binaries and is deleted in finally, so a
        // failure midway still leaves no German captions for later tests.
        string file = Path.Combine(root, "coach.resx"), german = Path.Combine(root, "german.resx"), de = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Translate.de.resources");
        using (User user = new User(trial, elite, User.Says(), User.Says(), User.Says(), User.Says("Cancel")))
        try
        {
            PlayBack pb = Start(user);
            PlayerControl p = pb.Ucontrols[0];
            CheckBox reverse = F<CheckBox>(pb, "AutoReverse");
            PickFile(p, Translate.Save_Configuration_As, file, "Save");
            Assert.True(File.Exists(file));

            // a configuration in German: the players' menus and the items added to them follow
            using (System.Resources.ResourceWriter w = new System.Resources.ResourceWriter(de))
            {
                w.AddResource("file", "Datei");
                w.AddResource("Load_Saved_Configuration", "Konfiguration laden");
            }
            using (System.Resources.ResXResourceWriter w = new System.Resources.ResXResourceWriter(german))
                w.AddResource("Language", "German");
            reverse.Checked = true;
            // german.resx holds only the Language entry; loading it is expected to switch the
            // menus, so the next load has to be picked by the German caption written into the
            // resources file.
            PickFile(p, Translate.Load_Saved_Configuration, german, "Open");
            Assert.Equal("Datei", F<ToolStripMenuItem>(p, "FileToolStripMenuItem").Text);
            // coach.resx was saved while the language was English and AutoReverse unchecked, so
            // loading it restores both, and settings.resx is expected to hold False afterwards.
            PickFile(p, "Konfiguration laden", file, "Open");
            Assert.Equal("English", pb.language);
            Assert.False(reverse.Checked);
            ResourceManagerCtl.ResourceManagerCtl kept = new ResourceManagerCtl.ResourceManagerCtl() { pathToResxFile = Path.Combine(root, "data", exe, "settings.resx") };
            Assert.Equal(bool.FalseString, kept.readSetting("AutoReverse", ""));

            // a load the user cancels changes nothing
            reverse.Checked = true;
            // Not wrapped in InDialog, so the Open dialog is answered by the User object, whose
            // last scripted reply is Cancel; the check box set just before must keep its state.
            Pick(p, "FileToolStripMenuItem", Translate.Load_Saved_Configuration);
            Assert.True(reverse.Checked);
            Assert.StartsWith("Open", user.Seen.Last());
        }
        finally
        {
            File.Delete(de);
        }
    }

    [Fact]
    public void TheDataCollectorListsEachClipOpenedAndEachEndReached()
    {
        string clip = Clip("serve_cam1.avi", 30);
        using (User user = new User(trial, elite, User.Says()))
        {
            PlayBack pb = Start(user);
            PlayerControl p = pb.Ucontrols[0];
            Pick(p, "FileToolStripMenuItem", Translate.DC_ShowDataCollector);
            Form dc = F<Form>(pb, "dataCollector");
            Assert.True(dc.Visible);
            Assert.Same(pb, dc.Owner);

            PickFile(p, "Open", clip, "Open");
            F<CheckBox>(pb, "PlayPause").Checked = true;
            ListBox events = F<ListBox>(dc, "events");
            Pump(() => events.Items.Count > 1);
            Assert.EndsWith("Player 1 opened serve_cam1.avi", (string)events.Items[0]);
            Assert.EndsWith("Player 1 reached the end", (string)events.Items[1]);

            // closed, it is made anew when shown again
            dc.Close();
            // Closing the collector clears the owner's field, so the next menu pick builds a new
            // form with an empty event list instead of reusing the old one.
            Assert.Null(F<Form>(pb, "dataCollector"));
            Pick(p, "FileToolStripMenuItem", Translate.DC_ShowDataCollector);
            Assert.Empty(F<ListBox>(F<Form>(pb, "dataCollector"), "events").Items);
        }
    }

    [Fact]
    public void StopwatchAndSpeedShowInTheStatusAndTheBowlersMapKeepsItsTargetsOverEveryClip()
    {
        string first = Clip("ball1_cam1.avi", 90), second = Clip("ball2_cam1.avi", 90);
        using (User user = new User(trial, elite))
        {
            PlayBack pb = Start(user, first);
            PlayerControl p = pb.Ucontrols[0];
            ToolStripStatusLabel status = F<ToolStripStatusLabel>(pb, "toolStripStatusLabel2");
            // The menu item toggles: the first pick turns it on, a second pick turns it off and
            // takes the stopwatch text out of the status.
            Assert.True(Pick(p, "ViewToolStripMenuItem", Translate.StopWatchAndSpeed).Checked);
            // a 100-pixel line known to be 2 m, and the slider 30 frames (1 s) past the begin mark
            F<RadioButton>(pb, "LineButton").Checked = true;
            Mouse(p, 10, 10, 110, 10);
            p.vs.Calibrate("2 m");
            TrackBar slider = F<TrackBar>(pb, "trackBar1");
            slider.Value = 30;
            Call(pb, "trackBar1_Scroll", slider, EventArgs.Empty);
            // The expected text pairs the 1 s past the begin mark with the 2 m calibrated line,
            // which gives 2.00 m/s.
            Assert.EndsWith(Translate.stopwatch + " 1.00 s  2.00 m/s", status.Text);
            Assert.False(Pick(p, "ViewToolStripMenuItem", Translate.StopWatchAndSpeed).Checked);
            Assert.DoesNotContain(Translate.stopwatch, status.Text);

            Assert.True(Pick(p, "settingsToolStripMenuItem", Translate.Emulate_Bowlers_Map).Checked);
            Assert.True(F<RadioButton>(pb, "TargetButton").Checked);
            // Two clicks place two targets; opening the second clip keeps them, and turning the
            // map off clears every shape and selects the Step tool.
            Mouse(p, 100, 120);
            Mouse(p, 200, 60);
            p.OpenFile(second);
            Assert.Equal(2, p.vs.Shapes.OfType<VectorSpace.TargetShape>().Count());
            Assert.False(Pick(p, "settingsToolStripMenuItem", Translate.Emulate_Bowlers_Map).Checked);
            Assert.Empty(p.vs.Shapes);
            Assert.True(F<RadioButton>(pb, "Step").Checked);
        }
    }

    [Fact]
    public void ThePlayersMenuItemsChangeWhatItShows()
    {
        string clip = Clip("jump_cam1.avi", 60);
        Clip("jump_cam2.avi", 60);
        using (User user = new User(trial, elite))
        {
            PlayBack pb = Start(user, clip);
            PlayerControl p = pb.Ucontrols[0], p2 = pb.Ucontrols[1];
            F<CheckBox>(pb, "PlayPause").Checked = false;   // Auto Play started it
            PictureBox picture = F<PictureBox>(p, "pictureBox1");
            // Samples two full pixel rows just below the middle of the shown image, y = Height/2 +
            // 3 and the row after it, laid end to end; a 320-wide image gives 640 colours,
            // compared whole before and after each menu change.
            Func<Color[]> row = () => { Bitmap b = (Bitmap)picture.Image; return Enumerable.Range(0, 2 * b.Width).Select(i => b.GetPixel(i % b.Width, b.Height / 2 + 3 + i / b.Width)).ToArray(); };
            Color[] plain = row();
            ToolStripMenuItem grid = Pick(p, "ViewToolStripMenuItem", Translator.Translate.translate("Grid"));
            Assert.NotEqual(plain, row());
            grid.PerformClick();
            Assert.Equal(plain, row());

            // a frame of white odd lines shows without them deinterlaced
            Bitmap striped = new Bitmap(320, 240);
            using (Graphics g = Graphics.FromImage(striped))
                for (int y = 1; y < 240; y += 2)
                    g.DrawLine(Pens.White, 0, y, 320, y);
            // Setting originalImage directly and calling paintTheControl shows a known frame of
            // white odd lines without opening a clip; the Deint item is expected to remove every
            // bright pixel from the sampled rows.
            typeof(PlayerControl).GetField("originalImage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(p, striped);
            Call(p, "paintTheControl", false);
            Assert.Contains(row(), c => c.R > 60);
            F<ToolStripMenuItem>(p, "Deint").PerformClick();
            Assert.All(row(), c => Assert.True(c.R < 60));

            // The fifth entry of the line-width menu is expected to give a drawing width of 5.
            F<ToolStripMenuItem>(p, "lineWidthToolStripMenuItem").DropDownItems[4].PerformClick();
            Assert.Equal(5f, p.drawingWidth);

            Pick(p, "ViewToolStripMenuItem", Translator.Translate.translate("FullScreen"));
            // Full screen moves the player into a separate borderless form sized to its screen;
            // picking the item again returns the player to the PlayBack window and disposes that
            // form.
            Form full = (Form)p.TopLevelControl;
            Assert.NotSame(pb, full);
            Assert.Equal(FormBorderStyle.None, full.FormBorderStyle);
            Assert.Equal(Screen.FromControl(full).Bounds, full.Bounds);
            Assert.Equal("Microplayer #1", full.Text);
            Pick(p, "ViewToolStripMenuItem", Translator.Translate.translate("FullScreen"));
            Assert.Same(pb, p.TopLevelControl);
            Assert.True(full.IsDisposed);

            // player 2's clip over player 1's, until player 1 removes it
            Assert.Equal(clip.Replace("cam1", "cam2"), p2.currentVideoFile);
            // Player 2 holds the cam2 clip that matches player 1's cam1 name; its menu lays it
            // over player 1, and player 1's own menu removes it, as the private OverlayOpen flag
            // shows.
            Pick(p2, "FileToolStripMenuItem", Translator.Translate.translate("OverlayOnMicroPlayer1"));
            Assert.True(F<bool>(p, "OverlayOpen"));
            Pick(p, "FileToolStripMenuItem", Translator.Translate.translate("RemoveOverlay"));
            Assert.False(F<bool>(p, "OverlayOpen"));
        }
    }

    [Fact]
    public void AboutShowsTheVersionAndTheTrialsEndAndTheLogoHandsTheVendorLinkOn()
    {
        using (User user = new User(trial, elite, User.Says()))
        {
            PlayBack pb = Start(user);
            string about = null;
            InDialog(() => Pick(pb.Ucontrols[0], "FileToolStripMenuItem", Translator.Translate.translate("about")), f => { about = F<string>(f, "msgbox_text"); f.Close(); });
            // The about text is expected to name the trial end as DemoStartTime plus 20 minutes in
            // short time format.
            Assert.StartsWith(exe + " " + PlayBack.RELEASEVERSION + "\n\nEVAL-", about);
            Assert.Contains(Translator.Translate.translate("TrialEnds") + " " + F<DateTime>(pb, "DemoStartTime").AddMinutes(20).ToShortTimeString(), about);

            // without a vendor link the logo does nothing; with one, the link is handed on
            string log = Path.Combine(root, exe + ".log");
            PictureBox logo = F<PictureBox>(pb, "topRightLogoPicture");
            pb.rebrandingFolder = root;
            Call(logo, "OnClick", EventArgs.Empty);
            Assert.False(File.Exists(log) && File.ReadAllText(log).Contains("link"));
            File.WriteAllText(Path.Combine(root, "vendorlink.txt"), "127.0.0.1:9\n");
            Call(logo, "OnClick", EventArgs.Empty);
            Assert.Contains(" link: http://127.0.0.1:9" + Environment.NewLine, File.ReadAllText(log));
        }
    }

    [Fact]
    public void ToolTipsGoOffAndOnAndClosingReleasesTheCamerasAndKeepsTheSettings()
    {
        // settings.resx is written before Start, so the program starts in English with a yellow
        // colour stored as its ARGB integer text, and every player's current colour has to match
        // the colour button.
        using (System.Resources.ResXResourceWriter w = new System.Resources.ResXResourceWriter(Path.Combine(root, "data", exe, "settings.resx")))
        {
            w.AddResource("Language", "English");
            w.AddResource("Color", Color.Yellow.ToArgb().ToString());
        }
        using (User user = new User(trial, elite))
        {
            PlayBack pb = Start(user);
            Assert.All(pb.Ucontrols, p => Assert.Equal(F<Button>(pb, "ColorButton").ForeColor, F<Color>(p, "currentColor")));   // the start colour
            CheckBox tips = F<CheckBox>(pb, "ShowTips");
            tips.Checked = false;
            Assert.False(F<ToolTip>(pb, "toolTip1").Active);
            Assert.All(pb.Ucontrols, p => Assert.False(F<ToolTip>(p, "toolTip1").Active));
            tips.Checked = true;
            Assert.All(pb.Ucontrols, p => Assert.True(F<ToolTip>(p, "toolTip1").Active));

            // Choosing entry 1 in the first camera box connects that camera; closing the window
            // must disconnect it and store AutoReverse, which a new ResourceManagerCtl reads back
            // as True.
            F<ComboBox[]>(pb.CaptureVideo, "cameraChoice")[0].SelectedIndex = 1;
            MotionCapture2010.MotionCapture2010 camera = pb.CaptureVideo.Cam[0].axMotionCapture1;
            Assert.True(camera.MCAP_QueryConnected());
            F<CheckBox>(pb, "AutoReverse").Checked = true;
            pb.Close();
            Assert.False(camera.MCAP_QueryConnected());
            ResourceManagerCtl.ResourceManagerCtl kept = new ResourceManagerCtl.ResourceManagerCtl() { pathToResxFile = Path.Combine(root, "data", exe, "settings.resx") };
            Assert.Equal(bool.TrueString, kept.readSetting("AutoReverse", ""));
        }
    }
}
