using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

using log4net;
using System.Deployment.Application;

namespace PMS.Client
{
    /// <summary>
    /// SettingÇÃìƒèoÇµÅAï€ë∂Ççsíjèàóù
    /// </summary>
    public abstract class SettingManager<T>
    {

        /// <summary>
        /// logger
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(SettingManager<T>));

        /// <summary>
        /// ê›íËÉtÉ@ÉCÉãñºÇï‘Ç∑
        /// </summary>
        protected abstract string GetFileName();


        /// <summary>
        /// ê›íËÇì«Ç›çûÇ›
        /// </summary>
        public T LoadSetting()
        {

            // Default is null for reference types, so callers get null when the file is missing or
            // fails to deserialize.
            T setting = default(T);

            try
            {

                FileInfo fi = new FileInfo(GetDir() + "\\" + GetFileName());
                if (fi.Exists)
                {
                    XmlSerializer xs = new XmlSerializer(typeof(T));
                    // using closes the file also when it fails to deserialize, so a later save can open it.
                    using (Stream s = new FileStream(GetDir() + "\\" + GetFileName(), FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        setting = (T)xs.Deserialize(s);
                        s.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; the caller only sees the default value.
                logger.Error("", ex);
            }

            return setting;

        }


        /// <summary>
        /// ê›íËÇï€ë∂Ç∑ÇÈ
        /// </summary>
        /// <param name="setting"></param>
        /// <returns>false when the file could not be written; the error is logged.</returns>
        public bool StoreSetting(T setting)
        {


            try
            {

                XmlSerializer xs = new XmlSerializer(typeof(T));
                // FileMode.Create truncates an existing file, so a serialization failure partway
                // can leave a partial file that later loads fail on. using closes it also then.
                using (Stream s = new FileStream(GetDir() + "\\" + GetFileName(), FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    xs.Serialize(s, setting);
                    s.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.Error("", ex);
                return false;
            }
        }

        /// <summary>
        /// Ç±ÇÃÉAÉvÉäÅ[ÉVÉáÉìÇÃÉfÅ[É^ÉfÉBÉåÉNÉgÉäÇìæÇÈ
        /// </summary>
        private String GetDir()
        {

            String dir = "";
            try
            {
                // CurrentDeployment throws when the program was not started as a ClickOnce
                // deployment, so the catch falls back to the folder holding this assembly.
                dir = ApplicationDeployment.CurrentDeployment.DataDirectory;
            }
            catch (Exception)
            {
                // ClickOnce ÇalÇ§Ç©
                // é¿çsÉtÉ@ÉCÉãÉfÉBÉåÉNÉgÉäÇìæÇÈ
                String exePath = Assembly.GetExecutingAssembly().Location;
                // Everything before the last separator of the platform is the folder, so a path
                // ending in \app\client.exe yields \app.
                int index = exePath.LastIndexOf(Path.DirectorySeparatorChar);
                dir = exePath.Substring(0, index);
            }

            return dir;
        }

    }
}
