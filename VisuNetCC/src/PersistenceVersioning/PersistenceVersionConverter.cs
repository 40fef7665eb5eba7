/*
 * Migrates a loaded project XML document in place, according to the Version attribute of its
 * XmlProject element. UpdatePersistence first renames a legacy DataService element and then reads
 * the version. A Revision of 0 raises a warning through the injected message box service and stops
 * all migration. Otherwise each version threshold above the stored version applies in turn: before
 * 4.1 device data is cleared, and before 4.3 groups, users, device names and service versions are
 * added or fixed. Before 4.4 device state moves into OfflineData, and Profiles are dropped. The
 * private helpers depend on nodes that earlier helpers create.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Mvvm;
using VisuNetCC.Infrastructure;

namespace VisuNetCC.PersistenceVersioning {
    public class PersistenceVersionConverter : IPersistenceVersionConverter {
        private readonly IMessageBoxService messageBoxService;

        public PersistenceVersionConverter(IMessageBoxService messageBoxService) {
            this.messageBoxService = messageBoxService;
        }

        public void UpdatePersistence(XDocument doc) {
            // update "DataService" XML because of changes from DataService->XmlProject
            var dataServices = doc.Descendants("DataService");
            // Only the first DataService element is renamed; any others keep their name.
            if (dataServices.Any()) {
                dataServices.First().Name = "XmlProject";
            }

            // check if a project was saved by a debug build
            var dataService = doc.Descendants("XmlProject").FirstOrDefault();
            // Requires an XmlProject element with a Version attribute in a format Version.Parse
            // accepts; otherwise this line throws.
            var projectVersion = Version.Parse(dataService.Attribute("Version").Value);
            if (projectVersion.Revision == 0) {
                messageBoxService.ShowMessage(
                    "The loaded project has version 0.\nThis means that it was saved by a debug version.\nUsing such a project may cause undefined errors.",
                    "Error", MessageButton.OK, MessageIcon.Warning);
                // Returning here skips every migration step, so the document stays as loaded apart
                // from the rename above.
                return;
            }

            //  devices will be reset because of structural changes
            if (projectVersion < new Version("4.1")) {
                // Element returns null when a child is missing, so each device must have both
                // ShellInformationData and LastSynchronizationTime. ShellInformationData is
                // emptied but kept, and LastSynchronizationTime is deleted.
                doc.Descendants("XmlRMDevice")?.ToList().ForEach(device => {
                    device.Element("ShellInformationData").RemoveAll();
                    device.Element("LastSynchronizationTime").Remove();
                });
                messageBoxService.ShowMessage(
                    "The project you are trying to load is not compatible with your current VisuNet Control Center version.  All device configurations will be reset and have to be downloaded from your devices again.  Your Project Structure and User Management settings in VisuNet Control Center will not be affected.",
                    "Compatibility Warning", MessageButton.OK, MessageIcon.Warning);

                Log.Warn(this, "The project you are trying to load is not compatible with your current VisuNet Control Center version.  All device configurations will be reset and have to be downloaded from your devices again.  Your Project Structure and User Management settings in VisuNet Control Center will not be affected. Project Version: " + projectVersion.ToString());
            }

            if (projectVersion < new Version("4.3")) {
                // Order matters: both group helpers read the UserGroups node added first, and
                // AddAdminUserIfDoesntExist reads the Users node added just before it.
                AddUserGroupsNodeIfDoesntExist(doc);
                AddAdministratorUserGroupIfDoesntExist(doc);
                AddUsersUserGroupIfDoesntExist(doc);
                AddUsersNodeIfDoesntExist(doc);
                AddAdminUserIfDoesntExist(doc);
                AddNameToXmlRmDevices(doc);
                // Runs before the 4.4 block, so the service versions it writes decide whether
                // OfflineData gets created there.
                FixServiceVersion(doc, projectVersion);
            }

            if (projectVersion < new Version("4.4")) {
                doc.Descendants("XmlRMDevice")?.ToList().ForEach(device => {
                    // Devices that already have OfflineData are left untouched, including their
                    // version elements.
                    if (device.Element("OfflineData") != null) return;
                    // The removed elements are kept in local variables so that they can be
                    // re-attached under OfflineData below.
                    device.Element("LastShellVersion")?.Remove();
                    var lastServiceVersion = device.Element("LastServiceVersion");
                    lastServiceVersion?.Remove();
                    var updatedServiceVersion = device.Element("UpdatedServiceVersion");
                    updatedServiceVersion?.Remove();
                    var lastSynchronizationTime = device.Element("LastSynchronizationTime");
                    lastSynchronizationTime?.Remove();
                    var shellInformationData = device.Element("ShellInformationData");
                    shellInformationData?.Remove();
                    // The flag is false only when both versions parse and updated is not below
                    // last. For example, updated 1.3 and last 1.2 give false, so OfflineData is
                    // built. An empty or missing value fails TryParse, which gives true, and the
                    // detached data is dropped.
                    var hasFirmwareUpdateV2 = !(Version.TryParse(updatedServiceVersion?.Value, out var updatedVersionNumber) && Version.TryParse(lastServiceVersion?.Value, out var lastVersionNumber)) || updatedVersionNumber < lastVersionNumber;
                    // XElement ignores null content, so elements that were missing are simply
                    // absent from OfflineData.
                    if (!hasFirmwareUpdateV2) device.Add(new XElement("OfflineData", lastServiceVersion, updatedServiceVersion, lastSynchronizationTime, shellInformationData));
                });
                // Removes Profiles from every device, including those skipped above because they
                // already had OfflineData.
                doc.Descendants("XmlRMDevice")?.Elements("Profiles")?.Remove();
            }
        }

        /// <summary>
        /// The check searches all descendants, so a nested UserGroups anywhere under the first
        /// XmlProject also counts as present.
        /// </summary>
        private void AddUserGroupsNodeIfDoesntExist(XDocument doc) {
            var xmlProject = doc.Descendants("XmlProject").First();
            if (!xmlProject.Descendants("UserGroups").Any()) {
                xmlProject.Add(new XElement("UserGroups"));
            }
        }

        private void AddAdministratorUserGroupIfDoesntExist(XDocument doc) {
            // Uses the first UserGroups in the whole document. Each XmlUserGroup must carry an Id
            // attribute, which is compared as the string "0".
            var userGroups = doc.Descendants("UserGroups").First();
            var administratorNode = userGroups.Descendants("XmlUserGroup").Where(node => node.Attribute("Id").Value == 0.ToString()).FirstOrDefault();
            if (administratorNode == null) {
                administratorNode = new XElement("XmlUserGroup");
                administratorNode.SetAttributeValue("Id", 0);
                administratorNode.SetAttributeValue("Name", "Administrator");
                // Privileges are stored as one comma-separated string.
                administratorNode.SetAttributeValue("Privileges", "1, 2, 3, 4, 5, 6");
                userGroups.Add(administratorNode);
            }
        }

        private void AddUsersUserGroupIfDoesntExist(XDocument doc) {
            var userGroups = doc.Descendants("UserGroups").First();
            // Same lookup as for the Administrator group, but matching Id "1".
            var administratorNode = userGroups.Descendants("XmlUserGroup").Where(node => node.Attribute("Id").Value == 1.ToString()).FirstOrDefault();
            if (administratorNode == null) {
                administratorNode = new XElement("XmlUserGroup");
                administratorNode.SetAttributeValue("Id", 1);
                administratorNode.SetAttributeValue("Name", "Users");
                administratorNode.SetAttributeValue("Privileges", string.Empty);
                userGroups.Add(administratorNode);
            }
        }

        private void AddUsersNodeIfDoesntExist(XDocument doc) {
            var xmlProject = doc.Descendants("XmlProject").First();
            if (!xmlProject.Descendants("Users").Any()) {
                xmlProject.Add(new XElement("Users"));
            }
        }

        private void AddAdminUserIfDoesntExist(XDocument doc) {
            var users = doc.Descendants("Users").First();
            // Matches by UserName rather than by Id, so each XmlUser must have a UserName
            // attribute.
            var adminNode = users.Descendants("XmlUser").Where(node => node.Attribute("UserName").Value == "Administrator").FirstOrDefault();
            if (adminNode == null) {
                adminNode = new XElement("XmlUser");
                // Id 0 and UserGroupId 0 tie this user to the Administrator group, which was
                // created with Id 0.
                adminNode.SetAttributeValue("Id", 0);
                adminNode.SetAttributeValue("UserName", "Administrator");
                adminNode.SetAttributeValue("SingleSignOnName", string.Empty);
                adminNode.SetAttributeValue("HasPassword", false);
                adminNode.SetAttributeValue("UserGroupId", 0);
                adminNode.SetAttributeValue("IsSuperUser", "true");
                adminNode.SetAttributeValue("UserType", 0);
                users.Add(adminNode);
            }
        }

        private void AddNameToXmlRmDevices(XDocument doc) {
            var devices = doc.Descendants("XmlRMDevice");
            foreach (var device in devices) {
                // Only direct Name children count. The first HostName descendant must exist, and
                // its text is copied: HostName "hmi1" gives Name "hmi1".
                var nameNode = device.Elements("Name").FirstOrDefault();
                if (nameNode == null) {
                    var hostnameNode = device.Descendants("HostName").First();
                    var newNameNode = new XElement("Name") { Value = hostnameNode.Value };
                    device.Add(newNameNode);
                }
            }
        }

        /// <summary>
        /// Fixes the service version number. 
        /// </summary>
        /// <param name="doc">The xml document.</param>
        /// <param name="projectVersion">The project version.</param>
        private void FixServiceVersion(XDocument doc, Version projectVersion) {
            // early 4.0 versions had an issue with the new firmware update v2.0 routines.

            if(projectVersion.Major == 4) { // version is only applicable to version 4.x
                // Null means leave the element unchanged, and an empty string clears it.
                string updatedServiceVersion = null, lastServiceVersion = null;
                // Only 4.0.0 through 4.0.3 match; plain "4.0" has Build -1 and matches neither
                // branch. 4.1.x and 4.2.x set UpdatedServiceVersion to 1.3 only.
                if(projectVersion.Minor == 0 && 
                    ((projectVersion.Build == 0) || (projectVersion.Build == 1) || (projectVersion.Build == 2) || (projectVersion.Build == 3))) {
                    updatedServiceVersion = string.Empty;
                    lastServiceVersion = string.Empty;
                } else if(projectVersion.Minor == 1 || projectVersion.Minor == 2) {
                    updatedServiceVersion = "1.3";
                }

                // fix the versions number to match the early 4.0 version
                doc.Descendants("XmlRMDevice")?.ToList().ForEach(device => {
                    if(lastServiceVersion != null) {
                        // SetElementValue adds the element when it is missing, so every device
                        // ends up with it.
                        device.SetElementValue("LastServiceVersion", lastServiceVersion);
                    }
                    if(updatedServiceVersion != null) {
                        device.SetElementValue("UpdatedServiceVersion", updatedServiceVersion);
                    }

                });
            }
            
        }

        
    }
}
