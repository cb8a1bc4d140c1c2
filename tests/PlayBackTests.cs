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

/// <summary>
/// The user at the keyboard: each modal window that opens is answered with the next answer, whose
/// words name (by Name or caption) what to check, select or click; with no answer left it is closed.
/// Seen keeps each window's caption and texts.
/// </summary>
public sealed class User : IDisposable
{
    readonly Queue<string[]> answers;
    readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 50 };
    readonly HashSet<Form> answered = new HashSet<Form>();
    public readonly List<string> Seen = new List<string>();

    public User(params string[][] answers)
    {
        this.answers = new Queue<string[]>(answers);
        timer.Tick += delegate { foreach (Form f in Application.OpenForms.Cast<Form>().ToArray()) if (f.Modal && answered.Add(f)) Answer(f); };
        timer.Start();
    }

    public static string[] Says(params string[] words) { return words; }

    static IEnumerable<Control> All(Control c) { return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x))); }

    void Answer(Form f)
    {
        Seen.Add(f.Text + ": " + string.Join(" ", All(f).Select(c => c.Text)));
        if (answers.Count == 0)
        {
            f.Close();
            return;
        }
        foreach (string word in answers.Dequeue())
            foreach (Control c in All(f).Where(c => c.Name == word || c.Text.Replace("&", "") == word || (c is ListBox && ((ListBox)c).Items.Cast<object>().Any(i => ((ListBox)c).GetItemText(i) == word))).Take(1).ToArray())
                if (c is ListBox l) l.SelectedIndex = l.Items.Cast<object>().ToList().FindIndex(i => l.GetItemText(i) == word);
                else if (c is RadioButton r) r.Checked = true;
                else if (c is CheckBox b) b.Checked = true;
                else if (c is Button k) k.PerformClick();
    }

    public void Dispose() { timer.Dispose(); }
}

public class PlayBackTests : IDisposable
{
    // the program's own settings point it at this test's folder: RootFolder in the machine registry,
    // the user settings under the XDG data folder
    static readonly string exe = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
    readonly string root = Path.Combine(Path.GetTempPath(), "pbtest" + Guid.NewGuid().ToString("N"));
    readonly List<Form> made = new List<Form>();
    readonly CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
    static readonly string[] trial = { "No" }, elite = { "Elite", "OK" };

    public PlayBackTests()
    {
        if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "pbtest-registry"));
        Directory.CreateDirectory(Path.Combine(root, "Captured Videos"));
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(root, "data"));
        using (RegistryKey k = Registry.LocalMachine.CreateSubKey(@"Software\" + exe + @"\settings"))
            k.SetValue("RootFolder", root);
        Setting("Language", "English");
    }

    public void Dispose()
    {
        foreach (Form f in made)
            f.Dispose();
        Application.DoEvents();
        Thread.CurrentThread.CurrentUICulture = culture;
        Registry.LocalMachine.DeleteSubKeyTree(@"Software\" + exe, false);
        Registry.CurrentUser.DeleteSubKeyTree(@"Software\" + exe, false);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
        Directory.Delete(root, true);
    }

    void Setting(string name, string value)
    {
        string file = Path.Combine(root, "data", exe, "settings.resx");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.Delete(file);
        if (value != null)
            using (ResXResourceWriter w = new ResXResourceWriter(file))
                w.AddResource(name, value);
    }

    string Clip(string name, int frames)
    {
        string file = Path.Combine(root, "Captured Videos", name);
        StandIns.AviHeader.Write(file, 320, 240, 30, frames);
        return file;
    }

    // as Program makes and runs it: the dialogs of Load are answered by the user
    PlayBack Start(User user, params string[] files)
    {
        PlayBack pb = Program.CreatePlayBack(new[] { Application.ExecutablePath }.Concat(files).ToArray());
        made.Add(pb);
        pb.Show();
        Pump(() => F<int>(pb, "killIntervals") > 0 || pb.IsDisposed);
        return pb;
    }

    static void Pump(Func<bool> until)
    {
        for (DateTime end = DateTime.Now.AddSeconds(10); !until() && DateTime.Now < end; Thread.Sleep(5))
            Application.DoEvents();
    }

    static T F<T>(object o, string name)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            if (f != null)
                return (T)f.GetValue(o);
            PropertyInfo p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (p != null)
                return (T)p.GetValue(o);
        }
        throw new MissingMemberException(name);
    }

    static object Call(object o, string name, params object[] args)
    {
        return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(o, args);
    }

    [Fact]
    public void WithNoKeyTheTrialOpensTheWindowInEvaluationWithEveryPlayerMarked()
    {
        using (User user = new User(trial, elite))
        {
            PlayBack pb = Start(user);
            Assert.StartsWith(Translator.Translate.translate("no_license_detected"), user.Seen[0]);
            Assert.Contains(user.Seen, s => s.Contains("Basic edition") && s.Contains("Elite edition"));
            Assert.True(pb.Visible);
            Assert.Equal(0, pb.Left);
            Assert.True(F<bool>(pb, "evalMode"));
            Assert.Equal("EVAL-D7S8-ELIT-EEDI-TION-20", F<string>(pb, "regId"));
            Assert.Equal(PlayBack.LicenseType.Elite, pb.getLicenseLevel());
            Assert.Matches(@"^(19|20):\d+$", pb.Text);
            for (int i = 2; i <= 8; i++)
                F<CheckBox>(pb, "ShowVid" + i).Checked = true;
            Assert.All(pb.Ucontrols, p => Assert.True(F<Panel>(p, "NoLicensePanel").Visible));
            Assert.False(pb.Ucontrols[0].vs.forceDistraction);
        }
    }

    [Fact]
    public void AskingToActivateRunsTheActivatorAndTheWindowStaysUnopened()
    {
        using (User user = new User(User.Says("Yes"), User.Says("OK")))
        {
            PlayBack pb = Start(user);
            Pump(() => pb.IsDisposed);
            Assert.True(pb.IsDisposed);
            Assert.NotEqual(FormWindowState.Maximized, pb.WindowState);
            Assert.False(F<bool>(pb, "evalMode"));
            Assert.Equal("?", F<string>(pb, "regId"));
            Assert.Equal(2, user.Seen.Count);
        }
    }

    [Fact]
    public void TrialTimerDarkensThePlayersAfterTenMinutesAndEndsTheProgramAfterTwenty()
    {
        using (User user = new User(trial, User.Says("Basic", "OK"), User.Says("OK")))
        {
            PlayBack pb = Start(user);
            Assert.Equal(PlayBack.LicenseType.Basic, pb.getLicenseLevel());
            System.Windows.Forms.Timer timer = F<System.Windows.Forms.Timer>(pb, "killTimer");
            Assert.Equal(60000, timer.Interval);
            TrackBar alpha = F<TrackBar>(pb, "AlphaLevelSlider");
            for (int tick = 2; tick <= 10; tick++)
                Call(pb, "killTimer_Tick", timer, EventArgs.Empty);
            Assert.True(alpha.Enabled);
            Assert.False(pb.Ucontrols[7].vs.forceDistraction);
            Call(pb, "killTimer_Tick", timer, EventArgs.Empty);
            Assert.False(alpha.Enabled);
            Assert.Equal(128, alpha.Value);
            Assert.All(pb.Ucontrols, p => Assert.Equal(128, p.alphaLevel));
            Assert.All(pb.Ucontrols, p => Assert.True(p.vs.forceDistraction));
            Assert.False(pb.IsDisposed);

            typeof(PlayBack).GetField("DemoStartTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pb, DateTime.Now.AddMinutes(-20.5));
            Call(pb, "killTimer_Tick", timer, EventArgs.Empty);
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
            SplitContainer grid = F<SplitContainer>(pb, "SplitVid1and2Base"), bottom = F<SplitContainer>(pb, "SplitBase"), top = F<SplitContainer>(pb, "SplitVid1And2");
            Assert.Same(top.Panel1, p[0].Parent);

            F<CheckBox>(pb, "ShowVid2").Checked = true;
            F<CheckBox>(pb, "ShowVid3").Checked = true;
            F<CheckBox>(pb, "ShowVid6").Checked = true;
            Assert.True(p[1].Visible && p[2].Visible && p[5].Visible && !p[3].Visible);
            Assert.False(grid.Panel2Collapsed);
            Assert.True(F<SplitContainer>(pb, "SplitVid3And4").Panel2Collapsed);
            Assert.False(bottom.Panel2Collapsed);
            Assert.Same(F<SplitContainer>(pb, "SplitVid5and6").Panel2, p[5].Parent);
            F<CheckBox>(pb, "ShowVid3").Checked = false;
            Assert.False(p[2].Visible);
            Assert.True(grid.Panel2Collapsed);

            top.SplitterDistance = 40;
            Call(F<CheckBox>(pb, "ResetSliders"), "OnClick", EventArgs.Empty);
            Assert.Equal(top.Width / 2, top.SplitterDistance);

            CheckBox undock = F<CheckBox>(pb, "UnDock");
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
            pb.Dispose();
        }

        // two resources files beside the program: English and French
        string beside = Path.GetDirectoryName(Application.ExecutablePath), here = AppDomain.CurrentDomain.BaseDirectory;
        string[] made = { Path.Combine(beside, "Translate.resources"), Path.Combine(beside, "Translate.fr.resources"), Path.Combine(here, "Translate.fr.resources") };
        Setting("Language", null);
        try
        {
            File.Copy(Path.Combine(here, "Translate.resources"), made[0]);
            foreach (string f in made.Skip(1))
                using (ResourceWriter w = new ResourceWriter(f))
                    w.AddResource("color", "Couleur");
            using (User user = new User(User.Says("français", "OK"), trial, elite))
            {
                PlayBack pb = Start(user);
                Assert.StartsWith("Language", user.Seen[0]);
                Assert.Equal("fr", Thread.CurrentThread.CurrentUICulture.Name);
                Assert.Equal("Couleur", F<Button>(pb, "ColorButton").Text);
                Assert.Equal("French", F<string>(pb, "language"));
            }
        }
        finally
        {
            foreach (string f in made)
                File.Delete(f);
        }
    }

    [Fact]
    public void AVideoNamedOnTheCommandLineOpensInPlayerOne()
    {
        string clip = Clip("take_cam1.avi", 90);
        using (User user = new User(trial, elite))
        {
            PlayBack pb = Start(user, clip);
            Assert.Equal(clip, pb.Ucontrols[0].currentVideoFile);
            Assert.Equal(90, F<TrackBar>(pb, "EndMoment").Maximum);
            Assert.Contains("take_cam1.avi", F<ToolStripStatusLabel>(pb, "toolStripStatusLabel1").Text);
        }
    }
}
