/*
 * Drives the PlayBack main window from startup through scripted User answers and checks what it
 * shows. Each test builds a User whose answers are taken in order by the dialogs the program
 * raises, starts the window with Start, then reads private fields and calls private handlers by
 * name, while user.Seen gives the texts shown, in order. The tests cover a keyless trial in
 * evaluation mode, activation, the trial timer's greying and shutdown, the player layout controls,
 * the language prompt and resources, and a clip named on the command line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using MotionControl;
using MotionViewII;
using Xunit;

public class PlayBackTests : ProgramTest
{
    [Fact]
    public void WithNoKeyTheTrialOpensTheWindowInEvaluationWithEveryPlayerMarked()
    {
        // trial answers the no-license prompt whose text is Seen[0], and elite answers the edition
        // prompt that lists the Basic and Elite editions; the timer test swaps in Basic and gets
        // LicenseType.Basic.
        using (User user = new User(trial, elite))
        {
            PlayBack pb = Start(user);
            Assert.StartsWith(Translator.Translate.translate("no_license_detected"), user.Seen[0]);
            Assert.Contains(user.Seen, s => s.Contains("Basic edition") && s.Contains("Elite edition"));
            Assert.True(pb.Visible);
            Assert.Equal(0, pb.Left);
            Assert.True(F<bool>(pb, "evalMode"));
            // The exact registration id is expected for an evaluation run at the Elite level.
            Assert.Equal("EVAL-D7S8-ELIT-EEDI-TION-20", F<string>(pb, "regId"));
            Assert.Equal(PlayBack.LicenseType.Elite, pb.getLicenseLevel());
            Assert.Matches(@"^(19|20):\d+$", pb.Text);
            // Only player 1 shows at start, and a control inside a hidden parent never reports
            // Visible, so ShowVid2 to ShowVid8 are ticked to make every player's NoLicensePanel
            // checkable.
            for (int i = 2; i <= 8; i++)
                F<CheckBox>(pb, "ShowVid" + i).Checked = true;
            Assert.All(pb.Ucontrols, p => Assert.True(F<Panel>(p, "NoLicensePanel").Visible));
            // The panel is up, but before ten trial minutes the players are not yet forced into
            // distraction.
            Assert.False(pb.Ucontrols[0].vs.forceDistraction);
        }
    }

    [Fact]
    public void AskingToActivateRunsTheActivatorAndTheWindowStaysUnopened()
    {
        // Yes to the no-license prompt starts activation and OK closes its message; the window is
        // disposed without ever opening, so Seen holds just these two texts.
        using (User user = new User(User.Says("Yes"), User.Says("OK")))
        {
            PlayBack pb = Start(user);
            Pump(() => pb.IsDisposed);
            Assert.True(pb.IsDisposed);
            Assert.NotEqual(FormWindowState.Maximized, pb.WindowState);
            Assert.False(F<bool>(pb, "evalMode"));
            // Evaluation never began, so evalMode stays false and regId stays "?".
            Assert.Equal("?", F<string>(pb, "regId"));
            Assert.Equal(2, user.Seen.Count);
        }
    }

    [Fact]
    public void TrialTimerDarkensThePlayersAfterTenMinutesAndEndsTheProgramAfterTwenty()
    {
        // Basic and OK choose the Basic edition; the last OK dismisses the missing_license message
        // that ends the run, which is Seen[2].
        using (User user = new User(trial, User.Says("Basic", "OK"), User.Says("OK")))
        {
            PlayBack pb = Start(user);
            Assert.Equal(PlayBack.LicenseType.Basic, pb.getLicenseLevel());
            System.Windows.Forms.Timer timer = F<System.Windows.Forms.Timer>(pb, "killTimer");
            // Each tick stands for one minute, so the handler is invoked directly instead of
            // waiting.
            Assert.Equal(60000, timer.Interval);
            TrackBar alpha = F<TrackBar>(pb, "AlphaLevelSlider");
            // Nine direct calls still leave the slider enabled; the tenth below, ten one-minute
            // ticks in all, greys the players, so darkening follows the count of calls, since
            // barely any real time passes.
            for (int tick = 2; tick <= 10; tick++)
                Call(pb, "killTimer_Tick", timer, EventArgs.Empty);
            Assert.True(alpha.Enabled);
            Assert.False(pb.Ucontrols[7].vs.forceDistraction);
            Call(pb, "killTimer_Tick", timer, EventArgs.Empty);
            Assert.False(alpha.Enabled);
            // Darkening pins the alpha slider at 128, copies 128 to every player and forces
            // distraction on each.
            Assert.Equal(128, alpha.Value);
            Assert.All(pb.Ucontrols, p => Assert.Equal(128, p.alphaLevel));
            Assert.All(pb.Ucontrols, p => Assert.True(p.vs.forceDistraction));
            Assert.False(pb.IsDisposed);

            // Back-dating DemoStartTime by 20.5 minutes makes the next tick see more than twenty
            // minutes gone, so shutdown is keyed to elapsed time, not to the tick count.
            typeof(PlayBack).GetField("DemoStartTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pb, DateTime.Now.AddMinutes(-20.5));
            Call(pb, "killTimer_Tick", timer, EventArgs.Empty);
            // The timer is disposed so it cannot fire again while messages are pumped.
            timer.Dispose();
            Pump(() => pb.IsDisposed);
            Assert.StartsWith(Translator.Translate.translate("missing_license"), user.Seen[2]);
            Assert.True(F<bool>(pb, "licenseTimeout"));
            Assert.True(pb.IsDisposed);
        }
    }

    [Fact]
    public void PlayersShowAndHideInTheirSplittersResetAndUndockIntoTitledWindows()
    {
        using (User user = new User(trial, elite))
        {
            PlayBack pb = Start(user);
            PlayerControl[] p = pb.Ucontrols;
            Assert.True(p[0].Visible);
            Assert.True(F<MenuStrip>(p[0], "menuStrip1").Visible);
            Assert.All(p.Skip(1), x => Assert.False(x.Visible));
            // grid, bottom and top are the splitters whose panels hold the players; player 1 sits
            // in top's first panel.
            SplitContainer grid = F<SplitContainer>(pb, "SplitVid1and2Base"), bottom = F<SplitContainer>(pb, "SplitBase"), top = F<SplitContainer>(pb, "SplitVid1And2");
            Assert.Same(top.Panel1, p[0].Parent);
            FlowLayoutPanel flow = F<FlowLayoutPanel>(pb, "controlsFlow");
            // Every control in controlsFlow must end within the panel's visible height.
            Assert.All(flow.Controls.Cast<Control>(), c => Assert.InRange(c.Bottom, 0, flow.ClientSize.Height));

            F<CheckBox>(pb, "ShowVid2").Checked = true;
            F<CheckBox>(pb, "ShowVid3").Checked = true;
            F<CheckBox>(pb, "ShowVid6").Checked = true;
            // Checkbox numbers are one-based and Ucontrols is zero-based, so ShowVid6 shows p[5].
            Assert.True(p[1].Visible && p[2].Visible && p[5].Visible && !p[3].Visible);
            Assert.False(grid.Panel2Collapsed);
            // Player 4 stays hidden, so its half of SplitVid3And4 stays collapsed while grid and
            // bottom open for players 3 and 6.
            Assert.True(F<SplitContainer>(pb, "SplitVid3And4").Panel2Collapsed);
            Assert.False(bottom.Panel2Collapsed);
            Assert.Same(F<SplitContainer>(pb, "SplitVid5and6").Panel2, p[5].Parent);
            F<CheckBox>(pb, "ShowVid3").Checked = false;
            Assert.False(p[2].Visible);
            // With players 3 and 4 both hidden, grid's second panel collapses again.
            Assert.True(grid.Panel2Collapsed);

            top.SplitterDistance = 40;
            // Resetting puts the splitter back at half the width by integer division, e.g. 801 px
            // wide gives 400.
            Call(F<CheckBox>(pb, "ResetSliders"), "OnClick", EventArgs.Empty);
            Assert.Equal(top.Width / 2, top.SplitterDistance);

            CheckBox undock = F<CheckBox>(pb, "UnDock");
            // Undocking moves each shown player, 1, 2 and 6 here, into its own window titled with
            // its one-based number; unchecking brings them all back into pb.
            undock.Checked = true;
            Assert.Equal(new[] { "Microplayer #1", "Microplayer #2", "Microplayer #6" }, new[] { 0, 1, 5 }.Select(i => p[i].TopLevelControl.Text));
            Assert.All(new[] { 0, 1, 5 }, i => Assert.NotSame(pb, p[i].TopLevelControl));
            undock.Checked = false;
            Assert.All(new[] { 0, 1, 5 }, i => Assert.Same(pb, p[i].TopLevelControl));
        }
    }

    [Fact]
    public void CaptionsAreEnglishAndWithoutALanguageSettingFollowTheLanguageChosen()
    {
        using (User user = new User(trial, elite))
        {
            PlayBack pb = Start(user);
            Assert.Equal("Color", F<Button>(pb, "ColorButton").Text);
            // The first window is disposed before a second Start in the same test.
            pb.Dispose();
        }

        // two resources files beside the program: English and French
        string beside = Path.GetDirectoryName(Application.ExecutablePath), here = AppDomain.CurrentDomain.BaseDirectory;
        // made lists every file this test creates so finally can delete them: English resources
        // copied beside the executable, and a French file holding only a color entry, written both
        // beside it and in the test directory.
        string[] made = { Path.Combine(beside, "Translate.resources"), Path.Combine(beside, "Translate.fr.resources"), Path.Combine(here, "Translate.fr.resources") };
        // With no Language setting the program asks for a language at start, and that prompt
        // becomes Seen[0].
        Setting("Language", null);
        try
        {
            File.Copy(Path.Combine(here, "Translate.resources"), made[0]);
            foreach (string f in made.Skip(1))
                using (ResourceWriter w = new ResourceWriter(f))
                    w.AddResource("color", "Couleur");
            // The first answer picks français and confirms; trial and elite then answer the
            // license prompts as before.
            using (User user = new User(User.Says("français", "OK"), trial, elite))
            {
                PlayBack pb = Start(user);
                Assert.StartsWith("Language", user.Seen[0]);
                Assert.Equal("fr", Thread.CurrentThread.CurrentUICulture.Name);
                Assert.Equal("Couleur", F<Button>(pb, "ColorButton").Text);
                // The culture is "fr" but the language field holds the English name French.
                Assert.Equal("French", F<string>(pb, "language"));
            }
        }
        finally
        {
            // Runs even when an assertion fails; File.Delete does nothing for a file that is
            // absent.
            foreach (string f in made)
                File.Delete(f);
        }
    }

    [Fact]
    public void AVideoNamedOnTheCommandLineOpensInPlayerOne()
    {
        // The 90 given to Clip reappears as EndMoment's maximum.
        string clip = Clip("take_cam1.avi", 90);
        using (User user = new User(trial, elite))
        {
            // The clip path is passed to Start as the command-line argument.
            PlayBack pb = Start(user, clip);
            Assert.Equal(clip, pb.Ucontrols[0].currentVideoFile);
            Assert.Equal(90, F<TrackBar>(pb, "EndMoment").Maximum);
            Assert.Contains("take_cam1.avi", F<ToolStripStatusLabel>(pb, "toolStripStatusLabel1").Text);
        }
    }
}
