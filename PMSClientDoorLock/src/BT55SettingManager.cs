/*
 * Hands out one shared BT55SettingManager, created on the first GetInstance call, and returns
 * doorlock_bt55_setting.xml as the file name the SettingManager base asks for through GetFileName.
 */
using PMS.Client;

namespace PMS.Client.DoorLock
{
    public class BT55SettingManager : SettingManager<BT55Setting>
    {
        private static BT55SettingManager settingManager;

        private BT55SettingManager()
        {
        }

        public static BT55SettingManager GetInstance()
        {
            if (settingManager == null)
            {
                settingManager = new BT55SettingManager();
            }
            return settingManager;
        }

        protected override string GetFileName()
        {
            return "doorlock_bt55_setting.xml";
        }
    }
}
