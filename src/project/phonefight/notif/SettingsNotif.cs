/*
 * Notif for settings changes that carries a SettingsType, which is null when built from the
 * one-argument constructor.
 */
using com.nordevo.fw.unity.notif;
using com.nordevo.project.phonefight.model.settings;

namespace com.nordevo.project.phonefight.notif
{
    public class SettingsNotif : Notif
    {
        public const string ON_SETTINGS_ONE_CHANGED = "ON_SETTINGS_ONE_CHANGED";
        public const string ON_SETTINGS_ALL_CHANGED = "ON_SETTINGS_ALL_CHANGED";

        private SettingsType settingsType;

        /// <summary>
        /// Unlike the other notifs here, this calls the base constructor with the type alone.
        /// </summary>
        public SettingsNotif(string type, SettingsType settingsType)
            : base(type)
        {
            this.settingsType = settingsType;
        }

        public SettingsNotif(string type) : this(type, null)
        {
        }

        public SettingsType SettingsType
        {
            get { return settingsType; }
        }

        public override Notif Clone()
        {
            // Copies the SettingsType reference, so the clone points at the same object.
            SettingsNotif n = new SettingsNotif(this.Type, this.settingsType);
            return n;
        }
    }
}
