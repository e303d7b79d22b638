using System.Configuration;

namespace MileNor.Properties
{
    /// <summary>
    /// previousMode is the rules mode of the last session, saved per user; comPort is the serial
    /// port the logger is looked for on, set in the program's .config file.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public string previousMode
        {
            get { return (string)this["previousMode"]; }
            set { this["previousMode"] = value; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("COM1")]
        public string comPort
        {
            get { return (string)this["comPort"]; }
        }
    }
}
