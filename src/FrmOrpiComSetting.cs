/*
 * Edits scraper settings that live in the shared session configuration. On load the form copies
 * the values from Session.Cfg into its controls, and from then on the phone format, phone-only
 * checkbox and phone-prefix handlers write straight back into Session.Cfg, with no separate save
 * step. IsLoaded stops the phone-prefix preview from being rebuilt while SetCfg is still filling
 * controls. The reset button refills the controls from a new AppSettings, and
 * SetFilterPhoneInitial turns the chosen format and the entered prefixes into a preview label.
 */
using AngleSharp.Html.Dom;
using Microsoft.Web.WebView2.Core;
using Mapster;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Obsalin.Shared;
using Sunny.UI;
using StringHelper = Obsalin.Shared.StringHelper;

namespace Obsalin
{
    public partial class FrmOrpiComSetting : UIEditForm
    {
        /// <summary>
        /// Shared session whose Cfg is read on load and changed directly by the event handlers; the
        /// form keeps no copy of its own.
        /// </summary>
        AppSession Session;
        /// <summary>
        /// False until the Load handler has filled the controls. SetCfg fires the text and
        /// selection change events, and this flag keeps them from rebuilding the preview from
        /// half-filled controls.
        /// </summary>
        bool IsLoaded = false;

        private System.ComponentModel.IContainer components = null;
        private UITabControl Tab1;
        private TabPage TabOptions;
        private TabPage TabFilters;
        private UITextBox FilterUrls;
        private UILabel LblFilterUrls;
        private UILabel LblSecond1;
        private UITextBox IntervalListMin;
        private UILabel LblIntervalList;
        private UILabel uiLabel11;
        private UITextBox IntervalListMax;
        private UILabel uiLabel7;
        private UITextBox IntervalNextPageMax;
        private UILabel LblSecond2;
        private UITextBox IntervalNextPageMin;
        private UILabel LblIntervalNextPage;
        private UILabel uiLabel1;
        private UITextBox IntervalDetailMax;
        private UILabel LblSecond3;
        private UITextBox IntervalDetailMin;
        private UILabel LblIntervalDetail;
        private UISymbolButton BtnReset;
        private UITextBox Password;
        private UILabel LblPassword;
        private UITextBox Username;
        private UILabel LblUsername;
        private UILabel LblLogin;
        private UILabel LblInterval;
        private UILabel LblOptions;
        private UICheckBox IsSaveOnlyHasPhone;
        private UILabel FilterPhoneInitialInfo;
        private UITextBox FilterPhoneInitial;
        private UILabel LblPhoneFormat;
        private UILabel LblFilterPhoneInitial;
        private UIComboBox PhoneFormat;

        public FrmOrpiComSetting(AppSession session)
        {
            InitializeComponent();
            Session = session;

            TabOptions.BackColor = this.BackColor;
            TabFilters.BackColor = this.BackColor;

            // Added to the application's list of translatable forms before the first TranslateForm
            // call, so labels start in the current language.
            App.TranslateForms.Add(this);
            TranslateForm();
        }

        private void PhoneFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SetCfg also fires this handler, so a reset writes the default format into
            // Session.Cfg as well as into the combo box.
            Session.Cfg.PhoneFormat = PhoneFormat.Text;
            if (IsLoaded) SetFilterPhoneInitial();
        }

        private void FrmOrpiComSetting_Load(object sender, EventArgs e)
        {
            // Order matters: fill the controls first, then set the flag, then build the preview
            // once from the complete values.
            SetCfg(Session.Cfg);
            IsLoaded = true;
            SetFilterPhoneInitial();
        }

        private void BtnReset_Click(object sender, EventArgs e)
        {
            // A new AppSettings supplies the defaults. Only the controls are refilled, apart from
            // values that the fired change handlers push into Session.Cfg.
            AppSettings cfg = new AppSettings();
            SetCfg(cfg);
        }

        private void IsSaveOnlyHasPhone_CheckedChanged(object sender, EventArgs e)
        {
            Session.Cfg.IsSaveOnlyHasPhone = IsSaveOnlyHasPhone.Checked;
        }

        private void FilterPhoneInitial_TextChanged(object sender, EventArgs e)
        {
            if (IsLoaded) SetFilterPhoneInitial();
        }

        public void SetCfg(AppSettings cfg)
        {
            //Login
            Username.Text = cfg.Username;
            // The box is cleared first so that an empty stored password leaves it blank instead of
            // keeping the previous text.
            Password.Text = "";
            FilterPhoneInitial.Text = cfg.FilterPhoneInitial;
            // FindStringExact returns -1 when no item matches, and that clears the selection.
            PhoneFormat.SelectedIndex = PhoneFormat.FindStringExact(cfg.PhoneFormat);

            if (!string.IsNullOrEmpty(cfg.Password))
                Password.Text = cfg.Password.DecryptRSA(Module1.SERT(nameof(Password), 128444516));

            IsSaveOnlyHasPhone.Checked = cfg.IsSaveOnlyHasPhone;


            // Interval bounds are shown as text; nothing in this form parses them back into the
            // configuration.
            IntervalListMin.Text = cfg.IntervalListMin.ToString();
            IntervalListMax.Text = cfg.IntervalListMax.ToString();
            IntervalNextPageMin.Text = cfg.IntervalNextPageMin.ToString();
            IntervalNextPageMax.Text = cfg.IntervalNextPageMax.ToString();
            IntervalDetailMin.Text = cfg.IntervalDetailMin.ToString();
            IntervalDetailMax.Text = cfg.IntervalDetailMax.ToString();
            FilterUrls.Text = cfg.FilterUrls;
        }

        public void TranslateForm()
        {
            Translations translations = Translations.Current;

            Text = translations.Options;
            TabOptions.Text = translations.Options;
            TabFilters.Text = translations.Filters;

            LblLogin.Text = translations.Login;
            LblUsername.Text = translations.Username;
            LblPassword.Text = translations.Password;
            LblOptions.Text = translations.Options;

            IsSaveOnlyHasPhone.Text = translations.IsSaveOnlyHasPhone;

            LblInterval.Text = translations.Interval;
            LblIntervalList.Text = translations.GetList;
            LblIntervalNextPage.Text = translations.NextPage;
            LblIntervalDetail.Text = translations.GetDetail;

            LblSecond1.Text = translations.Seconds;
            LblSecond2.Text = translations.Seconds;
            LblSecond3.Text = translations.Seconds;

            LblFilterUrls.Text = translations.FilterBlockedUrls;

            BtnReset.Text = translations.ResetDefault;
        }
        public void SetFilterPhoneInitial()
        {
            // Fallback preview text, used when the format or the prefixes are empty or when
            // building the preview throws.
            string filterPhoneInitialInfo = Module1.SERT("", 2132763480);

            try
            {
                // A marker is stripped from the entered text, and the result is saved at once so
                // the stored filter follows each edit. If something was removed, the assignment
                // raises TextChanged again, and that second pass finds nothing left to strip.
                FilterPhoneInitial.Text = FilterPhoneInitial.Text.Replace(Module1.SERT("蟝", 947030010), "");
                Session.Cfg.FilterPhoneInitial = FilterPhoneInitial.Text;

                if (!string.IsNullOrEmpty(PhoneFormat.Text) && !string.IsNullOrEmpty(FilterPhoneInitial.Text))
                {
                    // Only the part of the selected format between the two markers is used as the
                    // prefix of each preview entry.
                    var format = PhoneFormat.Text.GetBetween(Module1.SERT("Ⓕ", 2105484435), Module1.SERT("\uE4F8", 1116595409));
                    if (!string.IsNullOrEmpty(FilterPhoneInitial.Text))
                    {
                        // StringSplitOptions.None keeps empty pieces, so a trailing separator adds
                        // an entry that holds only the format and the suffix.
                        var arr = FilterPhoneInitial.Text.Split(Module1.SERT("됄", 1806021695), StringSplitOptions.None);
                        List<string> lst = new List<string>();
                        foreach (var item in arr)
                        {
                            lst.Add(format + item + Module1.SERT("옇옇", 658228863));
                        }
                        filterPhoneInitialInfo = string.Join(Module1.SERT("硏硃", 1349220451), lst);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, and the label then shows the fallback text.
                App.Debug("Filter başlangıç Telefon dönüştürme sırasında hata oluştu (Filter boş ise Regexsiz çekilecektir)." + ex.Message, "");
            }

            // Runs even after an exception, so the translated caption always follows the preview.
            FilterPhoneInitialInfo.Text = filterPhoneInitialInfo + Module1.SERT("腭腣", 1894089027) + Translations.Current.PhoneInitial;
        }

        protected override void Dispose(bool disposing)
        {
            // Designer-style disposal: contained components are released only on an explicit
            // dispose, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
