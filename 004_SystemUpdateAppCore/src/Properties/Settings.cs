/*
 * The user settings the main window and the configuration viewer restore and save (user.config).
 */
using System.Configuration;

namespace SystemUpdateAppCore.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting, DefaultSettingValue("")]
        public string LastCurrentProductionFolder
        {
            get => (string)this[nameof(LastCurrentProductionFolder)];
            set => this[nameof(LastCurrentProductionFolder)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LastGenericOptionPath
        {
            get => (string)this[nameof(LastGenericOptionPath)];
            set => this[nameof(LastGenericOptionPath)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LastOperation
        {
            get => (string)this[nameof(LastOperation)];
            set => this[nameof(LastOperation)] = value;
        }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool PreviewModeEnabled
        {
            get => (bool)this[nameof(PreviewModeEnabled)];
            set => this[nameof(PreviewModeEnabled)] = value;
        }
    }
}
