/*
 * Holds one user of the older XML-based user store: id, name, single sign-on name, group, user
 * type and password hash, with change notifications raised through the bindable base. The password
 * is held only as a hash. SetPassword, ClearPassword and IsValidPassword all go through
 * PasswordHashingService. ReadXml and WriteXml map each field to one attribute of the same name,
 * on an element named after the runtime type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DevExpress.Mvvm;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC4.Shared.Services;

namespace VisuNetCC.Models
{
    [Obsolete("Replaced by the DB and EF concept.")]
    public class XmlUser : BindableBase, IXmlSerializable
    {
        #region Private fields

        /// <summary>
        /// Hash produced by PasswordHashingService. It has no property and is set only by the
        /// password methods, the copy constructor and ReadXml.
        /// </summary>
        private string hashedPassword;

        private int userGroupId;

        private string singleSignOnName;

        private bool hasPassword;

        private UserType userType;

        private string userName;

        #endregion

        public XmlUser(int id)
        {
            Id = id;
        }

        /// <summary>
        /// Copies the backing fields directly, so no property change notifications are raised for
        /// the new instance.
        /// </summary>
        public XmlUser(XmlUser source)
        {
            Id = source.Id;
            userName = source.userName;
            singleSignOnName = source.singleSignOnName;
            hashedPassword = source.hashedPassword;
            hasPassword = source.hasPassword;
            userGroupId = source.userGroupId;
            userType = source.userType;
        }

        /// <summary>
        /// Leaves Id at 0, so until ReadXml assigns one, the instance reports IsAdminUser.
        /// </summary>
        private XmlUser() { }

        /// <summary>
        /// Gets the ID of the user
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is the Admin user
        /// </summary>
        public bool IsAdminUser
        {
            // Id 0 marks the admin user, the same rule XmlUserGroup uses for the admin group.
            get { return Id == 0; }
        }
        
        public string UserName
        {
            get { return userName; }
            set { SetProperty(ref userName, value, nameof(UserName)); }
        }
        
        public int UserGroupId
        {
            get { return userGroupId; }
            set { SetProperty(ref userGroupId, value, nameof(UserGroupId)); }
        }
        
        public string SingleSignOnName
        {
            get { return singleSignOnName; }
            set { SetProperty(ref singleSignOnName, value, nameof(SingleSignOnName)); }
        }

        public bool IsUsingSingleSignOn
        {
            // Whitespace-only names count as no single sign-on: "  " gives false, "a" gives true.
            get { return !string.IsNullOrWhiteSpace(SingleSignOnName); }
        }
        
        public bool HasPassword
        {
            get { return hasPassword; }
            set { SetProperty(ref hasPassword, value, nameof(HasPassword)); }
        }
        
        public UserType UserType
        {
            get { return userType; }
            set { SetProperty(ref userType, value, nameof(UserType)); }
        }

        /// <summary>
        /// Hashes the password and stores it
        /// </summary>
        public void SetPassword(string password)
        {
            hashedPassword = PasswordHashingService.HashPassword(password);

            // Set after the hash, so listeners to HasPassword see the new hash already stored.
            HasPassword = true;
        }

        /// <summary>
        /// Clears the password
        /// </summary>
        public void ClearPassword()
        {
            hashedPassword = PasswordHashingService.HashPassword(string.Empty);
            HasPassword = false;
        }

        /// <summary>
        /// Determines whether the specified password is valid
        /// </summary> 
        public bool IsValidPassword(string password)
        {
            // Re-hashes the candidate and compares strings. This only matches if HashPassword
            // returns the same output for the same input.
            return PasswordHashingService.HashPassword(password) == hashedPassword;
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // Reads nothing unless the reader is on an element whose local name equals the runtime
            // type name ("XmlUser" for this class); otherwise the instance is left unchanged.
            if (reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == GetType().Name)
            {
                // Id, HasPassword and UserGroupId are required, because a missing attribute makes
                // the parse throw. UserType falls back to 0 when absent.
                Id = int.Parse(reader["Id"], NumberStyles.Integer, CultureInfo.InvariantCulture);
                userType = (UserType)int.Parse(reader["UserType"] ?? "0");
                UserName = reader["UserName"];
                SingleSignOnName = reader["SingleSignOnName"];
                // Like userType, the hash is assigned to its field and raises no change
                // notification.
                hashedPassword = reader["HashedPassword"];
                HasPassword = bool.Parse(reader["HasPassword"]);
                UserGroupId = int.Parse(reader["UserGroupId"], NumberStyles.Integer, CultureInfo.InvariantCulture);
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("Id", Id.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("UserType", ((int)UserType).ToString());
            writer.WriteAttributeString("UserName", UserName);
            writer.WriteAttributeString("SingleSignOnName", SingleSignOnName);
            writer.WriteAttributeString("HashedPassword", hashedPassword);
            // bool.ToString gives "True" or "False", which bool.Parse in ReadXml accepts.
            writer.WriteAttributeString("HasPassword", HasPassword.ToString());
            writer.WriteAttributeString("UserGroupId", UserGroupId.ToString(CultureInfo.InvariantCulture));
        }

        #endregion

        public override string ToString()
        {
            return UserName;
        }

    }
}
