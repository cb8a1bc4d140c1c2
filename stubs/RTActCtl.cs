// Stand-in for the licence ActiveX control (AxRTACTCTLLib) behind the program's axrtactctl1. It finds
// no key on this machine: Code gives "" and leaves the magic as it was, GETEXPDATE gives false.
using System.ComponentModel;
using System.Windows.Forms;

namespace AxRTACTCTLLib
{
    public class AxRTActCtl : Control, ISupportInitialize
    {
        public AxHost.State OcxState { get; set; }
        public void BeginInit() { }
        public void EndInit() { }

        public string Code(string productName, ref string magic) { return ""; }

        public bool GETEXPDATE(string productName, ref string day, ref string month, ref string year) { return false; }
    }
}
