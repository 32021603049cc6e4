using System.Linq;
using System.Windows.Forms;
using Sunny.UI;

namespace Obsalin
{
    partial class FrmOrpiComSetting
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Tab1 = new UITabControl { Dock = DockStyle.Fill };
            TabOptions = new TabPage();
            TabFilters = new TabPage();
            LblLogin = new UILabel();
            LblUsername = new UILabel();
            Username = new UITextBox { Width = 160 };
            LblPassword = new UILabel();
            Password = new UITextBox { Width = 160, UseSystemPasswordChar = true };
            LblOptions = new UILabel();
            IsSaveOnlyHasPhone = new UICheckBox { AutoSize = true };
            LblInterval = new UILabel();
            LblIntervalList = new UILabel();
            IntervalListMin = new UITextBox { Width = 50 };
            uiLabel11 = new UILabel { Text = "-" };
            IntervalListMax = new UITextBox { Width = 50 };
            LblSecond1 = new UILabel();
            LblIntervalNextPage = new UILabel();
            IntervalNextPageMin = new UITextBox { Width = 50 };
            uiLabel7 = new UILabel { Text = "-" };
            IntervalNextPageMax = new UITextBox { Width = 50 };
            LblSecond2 = new UILabel();
            LblIntervalDetail = new UILabel();
            IntervalDetailMin = new UITextBox { Width = 50 };
            uiLabel1 = new UILabel { Text = "-" };
            IntervalDetailMax = new UITextBox { Width = 50 };
            LblSecond3 = new UILabel();
            LblPhoneFormat = new UILabel { Text = "Phone format" };
            PhoneFormat = new UIComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
            PhoneFormat.Items.AddRange(new object[] { "+33#########", "0#########" });
            LblFilterPhoneInitial = new UILabel { Text = "Phone initial" };
            FilterPhoneInitial = new UITextBox { Width = 160 };
            FilterPhoneInitialInfo = new UILabel();
            LblFilterUrls = new UILabel();
            FilterUrls = new UITextBox { Multiline = true, Width = 400, Height = 120 };
            BtnReset = new UISymbolButton { Dock = DockStyle.Bottom };

            AddRows(TabOptions,
                new Control[] { LblLogin },
                new Control[] { LblUsername, Username, LblPassword, Password },
                new Control[] { LblOptions },
                new Control[] { IsSaveOnlyHasPhone },
                new Control[] { LblInterval },
                new Control[] { LblIntervalList, IntervalListMin, uiLabel11, IntervalListMax, LblSecond1 },
                new Control[] { LblIntervalNextPage, IntervalNextPageMin, uiLabel7, IntervalNextPageMax, LblSecond2 },
                new Control[] { LblIntervalDetail, IntervalDetailMin, uiLabel1, IntervalDetailMax, LblSecond3 });
            AddRows(TabFilters,
                new Control[] { LblPhoneFormat, PhoneFormat },
                new Control[] { LblFilterPhoneInitial, FilterPhoneInitial, FilterPhoneInitialInfo },
                new Control[] { LblFilterUrls, FilterUrls });
            Tab1.TabPages.AddRange(new[] { TabOptions, TabFilters });
            Controls.AddRange(new Control[] { Tab1, BtnReset });
            ClientSize = new System.Drawing.Size(560, 380);
            StartPosition = FormStartPosition.CenterParent;

            Load += FrmOrpiComSetting_Load;
            PhoneFormat.SelectedIndexChanged += PhoneFormat_SelectedIndexChanged;
            FilterPhoneInitial.TextChanged += FilterPhoneInitial_TextChanged;
            IsSaveOnlyHasPhone.CheckedChanged += IsSaveOnlyHasPhone_CheckedChanged;
            BtnReset.Click += BtnReset_Click;
        }

        private static void AddRows(TabPage page, params Control[][] rows)
        {
            var flow = new FlowLayoutPanel { Dock = DockStyle.Fill };
            foreach (var row in rows)
            {
                foreach (var label in row.OfType<Label>()) label.AutoSize = true;
                flow.Controls.AddRange(row);
                flow.SetFlowBreak(row[row.Length - 1], true);
            }
            page.Controls.Add(flow);
        }
    }
}
