using System.Windows.Forms;

namespace SELDABEX
{
    public class MsgBox
    {
        public static DialogResult ShowOk(string title, string text, IWin32Window owner, int icon)
        {
            return MessageBox.Show(owner, text, title, MessageBoxButtons.OK, (MessageBoxIcon)icon);
        }
    }
}
