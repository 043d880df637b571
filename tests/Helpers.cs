using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PMS.Client.DoorLock;
using Xunit;

// The tests share the settings file, the database and the card on the encoder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PMS.Client.Tests
{
    static class Helpers
    {
        public static readonly string SettingFile = Path.Combine(
            Path.GetDirectoryName(typeof(SettingManager<>).Assembly.Location), "doorlock_bt55_setting.xml");

        /// <summary>
        /// Runs action, closing each message box it shows (under Mono a form that keeps its text in
        /// msgbox_text), and gives back their texts.
        /// </summary>
        public static List<string> CloseAll(Action action)
        {
            List<string> texts = new List<string>();
            using (Timer timer = new Timer())
            {
                timer.Interval = 50;
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms)
                    {
                        FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (text != null)
                        {
                            texts.Add((string)text.GetValue(form));
                            form.Close();
                            break;
                        }
                    }
                };
                timer.Start();
                action();
            }
            return texts;
        }

        public static void StoreSetting(int port, string hotelId, string hotelPwd)
        {
            BT55Setting setting = new BT55Setting();
            setting.Port = port;
            setting.HotelId = hotelId;
            setting.HotelPwd = hotelPwd;
            BT55SettingManager.GetInstance().StoreSetting(setting);
        }
    }
}
