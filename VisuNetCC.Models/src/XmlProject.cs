/*
 * Acts as the root container of an XML project. It owns the lists of groups, dynamic groups,
 * devices, users and user groups, together with an id counter and a GUID, and it performs simple
 * user authentication over its user list. ReadXml reads the header attributes, loads the whole
 * element into an XElement and fills each list from its named child section; WriteXml writes the
 * header and then each section in the same order. One XmlSerializer per item type is created with
 * the instance and reused for every item. ProjectVersion is reset to the running assembly's file
 * version on construction and on every write.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.Models
{
    [Obsolete("Replaced by the DB and EF concept.")]
    public class XmlProject : IXmlSerializable
    {
        /// <summary>
        /// Holds the last id handed out by GetId. It is persisted as the GlobalId attribute.
        /// </summary>
        private int _id;

        public int Id
        {
            get => _id;
            set => _id = value;
        }

        public Guid Guid
        {
            get;
            set;
        }

        public Version ProjectVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Increments the counter atomically and returns the new value. For example, with _id at 7,
        /// two calls return 8 and 9, even when they come from different threads.
        /// </summary>
        public int GetId()
        {
            return Interlocked.Increment(ref _id);
        }

        /// <summary>
        /// Succeeds only when the project has at most one user and that user is an admin with
        /// neither a password nor single sign-on. Single throws when there are no users or when the
        /// only user is not an admin.
        /// </summary>
        public XmlUser AuthenticateWithoutCredentials()
        {
            if (Users.Count > 1)
            {
                return null;
            }

            XmlUser adminUser = Users.Single(u => u.IsAdminUser);
            if (!adminUser.IsUsingSingleSignOn && !adminUser.HasPassword)
            {
                return adminUser;
            }

            return null;
        }

        public XmlUser AuthenticateWithUsernameAndPassword(string username, string password)
        {
            // The user name match is case-sensitive, and SingleOrDefault throws if two users share
            // the same name.
            XmlUser user = Users.SingleOrDefault(u => u.UserName == username);
            if (user is null)
            {
                return null;
            }

            // A user with neither a password nor single sign-on is accepted with any password,
            // including null.
            if (!user.HasPassword && !user.IsUsingSingleSignOn)
            {
                return user;
            }

            // A single sign-on user without a password falls through these checks and is rejected.
            if (user.HasPassword
                && user.IsValidPassword(password))
            {
                return user;
            }

            return null;
        }

        public XmlUser AuthenticateWithSingleSignOn(string singleSignOnUserName)
        {
            // Matches the single sign-on name case-insensitively, skips users without one and
            // returns the first match. The argument must not be null, because ToLowerInvariant is
            // called on it.
            return Users
                .Where(u => !string.IsNullOrWhiteSpace(u.SingleSignOnName))
                .FirstOrDefault(u => u.SingleSignOnName.ToLowerInvariant()
                    == singleSignOnUserName.ToLowerInvariant());
        }
        public BindingListEx<XmlGroup> Groups { get; } = new BindingListEx<XmlGroup>();

        public BindingListEx<XmlDynamicGroup> DynamicGroups { get; } = new BindingListEx<XmlDynamicGroup>();

        public BindingListEx<XmlRMDevice> Devices { get; } = new BindingListEx<XmlRMDevice>();

        public BindingListEx<XmlUser> Users { get; } = new BindingListEx<XmlUser>();

        public BindingListEx<XmlUserGroup> UserGroups { get; } = new BindingListEx<XmlUserGroup>();

        /// <summary>
        /// Each serializer is created once per project and reused for every item of its type when
        /// reading and writing.
        /// </summary>
        private readonly XmlSerializer groupSerializer = new XmlSerializer(typeof(XmlGroup));
        private readonly XmlSerializer dynamicGroupSerializer = new XmlSerializer(typeof(XmlDynamicGroup));
        private readonly XmlSerializer deviceSerializer = new XmlSerializer(typeof(XmlRMDevice));
        private readonly XmlSerializer userSerializer = new XmlSerializer(typeof(XmlUser));
        private readonly XmlSerializer userGroupSerializer = new XmlSerializer(typeof(XmlUserGroup));

        /// <summary>
        /// A new project gets a fresh GUID; ReadXml replaces it with the stored one when the file
        /// has one.
        /// </summary>
        public XmlProject()
        {
            Guid = Guid.NewGuid();
            ProjectVersion = GetFileVersionOfAssembly();
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            if (reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == GetType().Name)
            {
                // GlobalId is required. Restoring it lets GetId continue counting from the saved
                // value, so new ids come after the saved ones.
                _id = int.Parse(reader["GlobalId"], CultureInfo.InvariantCulture);

                // A file without a GUID attribute gets a newly generated GUID.
                if (reader.GetAttribute("GUID") == null)
                {
                    Guid = Guid.NewGuid();
                }
                else
                {
                    Guid = Guid.Parse(reader["GUID"]);
                }

                // Version is required; Version.Parse throws when it is missing or malformed.
                ProjectVersion = Version.Parse(reader["Version"]);

                // Reads the whole project element, with all its children, into memory and leaves
                // the reader positioned after it. The attributes were read before this call, while
                // the reader was still on the start element.
                XElement xElem = (XElement)XNode.ReadFrom(reader);
                // The sections load in the same order in which WriteXml writes them.
                LoadGroups(xElem);
                LoadDynamicGroups(xElem);
                LoadDevices(xElem);
                LoadUsers(xElem);
                LoadUserGroups(xElem);
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            // Stamps the file with the version of the assembly doing the save, not the version it
            // was loaded with.
            ProjectVersion = GetFileVersionOfAssembly();
            writer.WriteAttributeString("Version", ProjectVersion.ToString());
            writer.WriteAttributeString("GlobalId", _id.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("GUID", Guid.ToString());

            WriteGroups(writer);
            WriteDynamicGroups(writer);
            WriteDevices(writer);
            WriteUsers(writer);
            WriteUserGroups(writer);
        }

        private void LoadGroups(XElement xElem)
        {
            // The Groups section is mandatory: without it, Element returns null and the Elements
            // call throws. The other sections tolerate being absent.
            foreach (XElement child in xElem.Element("Groups").Elements())
            {
                XmlGroup loaded = (XmlGroup)groupSerializer.Deserialize(child.CreateReader());
                Groups.Add(loaded);
            }
        }

        private void LoadDynamicGroups(XElement xElem)
        {
            foreach (XElement child in xElem.Element("DynamicGroups")?.Elements() ?? Enumerable.Empty<XElement>())
            {
                XmlDynamicGroup loaded = (XmlDynamicGroup)dynamicGroupSerializer.Deserialize(child.CreateReader());
                DynamicGroups.Add(loaded);
            }
        }

        private void LoadDevices(XElement xElem)
        {
            // Elements("Devices") yields nothing when the section is absent. Only children named
            // XmlRMDevice are deserialized, and any others are skipped.
            foreach (XElement child in xElem.Elements("Devices").Elements())
            {
                if (child.Name == "XmlRMDevice")
                {
                    XmlRMDevice loaded = (XmlRMDevice)deviceSerializer.Deserialize(child.CreateReader());
                    Devices.Add(loaded);
                    // Cleared after the device is added because deserialization goes through the
                    // property setters, which mark the device dirty.
                    loaded.IsDirty = false;
                }
            }
        }

        private void LoadUsers(XElement xElem)
        {
            foreach (XElement child in xElem.Element("Users")?.Elements() ?? Enumerable.Empty<XElement>())
            {
                XmlUser loaded = (XmlUser)userSerializer.Deserialize(child.CreateReader());
                Users.Add(loaded);
            }
        }

        private void LoadUserGroups(XElement xElem)
        {
            foreach (XElement child in xElem.Element("UserGroups")?.Elements() ?? Enumerable.Empty<XElement>())
            {
                XmlUserGroup loaded = (XmlUserGroup)userGroupSerializer.Deserialize(child.CreateReader());
                UserGroups.Add(loaded);
            }
        }

        private void WriteGroups(XmlWriter writer)
        {
            writer.WriteStartElement("Groups");
            foreach (XmlGroup group in Groups)
            {
                groupSerializer.Serialize(writer, group);
            }
            writer.WriteEndElement();
        }

        private void WriteDynamicGroups(XmlWriter writer)
        {
            writer.WriteStartElement("DynamicGroups");
            foreach (XmlDynamicGroup group in DynamicGroups)
            {
                dynamicGroupSerializer.Serialize(writer, group);
            }
            writer.WriteEndElement();
        }

        private void WriteDevices(XmlWriter writer)
        {
            writer.WriteStartElement("Devices");
            foreach (XmlRMDevice device in Devices)
            {
                deviceSerializer.Serialize(writer, device);
            }
            writer.WriteEndElement();
        }

        private void WriteUsers(XmlWriter writer)
        {
            writer.WriteStartElement("Users");
            foreach (XmlUser user in Users)
            {
                userSerializer.Serialize(writer, user);
            }
            writer.WriteEndElement();
        }

        private void WriteUserGroups(XmlWriter writer)
        {
            writer.WriteStartElement("UserGroups");
            foreach (XmlUserGroup userGroup in UserGroups)
            {
                userGroupSerializer.Serialize(writer, userGroup);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Prefers the file version of the executing assembly and falls back to its assembly
        /// version when the file version cannot be parsed. Any exception is logged, and 4.0.0 is
        /// returned.
        /// </summary>
        private Version GetFileVersionOfAssembly()
        {
            try
            {
                Assembly executingAssembly = Assembly.GetExecutingAssembly();

                if (Version.TryParse(FileVersionInfo.GetVersionInfo(executingAssembly.Location).FileVersion, out Version fileVersion))
                {
                    return fileVersion;
                }
                else
                {
                    return executingAssembly.GetName().Version;
                }
            }
            catch (Exception ex)
            {
                Log.Error(this, "Could not parse File Version from Assembly.", ex);
            }

            return new Version(4, 0, 0);
        }
    }
}
