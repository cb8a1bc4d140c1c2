using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace MotionViewII
{
    // The brand's colours, read from ColorScheme.txt in the brand folder (lines such as
    // "BackColor=Black", "ForeColor=#FFFFFF", "ButtonColor=DarkGray"), applied to a window and all
    // its controls. Without the file the colours stay as designed.
    public class ColorScheme : IDisposable
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public ColorScheme(string rebrandingFolder)
        {
            string file = Path.Combine(rebrandingFolder ?? "", "ColorScheme.txt");
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] kv = line.Split('=');
                    if (kv.Length == 2)
                        colors[kv[0].Trim()] = ColorTranslator.FromHtml(kv[1].Trim());
                }
        }

        public void InitializeColors(Control c)
        {
            Color color;
            if (c is ButtonBase && colors.TryGetValue("ButtonColor", out color))
                c.BackColor = color;
            else if (colors.TryGetValue("BackColor", out color))
                c.BackColor = color;
            if (colors.TryGetValue("ForeColor", out color))
                c.ForeColor = color;
            foreach (Control child in c.Controls)
                InitializeColors(child);
        }

        public void Dispose()
        {
            colors.Clear();
        }
    }
}
