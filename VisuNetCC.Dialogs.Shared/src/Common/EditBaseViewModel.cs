/*
 * Base for editor view models that keep their settings in an XML element. The constructor takes
 * services from IoC, lets the subclass supply the element through LoadDoc, reads the device's
 * available displays from the database, then copies each public property marked with
 * XmlSettingAttribute in from a child element named after it. Save copies those properties back
 * into the element, encrypting the marked ones, and hands it to SaveDoc. Values and element text
 * are converted by paired per-type transform functions. Two PropertyChanged handlers, registered
 * only after loading, mark the model dirty and re-announce IsValid, which asks the string indexer
 * about every public property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

using DevExpress.Mvvm;

using Microsoft.EntityFrameworkCore;

using VisuNetCC.Db.Interfaces;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Interfaces;
using VisuNetServiceContracts;
using System.Windows.Media;

namespace VisuNetCC.Dialogs.Shared.Common
{
    /// <summary>
    /// Subclasses supply LoadDoc and SaveDoc, mark persisted properties with XmlSettingAttribute,
    /// and may override the indexer to report errors by property name.
    /// </summary>
    public abstract class EditBaseViewModel : ViewModelBase,
                                              IDataErrorInfo
    {

        #region Private/Protected Fields

        /// <summary>
        /// Resolved from IoC in the constructor, before Load uses them.
        /// </summary>
        readonly protected IDbProvider       dbProvider;
        readonly protected IMessenger        messenger;
        readonly protected IPasswordEncryptionService passwordEncryptionService;

        /// <summary>
        /// Names of properties the last load pass set from the document or from a default; cleared
        /// at the start of each pass.
        /// </summary>
        readonly protected ISet<string> _propertiesLoaded = new HashSet<string>();
        /// <summary>
        /// Names written by the last save pass; every marked property is written, so after a save
        /// it holds all of them.
        /// </summary>
        readonly protected ISet<string> _propertiesSaved = new HashSet<string>();

        /// <summary>
        /// Root element returned by LoadDoc; each persisted property lives in a direct child
        /// element with the property's name.
        /// </summary>
        protected XElement Doc;

        protected const string DEFAULT_DISPLAY_SCREEN_DEVICE_NAME = "";
        protected const string PASSWORD_PLACEHOLDER = "(XXXXX)";

        #endregion

        #region Public Properties

        #region Implemented Properties

        public virtual bool IsDirty { get; set; }

        /// <summary>
        ///  The list of display devices that are available
        /// </summary>
        public IList<Display> DisplayOptions
        {
            get;
            protected set;
        }

        public virtual string ItemName
        {
            get;
            set;
        }

        #endregion

        #region EF Model Stuff

        /// <summary>
        /// Read only when a view shows it, so loading, saving and validating never touch WPF.
        /// </summary>
        public object Icon => IconSource?.Invoke();

        /// <summary>
        /// Each read of Icon calls this again; while it is null, Icon is null.
        /// </summary>
        protected Func<object> IconSource;

        public int DeviceId
        {
            get;
            protected set;
        }

        public string ItemGuid
        {
            get;
            protected set;
        }

        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// Load, and so the abstract LoadDoc, runs here before the derived constructor body, so an
        /// override sees only fields set by initializers or by this base. The dirty handler is
        /// registered after Load and MarkClean, so property changes raised while loading never mark
        /// the model dirty.
        /// </summary>
        protected EditBaseViewModel(int deviceId, string itemGuid, string itemName)
        {
            this.dbProvider = IoC.Instance.Get<IDbProvider>();
            this.messenger = IoC.Instance.Get<IMessenger>();
            this.passwordEncryptionService = IoC.Instance.Get<IPasswordEncryptionService>();

            DeviceId = deviceId;
            ItemGuid = itemGuid;
            ItemName = itemName;

            Load();

            MarkClean();

            RegisterHandlersForMarkingDirty();

            RegisterHandlerForValidation();
        }

        /// <summary>
        ///  Load the class from whatever source
        /// </summary>
        void Load()
        {
            // Doc is set first because the auto-load pass reads every property from it.
            Doc = LoadDoc();

            LoadDisplayOptions();

            AutoLoadProperties();

            MarkClean();

            RaisePropertyChanged();
        }

        /// <summary>
        ///  Save the everything out to whatever source
        /// </summary>
        public void Save()
        {
            // Properties are written into Doc before SaveDoc persists it; IsDirty is left as it
            // is.
            AutoSaveProperties();

            SaveDoc();
        }

        void LoadDisplayOptions()
        {
            using (var db = dbProvider.GetDb())
            {
                // First throws when no device has this DeviceId; a device whose offline data or
                // display list is missing leaves DisplayOptions null. ToList runs inside the using
                // block, before the context is disposed.
                DisplayOptions = db.Devices
                                   .Include(x => x.OfflineData)
                                   .First(x => x.Id == DeviceId)
                                   ?.OfflineData
                                   ?.OfflineData
                                   ?.AvailableDisplays
                                   ?.ToList();
            }
        }

        #endregion

        #region Save/Load

        #region Saving

        protected void AutoSaveProperties()
        {
            _propertiesSaved.Clear();

            foreach (var prop in GetXmlSettingsProperties())
            {
                AutoSaveProperty(prop);
            }

            var elementsToRemove = ElementsInXml.Except(_propertiesSaved)
                                                .ToList();
        }

        protected virtual void AutoSaveProperty(PropertyInfo prop)
        {
            // A missing child element is created and appended, so the next load finds it.
            var propertyElement = Doc.Element(prop.Name);
            if (propertyElement == null)
            {
                propertyElement = new XElement(prop.Name);
                Doc.Add(propertyElement);
            }

            var run = GetSaveTransform(prop);
            var runType = GetXmlSettingsAttribute(prop)
                               .IsEncrypted;

            var value = prop.GetValue(this);
            // For example, a bool true becomes "true" and a null string becomes empty. Encryption
            // applies after this conversion, and an empty or whitespace result is stored as is,
            // which the load path mirrors by skipping decryption for such values.
            propertyElement.Value = run(value);

            // Only encrypt if there is actual data.
            if (runType && (!string.IsNullOrWhiteSpace(propertyElement.Value)))
            {
                propertyElement.Value = passwordEncryptionService.Encrypt(propertyElement.Value);
            }
            _propertiesSaved.Add(prop.Name);
        }

        /// <summary>
        /// Picks a converter by the declared property type; bool is lower-cased and an enum is
        /// written by member name, both forms the matching load parser accepts. Any other type,
        /// such as double, throws InvalidOperationException, and GetLoadTransform throws for the
        /// same types.
        /// </summary>
        Func<object, string> GetSaveTransform(PropertyInfo prop)
        {
            // Strings are already strings!
            if (prop.PropertyType == typeof(string))
            {
                return (o) => (string)(o ?? string.Empty);
            }
            if (prop.PropertyType == typeof(int))
            {
                return (o) => ((int)o).ToString();
            }
            if (prop.PropertyType == typeof(long))
            {
                return (o) => ((long)o).ToString();
            }
            if (prop.PropertyType == typeof(bool))
            {
                return (o) => (((bool)o).ToString()
                                        .ToLowerInvariant());
            }
            if (prop.PropertyType.IsEnum)
            {
                return (o) => o.ToString();
            }
            throw new InvalidOperationException();
        }

        #endregion

        #region Loading

        protected void AutoLoadProperties()
        {
            _propertiesLoaded.Clear();

            // Sorted by Priority: LoadFirst (-1), then unmarked (0), then LoadLast (1). OrderBy is
            // stable, so ties keep the order reflection returned.
            foreach (var prop in GetXmlSettingsProperties().OrderBy(XmlSettingPriority))
            {
                AutoLoadProperty(prop);
            }

            var dirtyElements = ElementsInXml.Except(_propertiesLoaded)
                                             .ToList();
        }

        IList<string> ElementsInXml => Doc.Elements()
                                          .Select(e => e.Name.ToString())
                                          .ToList();

        /// <summary>
        /// The cast holds because only properties carrying the attribute reach this sort.
        /// </summary>
        int XmlSettingPriority(PropertyInfo property) => ((XmlSettingAttribute)Attribute.GetCustomAttribute(property, typeof(XmlSettingAttribute))).Priority;
        /// <summary>
        /// A missing element with a Default gets that string through the load transform; for
        /// example, Default "5" on an int property sets 5. A missing optional element without a
        /// default leaves the property untouched and unrecorded. Otherwise the element text,
        /// decrypted when marked encrypted, is converted and set.
        /// </summary>
        protected virtual void AutoLoadProperty(PropertyInfo prop)
        {
            var attribute = GetXmlSettingsAttribute(prop);
            string propName = prop.Name;
            var propertyElement = Doc.Element(propName);

            var run = GetLoadTransform(prop);

            // This has a default *and* we are missing from the document, so give the element it's default value.
            if ((propertyElement == null) && attribute.HasDefault)
            {
                // This is nice... The XML value as a string is the **exact same** format as
                // the incoming value. Unintended benefit! I meant to build transform funcs like this, but
                // didn't know to!
                prop.SetValue(this, run(attribute.Default));
                _propertiesLoaded.Add(prop.Name);
                return;
            }

            if ((!attribute.IsRequired) && (propertyElement == null))
            {
                return;
            }

            // A missing required element yields null here, or empty when encrypted. The parsers
            // then fall back: ParseInt(null) throws inside its try and returns 0, and a string
            // property receives the null. Default strings never pass through decryption.
            var settingValue = (attribute.IsEncrypted) ? (string.IsNullOrWhiteSpace(propertyElement?.Value) ? string.Empty : passwordEncryptionService.Decrypt(propertyElement.Value))
                                                       : propertyElement?.Value;

            prop.SetValue(this, run(settingValue));
            _propertiesLoaded.Add(prop.Name);
        }

        Func<string, object> GetLoadTransform(PropertyInfo prop)
        {
            if (prop.PropertyType == typeof(string))
            {
                return (s) => s;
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
                return (o) => ParseEnum(prop.PropertyType, o);
            }
            throw new InvalidOperationException();
        }

        #endregion

        protected abstract XElement LoadDoc();

        protected abstract void SaveDoc();

        #endregion

        #region Xml Attribute Helpers

        /// <summary>
        /// Public instance properties of the runtime subclass that carry XmlSettingAttribute, found
        /// again by reflection on every pass.
        /// </summary>
        IList<PropertyInfo> GetXmlSettingsProperties() => GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                                                                   .Where(prop => Attribute.IsDefined(prop, typeof(XmlSettingAttribute)))
                                                                   .ToList();

        /// <summary>
        /// Returns null for a property without the attribute; the callers pass only properties that
        /// have one.
        /// </summary>
        protected XmlSettingAttribute GetXmlSettingsAttribute(PropertyInfo property) => Attribute.GetCustomAttribute(property, typeof(XmlSettingAttribute)) as XmlSettingAttribute;

        #endregion

        #region Parsers


        /// <summary>
        /// Any text that does not parse, null included, becomes false: " True " gives true, "yes"
        /// gives false.
        /// </summary>
        object ParseBool(string s)
        {
            try
            {

                return bool.Parse(s.Trim().ToLowerInvariant());
            }
            catch
            {
                return default(bool);
            }
        }

        /// <summary>
        /// Surrounding whitespace is ignored. Text that is not a number, null, or an out-of-range
        /// value such as "3000000000" gives 0.
        /// </summary>
        object ParseInt(string s)
        {
            try
            {
                return int.Parse(s.Trim());
            }
            catch
            {
                return default(int);
            }
        }

        /// <summary>
        /// Same fallback as ParseInt, to 0L.
        /// </summary>
        object ParseLong(string s)
        {
            try
            {
                return long.Parse(s.Trim());
            }
            catch
            {
                return default(long);
            }
        }

        /// <summary>
        /// Enum.Parse is case-sensitive here and also accepts numeric text such as "2". Anything
        /// else falls back to Activator.CreateInstance, which yields the enum's zero value.
        /// </summary>
        object ParseEnum(Type enumType, string s)
        {
            try
            {
                return Enum.Parse(enumType, s);
            }
            catch
            {
                return Activator.CreateInstance(enumType);
            }
        }

        #endregion

        #region Validation

        #region IDataErrorInfo

        /// <summary>
        ///  Throws a not implemented exception if called. Always
        ///  check the specific error property for validation error
        ///  rather than this property.
        /// </summary>
        public string Error
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        ///  Validates the various fields. Override to perform other data validations.
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public virtual string this[string columnName]
        {
            get
            {
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Null from the indexer means no error; any non-null string counts as a failure.
        /// </summary>
        public bool PropertyIsValid(string propName) => (this[propName] == null);

        /// <summary>
        /// Asks the indexer about every public instance property name, including IsValid itself and
        /// Item for the indexer, so an override returning text for names it does not check makes
        /// IsValid false.
        /// </summary>
        public bool IsValid => Array.TrueForAll(InstancePropertyNames, PropertyIsValid);

        void RegisterHandlerForValidation()
        {
            // Raising IsValid fires PropertyChanged again, so without the name check this handler
            // would call itself without end.
            this.PropertyChanged += (s, e) =>
            {
                // Avoid loops. :-D
                if (e.PropertyName != "IsValid")
                {
                    RaisePropertyChanged("IsValid");
                }
            };
        }

        string[] _instancePropertyNames;
        /// <summary>
        /// Built on first use from the runtime type and kept for the instance's lifetime.
        /// </summary>
        string[] InstancePropertyNames => _instancePropertyNames ?? (_instancePropertyNames = GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                                                                                                        .Select(prop => prop.Name)
                                                                                                        .ToArray());
        #endregion

        #region Dirty Setting

        /// <summary>
        /// Property names whose change notifications do not mark the model dirty; subclasses may
        /// add more. IsValid is listed because the validation handler raises it after every other
        /// change.
        /// </summary>
        protected ISet<string> IsDirtyIgnore = new HashSet<string>();

        void RegisterHandlersForMarkingDirty()
        {
            IsDirtyIgnore.Add(nameof(IsDirty));
            IsDirtyIgnore.Add(nameof(DisplayOptions));
            IsDirtyIgnore.Add(nameof(IsValid));

            // Property changed event handles all virtual changes.
            this.PropertyChanged += (s, e) =>
            {
                if (!IsDirtyIgnore.Contains(e.PropertyName))
                {
                    MarkDirty();
                }
            };
        }

        /// <summary>
        /// IsDirty is a plain auto-property here, so MarkDirty and MarkClean raise no change
        /// notification of their own.
        /// </summary>
        protected void MarkDirty()
        {
            IsDirty = true;
        }

        protected void MarkClean()
        {
            IsDirty = false;
        }

        #endregion
    }
}
