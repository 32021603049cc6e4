// Stand-in for the SunnyUI library (not served here): each UI control is the plain WinForms control it names.
using System.Drawing;
using System.Windows.Forms;

namespace Sunny.UI
{
    public class UIForm : Form
    {
        /// <summary>
        /// Shows a plain modal Form with the message and an OK button, where SunnyUI shows its own
        /// styled message box.
        /// </summary>
        public void ShowSuccessDialog(string message, bool modal)
        {
            using (var dialog = new Form { Text = Text, ClientSize = new Size(360, 120), StartPosition = FormStartPosition.CenterParent })
            {
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                dialog.Controls.Add(new Label { Text = message, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
                dialog.Controls.Add(ok);
                dialog.AcceptButton = ok;
                dialog.ShowDialog(this);
            }
        }
    }

    public class UIEditForm : UIForm { }
    public class UITabControl : TabControl { }
    public class UITextBox : TextBox { }
    public class UILabel : Label { }
    public class UISymbolButton : Button { }
    public class UICheckBox : CheckBox { }
    public class UIComboBox : ComboBox { }

    public class BaseConfig<T> where T : new()
    {
        static T current;
        public static T Current => current ??= new T();
    }
}
