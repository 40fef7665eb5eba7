/*
 * Mutable data holder for a user group: its name, admin and default flags, and its Privilege list.
 */
using System.Collections.Generic;
using VisuNetCC.Infrastructure.DataTypes;

namespace VisuNetCC.Db.Models
{
    public class UserGroupModel
    { 
        public int              Id                      { get; set; }
        public string           Name                    { get; set; }
        public bool             IsAdminUserGroup        { get; set; }
        public bool             IsDefaultUserGroup      { get; set; }
        /// <summary>
        /// No initializer, so this stays null until a caller assigns a list.
        /// </summary>
        public List<Privilege>  Privileges              { get; set; }
    }
}
