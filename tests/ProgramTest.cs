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
/// The user at the keyboard: each modal window, in the order they open, takes the next answer, whose
/// words name (by Name or caption) what to check, select or click; with no answer left it is closed.
/// An answer waits until the window holds what it names (Mono makes a message box's buttons only once
/// it is on screen). Seen keeps each window's caption and texts, a message box's text too.
/// </summary>
public sealed class User : IDisposable
{
    readonly Queue<string[]> answers;
    readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer() { Interval = 10 };
    readonly Dictionary<Form, string[]> pending = new Dictionary<Form, string[]>();
    readonly HashSet<Form> answered = new HashSet<Form>();
    public readonly List<string> Seen = new List<string>();

    public User(params string[][] answers)
    {
        this.answers = new Queue<string[]>(answers);
        timer.Tick += delegate
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
            {
                if (answered.Add(f))
                    pending[f] = this.answers.Count > 0 ? this.answers.Dequeue() : null;
                if (pending.ContainsKey(f) && Answer(f, pending[f]))
                    pending.Remove(f);
            }
        };
        timer.Start();
    }

    public static string[] Says(params string[] words) { return words; }

    static IEnumerable<Control> All(Control c) { return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x))); }

    static Control Named(Form f, string word)
    {
        return All(f).FirstOrDefault(c => c.Name == word || c.Text.Replace("&", "") == word || (c is ListBox && ((ListBox)c).Items.Cast<object>().Any(i => ((ListBox)c).GetItemText(i) == word)));
    }

    bool Answer(Form f, string[] words)
    {
        if (words != null && words.Any(w => Named(f, w) == null))
            return false;
        Seen.Add(f.Text + ": " + f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(f) + string.Join(" ", All(f).Select(c => c.Text)));
        if (words == null)
            f.Close();
        else
            foreach (string word in words)
            {
                Control c = Named(f, word);
                if (c is ListBox l) l.SelectedIndex = l.Items.Cast<object>().ToList().FindIndex(i => l.GetItemText(i) == word);
                else if (c is RadioButton r) r.Checked = true;
                else if (c is CheckBox b) b.Checked = true;
                else if (c is Button k) k.PerformClick();
            }
        return true;
    }

    public void Dispose() { timer.Dispose(); }
}

/// <summary>What every test of the program shares: its settings pointed at a folder of the test's own, clips,
/// and PlayBack made and started as Program makes it, with the user answering the dialogs.</summary>
public abstract class ProgramTest : IDisposable
{
    // the program's own settings point it at this test's folder: RootFolder in the machine registry,
    // the user settings under the XDG data folder
    protected static readonly string exe = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
    protected readonly string root = Path.Combine(Path.GetTempPath(), "pbtest" + Guid.NewGuid().ToString("N"));
    protected readonly List<Form> made = new List<Form>();
    readonly CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
    protected static readonly string[] trial = { "No" }, elite = { "Elite", "OK" };

    protected ProgramTest()
    {
        if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "pbtest-registry"));
        Directory.CreateDirectory(Path.Combine(root, "Captured Videos"));
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(root, "data"));
        using (RegistryKey k = Registry.LocalMachine.CreateSubKey(@"Software\" + exe + @"\settings"))
            k.SetValue("RootFolder", root);
        Setting("Language", "English");
    }

    public virtual void Dispose()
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

    protected void Setting(string name, string value)
    {
        string file = Path.Combine(root, "data", exe, "settings.resx");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.Delete(file);
        if (value != null)
            using (ResXResourceWriter w = new ResXResourceWriter(file))
                w.AddResource(name, value);
    }

    protected string Clip(string name, int frames)
    {
        string file = Path.Combine(root, "Captured Videos", name);
        StandIns.AviHeader.Write(file, 320, 240, 30, frames);
        return file;
    }

    // as Program makes and runs it: the dialogs of Load are answered by the user
    protected PlayBack Start(User user, params string[] files)
    {
        PlayBack pb = Program.CreatePlayBack(new[] { Application.ExecutablePath }.Concat(files).ToArray());
        made.Add(pb);
        pb.Show();
        Pump(() => F<int>(pb, "killIntervals") > 0 || pb.IsDisposed);
        return pb;
    }

    protected static void Pump(Func<bool> until)
    {
        for (DateTime end = DateTime.Now.AddSeconds(10); !until() && DateTime.Now < end; Thread.Sleep(5))
            Application.DoEvents();
    }

    protected static T F<T>(object o, string name)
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

    protected static object Call(object o, string name, params object[] args)
    {
        return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, args.Select(a => a.GetType()).ToArray(), null).Invoke(o, args);
    }

}
