// Stand-in for the PersianMessagebox library, which no registry serves: ShowMessage.Show shows the
// text in a Windows Forms message box with an OK button, read right to left.
using System.Windows.Forms;

namespace PersianMessagebox
{
    public static class ShowMessage
    {
        public static void Show(string text)
        {
            MessageBox.Show(text, "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1,
                MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
        }
    }
}
