// Stand-in for the SunnyUI library (not served here): each UI control is the plain WinForms control it names.
using System.Windows.Forms;

namespace Sunny.UI
{
    public class UIForm : Form
    {
        public void ShowSuccessDialog(string message, bool modal) => MessageBox.Show(this, message);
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
