/*
 * View model behind the version 6.0 generic app editor. Its properties carry XmlSetting and sit on
 * top of the settings document loading and saving in EditAppBaseViewModel. Virtual auto-properties
 * let the DevExpress POCO subclass, built through ViewModelSource.Create in EditAppDialogInfo, add
 * change notification. The only properties with hand-written setters are Name and UserLevelEnum.
 */
using VisuNetCC.Dialogs.App.Common;
using VisuNetCC.Dialogs.Shared.Common;
using VisuNetCC.Views.RMDevices.DataTypes;

namespace VisuNetCC.Dialogs.App.AppDialogs.GenericApp.v60
{
    public class EditGenericAppViewModel60 : EditAppBaseViewModel
    {
        private string name;

        [XmlSetting]
        public string Name
        {
            get => name;
            // Writes both ItemName, which SaveDoc stores as the app name, and the backing field,
            // so the two stay equal. It returns early only when both already match.
            set
            {
                if (ItemName == value && name == value)
                {
                    return;
                }

                ItemName = value;
                name = value;
                RaisePropertyChanged();
            }
        }

        [XmlSetting]
        public virtual string ApplicationPath { get; set; }

        [XmlSetting]
        public virtual string Parameters { get; set; }

        [XmlSetting]
        public virtual int UserLevel { get; set; }

        /// <summary>
        /// Typed view over the stored int UserLevel. Setting it writes UserLevel and raises its own
        /// change. A stored value such as 2 still casts to an unnamed UserEnum value.
        /// </summary>
        public UserEnum UserLevelEnum
        {
            get => (UserEnum)UserLevel;
            set
            {
                if (UserLevel == (int)value)
                {
                    return;
                }

                UserLevel = (int)value;
                RaisePropertyChanged();
            }
        }

        [XmlSetting]
        public virtual bool UseDefaultIcon { get; set; }

        [XmlSetting]
        public virtual bool AutoStart { get; set; }

        [XmlSetting]
        public virtual bool Maximized { get; set; }

        [XmlSetting]
        public virtual string UUID { get; set; }

        [XmlSetting]
        public virtual string ExtractedIcon { get; set; }

        public EditGenericAppViewModel60(AppItem app, int deviceId) : base(app, deviceId)
        {
        }

        /// <summary>
        /// Passes every column validation lookup straight to the base indexer.
        /// </summary>
        public override string this[string columnName] => base[columnName];
    }
}
