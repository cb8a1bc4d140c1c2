// Stand-in for the C1 ribbon library (C1.Win.C1Ribbon): C1RibbonForm is a plain Form, and the ribbon
// items are plain components holding a caption and a check mark.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.C1Ribbon
{
    public class C1RibbonForm : Form { }

    public class RibbonItem : Component
    {
        public string Text { get; set; } = "";
        public bool Checked { get; set; }
    }

    public class RibbonButton : RibbonItem { }
    public class RibbonToggleButton : RibbonItem { }
    public class RibbonCheckBox : RibbonItem { }
}
