using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Xml.Linq;

using DevExpress.Mvvm;

using Microsoft.EntityFrameworkCore;

using VisuNetCC.Db.Interfaces;
using VisuNetCC.Db.Messages;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;
using VisuNetCC.Views.RMDevices.DataTypes;

using VisuNetCC4.Shared.Helper;

using VisuNetServiceContracts;

namespace VisuNetCC.ProfileDialogs.Common
{

    /// <summary>
    /// Base class for edit profile dialogs.
    /// </summary>
    public abstract class EditProfileBaseViewModel : ViewModelBase, IDataErrorInfo
    {

        #region Locals

        /// <summary>
        /// Resolved once in the constructor from the IoC container and used for every load and
        /// save.
        /// </summary>
        private readonly IDbProvider dbProvider;
        private string[] _instancePropertyNames;
        private readonly IMessenger messenger;
        private readonly ProfileItem profile;

        #endregion

        #region Constants

        /// <summary>
        /// Subclasses use this empty name as the default display screen device.
        /// </summary>
        protected const string DEFAULT_DISPLAY_SCREEN_DEVICE_NAME = "";

        /// <summary>
        /// Subclasses show this fixed text in place of a stored password.
        /// </summary>
        protected const string PasswordPlaceholder = "(XXXXX)";

        #endregion

        #region Fields

        /// <summary>
        /// The profile information whose information will be manipulated in public
        /// properties.
        /// </summary>
        protected ProfileInformation ProfileInformation;

        /// <summary>
        /// Cache this XML element for easy access by helper methods that auto-save 
        /// and auto-load properties declared with the <see cref="XmlSettingAttribute"/>
        /// attribute.
        /// </summary>
        protected XElement Doc;

        #endregion

        #region Bindable properties

        /// <summary>
        /// Image to represent the profile's type. Read only when a view shows it, so loading,
        /// saving and validating never touch WPF.
        /// </summary>
        public object Icon => profile.Icon;

        public virtual string ProfileName { get; set; }

        /// <summary>
        /// This value indicates if the values in this view model are dirty and
        /// should be saved to the device.
        /// </summary>
        public virtual bool IsDirty { get; set; }

        #endregion

        /// <summary>
        /// The properties in this set will not set <see cref="IsDirty"/> to true
        /// when the value changes.
        /// </summary>
        protected ISet<string> IsDirtyIgnore = new HashSet<string>();
        /// <summary>
        /// Names of the XML-backed properties set by the last auto-load, rebuilt on every load.
        /// </summary>
        protected readonly ISet<string> _propertiesLoaded = new HashSet<string>();
        /// <summary>
        /// Names of the XML-backed properties written by the last auto-save, rebuilt on every save.
        /// </summary>
        protected readonly ISet<string> _propertiesSaved = new HashSet<string>();
        
        /// <summary>
        /// The view model must be built with a profile item and a device id, because
        /// EditProfileDialogInfo looks up exactly this constructor signature by reflection.
        /// </summary>
        protected EditProfileBaseViewModel(ProfileItem profile, int deviceId)
        {
            dbProvider = IoC.Instance.Get<IDbProvider>();
            messenger = IoC.Instance.Get<IMessenger>();

            this.profile = profile;
            DeviceId = deviceId;
            ProfileGuid = profile.ReferencedProfile.Guid;
            
            // Dirty tracking is registered after the constructor's property assignments, so those
            // assignments cannot mark the model dirty. MarkClean here only sets the starting
            // state.
            MarkClean();
            RegisterHandlersForMarkingDirty();
            RegisterHandlerForValidation();
        }

        #region Bindable properties

        public IList<Display> DisplayOptions { get; protected set; }

        #endregion


        #region Properties

        public int DeviceId { get; protected set; }


        public string ProfileGuid { get; protected set; }

        #endregion

        #region Methods

        /// <summary>
        /// Order matters here. The name and the XML-backed properties are written into Doc first,
        /// then OnSave lets a subclass adjust Doc, and only then is Doc serialized into
        /// SettingsXml.
        /// </summary>
        public void Save()
        {
            ProfileInformation.Name = ProfileName;
            AutoSaveProperties();
            OnSave();

            // Copy the dirty profile value into the Device's OfflineData
            // Save the settings in memory
            ProfileInformation.SettingsXml = Doc.ToString();

            // Save the settings to the database
            using (VisuNetCC.Db.Db db = dbProvider.GetDb())
            {
                // Get the device that owns this profile
                DeviceModel device = db.Devices.Include(x => x.OfflineData).First(x => x.Id == DeviceId);

                // ToList gives a mutable copy of the profile array. The array is replaced as a
                // whole below rather than edited in place.
                List<ProfileInformation> profiles = device?.OfflineData?.OfflineData?.ProfilesInfo.ToList();

                // Get this profile's location in the array
                int indexOfCurrentProfile = profiles.IndexOf(profiles.First(x => x.Guid == ProfileGuid));
                // (ensure a ProfileInformation instance is valid for serialization - 
                // create a deep copy in case the reference is invalid)
                profiles[indexOfCurrentProfile] = DataContractCopier.GetDeepCopy(ProfileInformation);
                // According to Entity Framework's rules, the value must be set onto the
                // device in order to have change tracking work correctly. 
                device.OfflineData.OfflineData.ProfilesInfo = profiles.ToArray();
                // Both the device and its offline data are marked updated so that the replaced
                // profile array is persisted.
                db.Devices.Update(device);
                db.OfflineData.Update(device.OfflineData);
                db.SaveChanges();
            }

            // Other views are notified only after SaveChanges has succeeded. An exception thrown
            // earlier skips the message.
            messenger.Send(new DbDeviceChangedMessage(DeviceId, DeviceChangeType.Changed));
        }

        /// <summary>
        /// Loads the profile from the device's offline data into this view model.
        /// 
        /// <see cref="OnLoad"/> will be called after the profile has been loaded.
        /// </summary>
        protected void Load()
        {
            // Get the offline device
            using (VisuNetCC.Db.Db db = dbProvider.GetDb())
            {
                // First throws when no device has this id, so the null checks that follow do not
                // cover a missing device.
                DeviceModel device = db.Devices.Include(x => x.OfflineData).First(x => x.Id == DeviceId);

                DisplayOptions = device?.OfflineData?.OfflineData?.AvailableDisplays?.ToList();
                // First throws when no profile carries this guid, so the null branch below is
                // reached only when the offline data chain is null.
                ProfileInformation = device?.OfflineData?.OfflineData?.ProfilesInfo.First(x => x.Guid == ProfileGuid);
            }
            if (ProfileInformation == null)
            {
                // OfflineData could not be found
                Log.Error(this, $"Could not load Profile: {ProfileGuid} from device {DeviceId}.");
                // On this early return Doc stays unset, so Save must not be called.
                return;
            }

            // Set default values

            // Name comes from profile.Name not from profile.Settings
            ProfileName = ProfileInformation.Name;

            // Parse XmlSettings string
            Doc = XElement.Parse(ProfileInformation.SettingsXml);
            // XML values are loaded before OnLoad, so subclasses can adjust the values that were
            // loaded.
            AutoLoadProperties();
            OnLoad();
            // With no property name, this raises the change event for all bindings so the view
            // refreshes everything.
            RaisePropertyChanged();
            // Clean is marked after every property assignment made during loading and after the
            // refresh above, because each of those raised a change and set IsDirty.
            MarkClean();
        }

        protected virtual void OnSave() { }

        protected virtual void OnLoad() { }

        /// <summary>
        /// Writes every XmlSetting property into Doc. Elements in Doc that have no matching
        /// property are left as they are.
        /// </summary>
        private void AutoSaveProperties()
        {
            _propertiesSaved.Clear();

            IList<PropertyInfo> properties = GetXmlSettingsProperties();

            foreach (PropertyInfo prop in properties)
            {
                AutoSaveProperty(prop);
            }

            ElementsInXml.Except(_propertiesSaved).ToList();
        }

        /// <summary>
        /// The element name is the property name. A missing element is appended, so saving can add
        /// tags that the original XML lacked.
        /// </summary>
        protected virtual void AutoSaveProperty(PropertyInfo prop)
        {
            // Try to find an existing XML element for this property
            XElement currentXmlElement = Doc.Element(prop.Name);
            if (currentXmlElement == null)
            {
                // Otherwise create one and add it to the document
                currentXmlElement = new XElement(prop.Name);
                Doc.Add(currentXmlElement);
            }

            var transform = GetSaveTransform(prop);
            // Encryption is applied after the transform, so it acts on the final string form.
            // Blank values are stored unencrypted as empty text.
            var isEncrypted = GetXmlSettingsAttribute(prop).IsEncrypted;

            var value = prop.GetValue(this);
            currentXmlElement.Value = transform(value);
            // Encrypt after transforming to IP string. (Can't transform encrypted IP value)
            if (isEncrypted && !string.IsNullOrWhiteSpace(currentXmlElement.Value))
            {
                currentXmlElement.Value = Encrypt(currentXmlElement.Value);
            }

            _propertiesSaved.Add(prop.Name);
        }

        /// <summary>
        /// Only string, int, long, bool and enum properties are supported. Any other type throws
        /// InvalidOperationException. A null string is saved as empty text, and a bool is saved as
        /// "true" or "false".
        /// </summary>
        private Func<object, string> GetSaveTransform(PropertyInfo prop)
        {
            if (prop.PropertyType == typeof(string))
            {
                return (object o) => (string)(o ?? string.Empty);
            }
            if (prop.PropertyType == typeof(int))
            {
                return (object o) => ((int)o).ToString();
            }
            if (prop.PropertyType == typeof(long))
            {
                return (object o) => ((long)o).ToString();
            }
            if (prop.PropertyType == typeof(bool))
            {
                return (object o) => ((bool)o).ToString().ToLowerInvariant();
            }
            if (prop.PropertyType.IsEnum)
            {
                return (object o) => o.ToString();
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Move XmlSettings into view model properties.
        /// 
        /// Will check all properties that have a <see cref="XmlSettingAttribute"/>
        /// and try to set values into them.
        /// </summary>
        private void AutoLoadProperties()
        {
            _propertiesLoaded.Clear();

            IList<PropertyInfo> properties = GetXmlSettingsProperties();

            // Properties are loaded in ascending priority order: LoadFirst is -1, the default is 0
            // and LoadLast is 1. This lets a property's setter rely on values that were loaded
            // earlier.
            foreach (PropertyInfo prop in properties.OrderBy(XmlSettingPriority))
            {
                AutoLoadProperty(prop);
            }
            ElementsInXml.Except(_propertiesLoaded).ToList();
        }

        /// <summary>
        /// Lists the names of Doc's direct child elements. Doc must already be parsed.
        /// </summary>
        private IList<string> ElementsInXml => Doc.Elements().Select(e => e.Name.ToString()).ToList();

        private int XmlSettingPriority(PropertyInfo property)
        {
            return ((XmlSettingAttribute)Attribute.GetCustomAttribute(property, typeof(XmlSettingAttribute))).Priority;
        }

        /// <summary>
        /// When the element is missing, a default value is used if one is declared. If not, an
        /// optional property is skipped and keeps its current value. A required property is set
        /// from a null string, so the parse fallbacks apply, for example 0 or false.
        /// </summary>
        protected virtual void AutoLoadProperty(PropertyInfo prop)
        {
            XmlSettingAttribute xmlSettingsAttributeOfProperty = GetXmlSettingsAttribute(prop);

            string elementName = prop.Name;
            XElement currentXmlElement = Doc.Element(elementName);

            var transform = GetLoadTransform(prop);

            // The default string goes through the same load transform as XML text but is never
            // decrypted.
            if (currentXmlElement == null && xmlSettingsAttributeOfProperty.HasDefault)
            {
                prop.SetValue(this, transform(xmlSettingsAttributeOfProperty.Default));
                _propertiesLoaded.Add(prop.Name);
                return;
            }
            if (!xmlSettingsAttributeOfProperty.IsRequired && currentXmlElement == null) return;

            string value = xmlSettingsAttributeOfProperty.IsEncrypted
                ? Decrypt(currentXmlElement?.Value)
                : currentXmlElement?.Value;

            prop.SetValue(this, transform(value));
            _propertiesLoaded.Add(prop.Name);
        }

        /// <summary>
        /// Every transform tolerates a null or malformed string by falling back to a value instead
        /// of throwing. A string property simply keeps null.
        /// </summary>
        protected Func<string, object> GetLoadTransform(PropertyInfo prop)
        {
            if (prop.PropertyType == typeof(string))
            {
                return (string s) => s;
            }
            if (prop.PropertyType == typeof(int))
            {
                return ParseInt;
            }
            if (prop.PropertyType == typeof(long))
            {
                return ParseLong;
            }
            if (prop.PropertyType == typeof(bool))
            {
                return ParseBool;
            }
            if (prop.PropertyType.IsEnum)
            {
                return (string o) => ParseEnum(prop.PropertyType, o);
            }
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Find all members of the subclass which have the <see cref="XmlSettingAttribute"/> applied.
        /// </summary>
        protected IList<PropertyInfo> GetXmlSettingsProperties()
        {
            // Only public instance properties are found, so a non-public property with XmlSetting
            // is silently ignored.
            return GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(prop => Attribute.IsDefined(prop, typeof(XmlSettingAttribute)))
                .ToList();
        }

        protected XmlSettingAttribute GetXmlSettingsAttribute(PropertyInfo property)
        {
            return Attribute.GetCustomAttribute(property, typeof(XmlSettingAttribute)) as XmlSettingAttribute;
        }

        /// <summary>
        /// Any failure, including a null string, yields false.
        /// </summary>
        protected object ParseBool(string s)
        {
            // in case this is an empty string, true/false text will not work
            try { return bool.Parse(s.Trim().ToLowerInvariant()); }
            catch { return false; }
        }

        /// <summary>
        /// Any failure, including null or an overflowing value, yields 0.
        /// </summary>
        protected object ParseInt(string s)
        {
            // in case this is an empty string, the number will not parse
            try { return int.Parse(s.Trim()); }
            catch { return 0; }
        }

        /// <summary>
        /// Any failure, including null or an overflowing value, yields 0L.
        /// </summary>
        protected object ParseLong(string s)
        {
            // in case this is an empty string, the number will not parse
            try { return long.Parse(s.Trim()); }
            catch { return 0L; }
        }

        /// <summary>
        /// Enum.Parse is case-sensitive. On failure the result is the enum's zero value, which is
        /// the first member only when that member equals 0.
        /// </summary>
        protected object ParseEnum(Type enumType, string s)
        {
            // in case this entry is type is invalid string, return the first enum value
            try { return Enum.Parse(enumType, s); }
            catch { return Activator.CreateInstance(enumType); }
        }

        /// <summary>
        /// All properties except the listed values are watched by this method.
        /// 
        /// If a property changes then <see cref="IsDirty"/> will be set to true.
        /// </summary>
        private void RegisterHandlersForMarkingDirty()
        {
            // Changes to IsDirty itself must not re-mark dirty, and DisplayOptions is lookup data
            // rather than a setting. IsValid is raised after every change, MarkClean's included.
            // Subclasses can add further names to this set.
            IsDirtyIgnore.Add("IsDirty");
            IsDirtyIgnore.Add("DisplayOptions");
            IsDirtyIgnore.Add("IsValid");
            PropertyChanged += (s, e) =>
            {
                if (!IsDirtyIgnore.Contains(e.PropertyName)) { MarkDirty(); }
            };
        }

        protected void MarkDirty() { IsDirty = true; }

        protected void MarkClean() { IsDirty = false; }

        private void RegisterHandlerForValidation()
        {
            // If any value changes, we need to tell the view that the "IsValid" property
            // has changed.
            PropertyChanged += (s, e) =>
            {
                // This check required, as this was causing a stack overflow.
                if (e.PropertyName != "IsValid")
                    RaisePropertyChanged("IsValid");
            };
        }

        #endregion

        #region IDataErrorInfo Members

        /// <summary>
        /// Calls <see cref="this[string columnName]"/> on all public readable properties
        /// of the profile.
        /// </summary>
        /// <returns>
        /// True if no property is returning an error.
        /// False if any property is returning an error
        /// </returns>
        public bool IsValid => InstancePropertyNames.All(PropertyIsValid);

        /// <summary>
        /// Object-level errors are never reported. Only per-property errors through the indexer
        /// count.
        /// </summary>
        public string Error => null;

        /// <summary>
        /// Subclasses override this to return an error message for invalid properties. A null
        /// return means the property is valid.
        /// </summary>
        public virtual string this[string columnName] => null;

        /// <summary>
        /// The property names are computed once per instance by reflection and then cached.
        /// </summary>
        private string[] InstancePropertyNames
        {
            get
            {
                if (_instancePropertyNames == null)
                {
                    _instancePropertyNames = GetType()
                        .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Select(prop => prop.Name)
                        .ToArray();
                }
                return _instancePropertyNames;
            }
        }

        /// <see cref="IsValid"/>
        public bool PropertyIsValid(string propName)
        {
            return this[propName] == null;
        }

        #endregion

        /// <summary>
        /// Encrypts text.  Returns string.empty if text is whitespace. </summary>
        /// <param name="text">Plaintext to be encrypted.</param>
        protected string Encrypt(string text)
        {
            // A blank value becomes empty rather than encrypted, so an empty setting stays
            // readable as empty.
            if (string.IsNullOrWhiteSpace(text))
                return string.Empty;
            return Convert.ToBase64String(AesEncryption.EncryptStringToBytes(text));
        }

        /// <summary>
        /// Decrypts text. Returns string.empty if text is whitespace. </summary>
        /// <param name="text">Ciphertext to be decrypted.</param>
        protected string Decrypt(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return string.Empty;
            // The text must be Base64 produced by Encrypt. Other text makes
            // Convert.FromBase64String throw.
            return AesEncryption.DecryptStringFromBytes(Convert.FromBase64String(text));
        }
    }

}
