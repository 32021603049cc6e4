/*
 * Checks the options dialog. It must open on the session's saved settings with the RSA password
 * shown decrypted, write each change into the session at once and reset its fields to the
 * defaults. Closing it must save the changed settings to the session file.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using Obsalin;
using Obsalin.Core.Settings;
using Xunit;

namespace OrpiCom.Tests
{
    public class OptionsTests
    {
        [Fact]
        public void OptionsShowsTheSettingsAppliesChangesAndResets()
        {
            string password;
            // Encrypts under the key container name that the program derives through Module1.SERT.
            // The dialog can show "s3cret" only if it decrypts with that same container.
            using (var rsa = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = Module1.SERT("Password", 128444516) }))
                password = Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes("s3cret"), false));
            var session = new AppSession("orpi", "Test", new AppSettings
            {
                Username = "agent", Password = password, IntervalListMin = 3, IntervalDetailMax = 9, PhoneFormat = "0#########", FilterPhoneInitial = "6,7"
            });
            var file = Ui.WriteSession(session);
            var form = Program.CreateForm(file);

            // Ui.Run clicks BtnOptions, hands the settings dialog to the callback and then closes
            // it, after which BtnOptions_Click saves the session.
            Ui.Run(form, "BtnOptions", dialog =>
            {
                string Text(string name) => Ui.Field<Control>(dialog, name).Text;
                Assert.Equal(
                    new[] { "agent", "s3cret", "3", "9", "0#########", "6,7", Translations.Current.Options, Translations.Current.Username, Translations.Current.GetDetail },
                    new[] { Text("Username"), Text("Password"), Text("IntervalListMin"), Text("IntervalDetailMax"), Text("PhoneFormat"), Text("FilterPhoneInitial"), dialog.Text, Text("LblUsername"), Text("LblIntervalDetail") });

                // Index 0 is "+33#########" in the combo's item list.
                Ui.Field<ComboBox>(dialog, "PhoneFormat").SelectedIndex = 0;
                Ui.Field<CheckBox>(dialog, "IsSaveOnlyHasPhone").Checked = true;
                Ui.Field<TextBox>(dialog, "FilterPhoneInitial").Text = "";
                // Cfg has changed while the dialog is still open, with no OK step in between.
                Assert.Equal(("+33#########", true, ""), (form.Session.Cfg.PhoneFormat, form.Session.Cfg.IsSaveOnlyHasPhone, form.Session.Cfg.FilterPhoneInitial));

                // Reset empties the password box as well, since the default password is an empty
                // string.
                Ui.Field<Button>(dialog, "BtnReset").PerformClick();
                var defaults = new AppSettings();
                Assert.Equal(
                    new[] { defaults.Username, "", defaults.IntervalListMin.ToString(), defaults.IntervalDetailMax.ToString(), defaults.PhoneFormat },
                    new[] { Text("Username"), Text("Password"), Text("IntervalListMin"), Text("IntervalDetailMax"), Text("PhoneFormat") });
            });

            var saved = JsonConvert.DeserializeObject<AppSession>(File.ReadAllText(file)).Cfg;
            // Reads back the file that SaveSession wrote after the dialog closed.
            Assert.Equal(("+33#########", ""), (saved.PhoneFormat, saved.FilterPhoneInitial));
        }
    }
}
