/*
 * Represents a user group: its members as a list of user ids, plus fifteen flags that each disable
 * one feature. On write, only the id, the name, the member list and one combined flag are stored.
 * The combined flag is true only when all fifteen flags are set, and assigning it sets every flag.
 * ReadXml prefers that combined attribute, falls back to the individual per-feature attributes
 * when it is absent, and then applies any per-feature attributes that are present on top of the
 * result.
 */
using System;
using DevExpress.Mvvm;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.Generic;
using VisuNetCC4.Shared.Services;

namespace VisuNetCC.Models
{
    [Serializable]
	[Obsolete("Replaced by the DB and EF concept.")]
	public class XmlUserGroup : BindableBase, IXmlSerializable
    {
        public XmlUserGroup()
        {
        }


        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Holds user ids rather than user objects; the list itself cannot be replaced, only filled
        /// or cleared.
        /// </summary>
        public List<int> Users 
        {
            get;
        }
        = new List<int>();

        public bool OtherLogInDisabled { get; set; }
        public bool AutoLogoutDisabled { get; set; }
        public bool TaskSwitchingDisabled { get; set; }
        public bool TaskManagerDisabled { get; set; }
        public bool QuickMenuDisabled { get; set; }
        public bool TerminalMenuDisabled { get; set; }
        public bool LogOffDisabled { get; set; }
        public bool DisconnectSessionDisabled { get; set; }
        public bool RestartDisabled { get; set; }
        public bool ShutdownDisabled { get; set; }
        public bool RemoteSettingsDisabled { get; set; }
        public bool PingSessionDisabled { get; set; }
        public bool RemoteConfigAccessDisabled { get; set; }
        public bool ScreenShotDisabled { get; set; }
        public bool MiracastSettingsDisabled { get; set; }

        /// <summary>
        /// Gives an all-or-nothing view of the flags: the getter is true only when all fifteen are
        /// true, and the setter assigns the same value to each of them.
        /// </summary>
        public bool UserGroupFeatureDisableState
        {
            get
            {
                if (AutoLogoutDisabled &&
                    OtherLogInDisabled &&
                    TaskSwitchingDisabled &&
                    TaskManagerDisabled &&
                    QuickMenuDisabled &&
                    TerminalMenuDisabled &&
                    LogOffDisabled &&
                    DisconnectSessionDisabled &&
                    RestartDisabled &&
                    ShutdownDisabled &&
                    RemoteSettingsDisabled &&
                    PingSessionDisabled &&
                    RemoteConfigAccessDisabled &&
                    ScreenShotDisabled &&
                    MiracastSettingsDisabled)
                {
                    return true;
                }

                return false;
            }

            set
            {
                OtherLogInDisabled =
                AutoLogoutDisabled =
                RemoteSettingsDisabled =
                PingSessionDisabled =
                RemoteConfigAccessDisabled =
                ScreenShotDisabled =
                TaskSwitchingDisabled =
                TaskManagerDisabled =
                DisconnectSessionDisabled =
                QuickMenuDisabled =
                TerminalMenuDisabled =
                    LogOffDisabled =
                    RestartDisabled =
                    ShutdownDisabled =
                    MiracastSettingsDisabled = value;
            }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            if (reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == GetType().Name)
            {
                Id = int.Parse(reader["Id"]);
                Name = reader["Name"];

                // The Users attribute is optional; without it the member list stays empty.
                string usersList = reader["Users"];
                if (usersList != null)
                    LoadUserIds(usersList);

                // When the combined attribute is present, it takes precedence over the per-feature
                // block below.
                string userGroupFeatureUisableState = reader["UserGroupFeatureDisableState"];
                if (userGroupFeatureUisableState != null)
                {
                    UserGroupFeatureDisableState = bool.Parse(userGroupFeatureUisableState);
                }
                else
                {
                    // Without the combined attribute, a true ScreenShotDisabled disables
                    // everything. Otherwise eight flags are read, and each of them must be
                    // present, because bool.Parse throws on null.
                    bool ssDisabled = false;
                    string legacyScreenShotDisabled = reader["ScreenShotDisabled"];
                    if (legacyScreenShotDisabled != null)
                    {
                        ssDisabled = bool.Parse(legacyScreenShotDisabled);
                    }

                    if (ssDisabled)
                    {
                        UserGroupFeatureDisableState = true;
                    }
                    else
                    {
                        OtherLogInDisabled = bool.Parse(reader["OtherLogInDisabled"]);
                        TaskSwitchingDisabled = bool.Parse(reader["TaskSwitchingDisabled"]);
                        TaskManagerDisabled = bool.Parse(reader["TaskManagerDisabled"]);
                        QuickMenuDisabled = bool.Parse(reader["QuickMenuDisabled"]);
                        TerminalMenuDisabled = bool.Parse(reader["TerminalMenuDisabled"]);
                        LogOffDisabled = bool.Parse(reader["LogOffDisabled"]);
                        RestartDisabled = bool.Parse(reader["RestartDisabled"]);
                        ShutdownDisabled = bool.Parse(reader["ShutdownDisabled"]);
                    }
                }

                // These run after the block above, so any per-feature attribute that is present
                // overrides what the combined value set. For example, a combined True together
                // with ScreenShotDisabled False ends with screenshots enabled.
                string autoLogout = reader["AutoLogoutDisabled"];
                if (autoLogout != null)
                {
                    AutoLogoutDisabled = bool.Parse(autoLogout);
                }

                string remoteSettings = reader["RemoteSettingsDisabled"];
                if (remoteSettings != null)
                {
                    RemoteSettingsDisabled = bool.Parse(remoteSettings);
                }

                string pingSessionDisabled = reader["PingSessionDisabled"];
                if (pingSessionDisabled != null)
                {
                    PingSessionDisabled = bool.Parse(pingSessionDisabled);
                }
                string remoteConfigAccessDisabled = reader["RemoteConfigAccessDisabled"];
                if (remoteConfigAccessDisabled != null)
                {
                    RemoteConfigAccessDisabled = bool.Parse(remoteConfigAccessDisabled);
                }
                string screenShotDisabled = reader["ScreenShotDisabled"];
                if (screenShotDisabled != null)
                {
                    ScreenShotDisabled = bool.Parse(screenShotDisabled);
                }
                string disconnectSessionDisabled = reader["DisconnectSessionDisabled"];
                if (disconnectSessionDisabled != null)
                {
                    DisconnectSessionDisabled = bool.Parse(disconnectSessionDisabled);
                }
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("Id", Id.ToString());
            writer.WriteAttributeString("Name", Name);
            writer.WriteAttributeString("Users", EncodeUserIds(Users));
            // The individual flags are not written, so on reload they all take this single value.
            // For example, a group with only RestartDisabled set is stored as False.
            writer.WriteAttributeString("UserGroupFeatureDisableState", UserGroupFeatureDisableState.ToString());
        }

        private void LoadUserIds(string userIds)
        {
            // Existing ids are cleared first. Pieces that are not integers are skipped, so "1,,3"
            // gives [1, 3].
            Users.Clear();
            string[] userIdString = userIds.Split(',');

            foreach (string id in userIdString)
            {
                if (int.TryParse(id, out int userId))
                {
                    Users.Add(userId);
                }
            }
        }

        private string EncodeUserIds(ICollection<int> userIds)
        {
            // Joins the ids with commas, so [4, 7] becomes "4,7", and an empty list gives an empty
            // string that LoadUserIds reads back as no members.
            return string.Join(",", Users);
        }
    }
}
