using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DevExpress.Mvvm;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.DataTypes;

namespace VisuNetCC.Models
{
    /// <summary>
    /// Group records kept so older XML files can still be read; privileges are stored as a
    /// comma-separated list of integers.
    /// </summary>
    [Obsolete("Replaced by the DB and EF concept.")]
    public class XmlUserGroup : BindableBase, IXmlSerializable
    {
        #region Private fields

        private string _name;
        private readonly BindingListEx<Privilege> _privileges = new BindingListEx<Privilege>();

        #endregion

        public XmlUserGroup(int id)
        {
            Id = id;
        }

        public XmlUserGroup(XmlUserGroup source)
        {
            Id = source.Id;
            _name = source.Name;
            // Takes a new list so that editing the copy's privileges leaves the source group
            // unchanged.
            _privileges = new BindingListEx<Privilege>(source._privileges);
        }

        private XmlUserGroup() { }

        /// <summary>
        /// Gets the name of the group
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value, nameof(Name)); }
        }

        /// <summary>
        /// Gets the ID of the group
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// A List of the group privileges
        /// </summary>
        public BindingListEx<Privilege> Privileges
        {
            get { return _privileges; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is the Admin user group
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is admin user group; otherwise, <c>false</c>.
        /// </value>
        public bool IsAdminUserGroup
        {
            // Id 0 is reserved for the admin group and Id 1 for the default group.
            get { return Id == 0; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is the Default user group
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is default user group; otherwise, <c>false</c>.
        /// </value>
        public bool IsDefaultUserGroup
        {
            get { return Id == 1; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is Default or Admin user group
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is Admin or Default user group; otherwise, <c>false</c>.
        /// </value>
        public bool IsDefaultGroup
        {
            get { return Id == 0 || Id == 1; }
        }
        
        /// <summary>
        /// Determines whether the specified group has the privilege
        /// </summary>
        /// <param name="privilege">The privilege.</param>
        /// <returns></returns>
        public bool HasPrivilege(Privilege privilege)
        {
            return Privileges.Contains(privilege);
        }


        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            if (reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == GetType().Name)
            {
                Id = int.Parse(reader["Id"], NumberStyles.Integer, CultureInfo.InvariantCulture);
                Name = reader["Name"];
                // For example, "3,7" yields the privileges with values 3 and 7; a missing or empty
                // attribute leaves the list empty.
                string privileges = reader["Privileges"];

                if (!string.IsNullOrEmpty(privileges))
                {
                    foreach (string privilege in privileges.Split(','))
                    {
                        // Values are added to the existing list, so calling ReadXml on a group
                        // that already has privileges keeps the old entries.
                        Privileges.Add((Privilege) int.Parse(privilege));
                    }
                }
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("Id", Id.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("Name", Name);
            List<string> privilegeIds = new List<string>();

            foreach (var privilege in Privileges)
            {
                privilegeIds.Add(((int)privilege).ToString(CultureInfo.InvariantCulture));
            }

            // An empty privilege list is written as an empty attribute, which ReadXml treats as
            // "no privileges".
            writer.WriteAttributeString("Privileges", string.Join(",", privilegeIds));
        }

        #endregion
    }
}
