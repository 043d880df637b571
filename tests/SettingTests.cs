/*
 * Checks that BT55SettingManager saves and reloads settings as an XML file, and how
 * BT55SettingForm shows and validates them. Each test starts with no settings file. Enter fills
 * the dialog's controls from its Shown event, clicks a button and closes the form. Meanwhile
 * CloseAll dismisses and collects any message boxes the click raises.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using PMS.Client.DoorLock;
using Xunit;

namespace PMS.Client.Tests
{
    public class SettingTests
    {
        public SettingTests()
        {
            // With the file gone, LoadSetting returns null until something stores a setting.
            File.Delete(Helpers.SettingFile);
        }

        private static BT55Setting Load()
        {
            return BT55SettingManager.GetInstance().LoadSetting();
        }

        [Fact]
        public void StoredSettingLoadsBack()
        {
            BT55Setting setting = new BT55Setting();
            setting.Port = 3;
            setting.HotelId = "H001";
            setting.HotelPwd = "123456";
            setting.PubDoor = "00000001";
            BT55SettingManager.GetInstance().StoreSetting(setting);

            BT55Setting loaded = Load();
            Assert.Equal(3, loaded.Port);
            Assert.Equal("H001", loaded.HotelId);
            Assert.Equal("123456", loaded.HotelPwd);
            Assert.Equal("00000001", loaded.PubDoor);
        }

        [Fact]
        public void MissingOrBrokenFileLoadsNullAndIsSavedOver()
        {
            Assert.Null(Load());
            // A truncated document also loads as null, and a later store writes over it.
            File.WriteAllText(Helpers.SettingFile, "<BT55Setting><Port>");
            Assert.Null(Load());
            Helpers.StoreSetting(2, "H002", "654321");
            Assert.Equal("H002", Load().HotelId);
        }

        private static Control Find(Form form, string name)
        {
            // The search goes into nested controls; indexing [0] throws if the name is absent.
            return form.Controls.Find(name, true)[0];
        }

        [Fact]
        public void DialogShowsStoredSettingOrDefaults()
        {
            using (BT55SettingForm form = new BT55SettingForm())
            {
                // Without a stored setting, the dialog shows port COM1 and empty hotel fields.
                Assert.Equal("COM1", Find(form, "portCmb").Text);
                Assert.Equal("", Find(form, "hotelIdTxt").Text);
                Assert.Equal("", Find(form, "hotelPwdTxt").Text);
            }
            Helpers.StoreSetting(3, "H001", "123456");
            using (BT55SettingForm form = new BT55SettingForm())
            {
                // Stored port 3 is shown as COM3.
                Assert.Equal("COM3", Find(form, "portCmb").Text);
                Assert.Equal("H001", Find(form, "hotelIdTxt").Text);
                Assert.Equal("123456", Find(form, "hotelPwdTxt").Text);
            }
        }

        /// <summary>
        /// Shows the dialog, enters the values, clicks the named button and gives back the texts of
        /// the message boxes shown.
        /// </summary>
        private static List<string> Enter(string port, string hotelId, string hotelPwd, string button)
        {
            using (BT55SettingForm form = new BT55SettingForm())
            {
                // ShowDialog blocks until the form closes, so the entries and the click run from
                // Shown, inside the modal loop.
                form.Shown += (sender, e) =>
                {
                    Find(form, "portCmb").Text = port;
                    Find(form, "hotelIdTxt").Text = hotelId;
                    Find(form, "hotelPwdTxt").Text = hotelPwd;
                    ((Button)Find(form, button)).PerformClick();
                    // Closing here lets ShowDialog return even when validation keeps the dialog
                    // open.
                    form.Close();
                };
                return Helpers.CloseAll(() => form.ShowDialog());
            }
        }

        /// <summary>
        /// Each case breaks one rule: an empty hotel id, an empty password, or a password of five
        /// digits instead of six.
        /// </summary>
        [Theory]
        [InlineData("", "123456", "酒店标识不能为空!")]
        [InlineData("H001", "", "酒店密码不能为空!")]
        [InlineData("H001", "12345", "酒店密码必须是6位数字!")]
        public void InvalidEntryShowsItsMessageAndSavesNothing(string hotelId, string hotelPwd, string message)
        {
            Assert.Equal(new[] { message }, Enter("COM2", hotelId, hotelPwd, "okBtn"));
            // A rejected entry stores nothing.
            Assert.Null(Load());
        }

        [Fact]
        public void ValidEntryIsSavedAndRestartAsked()
        {
            // The id entered as " H001 " is saved trimmed, and COM2 is saved as port 2.
            Assert.Equal(new[] { "设置成功,请重新启动程序,让设置生效!" }, Enter("COM2", " H001 ", "123456", "okBtn"));
            BT55Setting saved = Load();
            Assert.Equal(2, saved.Port);
            Assert.Equal("H001", saved.HotelId);
            Assert.Equal("123456", saved.HotelPwd);
        }

        [Fact]
        public void CancelSavesNothing()
        {
            // Cancel shows no message box and stores nothing.
            Assert.Empty(Enter("COM2", "H001", "123456", "cancelBtn"));
            Assert.Null(Load());
        }
    }
}
