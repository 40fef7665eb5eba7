/*
 * Represents one user account: identity, password hash, role flags, single sign-on and Windows
 * login names, and per-user scripting settings. Passwords are hashed and checked through
 * PasswordHashingService. HasPassword and IsUsingSingleSignOn are derived from the hash and the
 * sign-on name, and they drive the authentication decisions in the project. A user is written as
 * attributes on its own element. ReadXml treats some attributes as required and others as
 * optional, so files without the optional ones still load, and WriteXml first removes empty
 * scripting property values.
 */
using DevExpress.Mvvm;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using VisuNetCC.Infrastructure;
using VisuNetCC4.Shared.Services;

namespace VisuNetCC.Models
{
    [Serializable]
    [Obsolete("Replaced by the DB and EF concept.")]
    public class XmlUser : BindableBase, IXmlSerializable
    {
        private string _firstname;
        private string _lastname;
        private string _description;
        private bool _isLastLoggedIn;
        private string _windowsLoginUsername;
        private string _scriptingColorScheme;

        public XmlUser()
        {
            // -1 marks a user that has not yet been given an id.
            Id = -1;
            // The default colour scheme is stored as the enum member's name, not as its number.
            ScriptingColorScheme = Enum.GetName(typeof(DarkModeThemeType2), DarkModeThemeType2.Light);
            SingleSignOnName = string.Empty;
            WindowsLoginUsername = string.Empty;
        }

        public int Id { get; set; }
        public string FirstName
        {
            get => _firstname;
            set
            {
                _firstname = value;
                // FullName depends on both name parts, so its change is announced here; FirstName
                // and LastName raise no notification for themselves.
                RaisePropertyChanged("FullName");
            }
        }

        public string LastName
        {
            get => _lastname;
            set
            {
                _lastname = value;
                RaisePropertyChanged("FullName");
            }
        }
        public string UserName { get; set; }
        public string PasswordHash { get; set; }
        public bool DisableLogin { get; set; }
        [Obsolete("Only needed by the XmlSerializer, because we don't use the EF database concept.")]
        public string ContainerGuidString { get; set; }
        public string Description
        {
            get => _description;
            set => _description = value;
        }

        /// <summary>
        /// A null or empty hash counts as no password.
        /// </summary>
        public bool HasPassword
        {
            get => !string.IsNullOrEmpty(PasswordHash);
        }

        public bool IsAdminUser { get; set; }
        public bool IsScriptingAdmin { get; set; }
        public bool IsRemoteVisuAdmin { get; set; }

        public bool IsFactoryUser()
        {
            // True when the user holds any of the three admin roles.
            return IsAdminUser || IsScriptingAdmin || IsRemoteVisuAdmin;
        }

        public bool IsLastLoggedIn
        {
            get => _isLastLoggedIn;
            set => SetProperty(ref _isLastLoggedIn, value, "IsLastLoggedIn");
        }

        public string SingleSignOnName { get; set; }

        public string WindowsLoginUsername
        {
            get => _windowsLoginUsername;
            set => SetProperty(ref _windowsLoginUsername, value, "WindowsLoginUsername");
        }

        public string ScriptingColorScheme
        {
            get => _scriptingColorScheme;
            set => SetProperty(ref _scriptingColorScheme, value, "ScriptingColorScheme");
        }

        public Dictionary<string, string> ScriptingUserPropertyValues { get; set; } = new Dictionary<string, string>();

        public bool IsUsingSingleSignOn
        {
            // A whitespace-only sign-on name counts as no single sign-on.
            get => !string.IsNullOrWhiteSpace(SingleSignOnName);
        }

        public string FullName
        {
            // A null part becomes an empty string, so a first name "A" with no last name gives "A
            // " with a trailing space.
            get => FirstName + " " + LastName;
        }

        public void UpdatePasswordHash(string password)
        {
			// Null, empty or whitespace-only input clears the hash, which makes HasPassword false.
			// If single sign-on is also unset, the user is then accepted with any password.
			if (string.IsNullOrWhiteSpace(password))
			{
				PasswordHash = string.Empty;
			}
			else
			{
                PasswordHash = PasswordHashingService.HashPassword(password);
			}
        }

        public bool IsValidPassword(string password)
        {
			PasswordVerificationResult verificationResult =
                PasswordHashingService.VerifyHashedPassword(PasswordHash, password);

			// Any verification result other than Failed is accepted.
			return verificationResult != PasswordVerificationResult.Failed;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            if (reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == GetType().Name)
            {
                // Id, DisableLogin, IsAdminUser and IsLastLoggedIn are required: the parse throws
                // when any of them is missing.
                Id = int.Parse(reader["Id"]);

                FirstName = reader["FirstName"];
                LastName = reader["LastName"];
                UserName = reader["UserName"];

                // The hashed password encodes '+' as '&#x2B;' and so XML-Serializer encodes every '+' as '_x0002B_'.
                // Unfortunately this means we lose every '+' in Base64-#decoding. So we have to check for '_x0002B_'
                // here and restore the lost '+'.
                // Please note that the escaped '_' are never passed to application code. The parser internally
                // resolves '_x0002B_' to '+' in this case.
                string protectedPasswordFixed = reader["PasswordHash"];
                // The PasswordHash attribute is also required, because Replace is called on it and
                // would fail on null.
                protectedPasswordFixed = protectedPasswordFixed.Replace("_x0002B_", "+");
                PasswordHash = protectedPasswordFixed;

                DisableLogin = bool.Parse(reader["DisableLogin"]);

                IsAdminUser = bool.Parse(reader["IsAdminUser"]);

                // Optional attributes keep their constructor defaults when they are absent.
                string isScriptingAdmin = reader["IsScriptingAdmin"];
                if (isScriptingAdmin != null)
                {
                    IsScriptingAdmin = bool.Parse(isScriptingAdmin);
                }

                string isRemoteVisuAdmin = reader["IsRemoteVisuAdmin"];
                if (isRemoteVisuAdmin != null)
                {
                    IsRemoteVisuAdmin = bool.Parse(isRemoteVisuAdmin);
                }

                Description = reader["Description"];
                IsLastLoggedIn = bool.Parse(reader["IsLastLoggedIn"]);
                SingleSignOnName = reader["SingleSignOnName"];

                string windowsLoginUsername = reader["WindowsLoginUsername"];
                if (windowsLoginUsername != null)
                {
                    WindowsLoginUsername = windowsLoginUsername;
                }

                string scriptingUserPropertyValues = reader["ScriptingUserPropertyValues"];
                if (scriptingUserPropertyValues != null)
                {
                    // The decoded dictionary replaces the existing one entirely instead of being
                    // merged into it.
                    ScriptingUserPropertyValues = WddxHelpers.GetDictionaryFromString(scriptingUserPropertyValues);
                }

                string scriptingColorScheme = reader["ScriptingColorScheme"];
                if (scriptingColorScheme != null)
                {
                    ScriptingColorScheme = scriptingColorScheme;
                }
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            // Empty values are removed before writing, which also changes the dictionary in
            // memory.
            NormalizeScriptingUserPropertyValues();

            writer.WriteAttributeString("Id", Id.ToString());
            writer.WriteAttributeString("FirstName", FirstName);
            writer.WriteAttributeString("LastName", LastName);
            writer.WriteAttributeString("UserName", UserName);
            writer.WriteAttributeString("PasswordHash", PasswordHash);
            writer.WriteAttributeString("DisableLogin", DisableLogin.ToString());
            writer.WriteAttributeString("IsAdminUser", IsAdminUser.ToString());
            writer.WriteAttributeString("IsScriptingAdmin", IsScriptingAdmin.ToString());
            writer.WriteAttributeString("IsRemoteVisuAdmin", IsRemoteVisuAdmin.ToString());
            writer.WriteAttributeString("Description", Description);
            writer.WriteAttributeString("IsLastLoggedIn", IsLastLoggedIn.ToString());
            writer.WriteAttributeString("SingleSignOnName", SingleSignOnName);
            writer.WriteAttributeString("WindowsLoginUsername", WindowsLoginUsername);
            writer.WriteAttributeString("ScriptingUserPropertyValues", WddxHelpers.GetStringFromDictionary(ScriptingUserPropertyValues));
            writer.WriteAttributeString("ScriptingColorScheme", ScriptingColorScheme);
        }

        public void NormalizeScriptingUserPropertyValues()
        {
            // Keys are collected first because removing entries while enumerating Keys would
            // throw.
            List<string> keysToRemove = new List<string>();
            foreach (string key in ScriptingUserPropertyValues.Keys)
            {
                if (string.IsNullOrEmpty(ScriptingUserPropertyValues[key])) keysToRemove.Add(key);
            }
            foreach (string key in keysToRemove) { ScriptingUserPropertyValues.Remove(key); }
        }


    }
}
