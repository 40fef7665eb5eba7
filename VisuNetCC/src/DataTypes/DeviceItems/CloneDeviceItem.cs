/*
 * Holds the passwords to apply when cloning onto a device. Each is kept as a plain bindable value,
 * and where the copied device model already holds a matching password, the encrypted form is also
 * written into that model. Every password starts as the placeholder text. The factory reset
 * password is checked for length so the view can flag it.
 */
using System;
using VisuNetCC.Db.Models;
using VisuNetCC.Infrastructure;
using VisuNetCC.Infrastructure.Interfaces;

namespace VisuNetCC.DataTypes.DeviceItems
{
    [Serializable]
    public class CloneDeviceItem : DeviceItem
    {
        /// <summary>
        /// Initial value of every password field; its length passes the factory reset length check
        /// until another value is entered.
        /// </summary>
        public const string PLACE_HOLDER = "(XXXXXXXX)";
        
        private string factoryResetPassword = PLACE_HOLDER;
        private string administratorPassword = PLACE_HOLDER;
        private string engineerPassword = PLACE_HOLDER;
        private string desktopSharingPassword = PLACE_HOLDER;

        public CloneDeviceItem(int deviceId) : base(deviceId)
        {
        }

        /// <summary>
        /// Device model that receives the encrypted passwords; the password setters leave it
        /// untouched while it or the matching nested setting is null.
        /// </summary>
        public DeviceModel CloneCopyDevice { get; set; }

        public string AdministratorPassword
        {
            get 
            { 
                return administratorPassword; 
            }

            set
            {
                // The model is updated only when it already holds an administrator password;
                // otherwise only the local field changes. If the service lookup returns null, null
                // is stored in the model.
                if (CloneCopyDevice?.OfflineData?.OfflineData?.SecuritySettings?.AdministratorPassword != null)
                {
                    CloneCopyDevice.OfflineData.OfflineData.SecuritySettings.AdministratorPassword = IoC.Instance.Get<IPasswordEncryptionService>()?.Encrypt(value);
                }

                SetProperty(ref administratorPassword, value);
            }
        }

        public string EngineerPassword
        {
            get 
            { 
                return engineerPassword; 
            }

            set
            {
                if (CloneCopyDevice?.OfflineData?.OfflineData?.SecuritySettings?.EngineerPassword != null)
                {
                    CloneCopyDevice.OfflineData.OfflineData.SecuritySettings.EngineerPassword = IoC.Instance.Get<IPasswordEncryptionService>()?.Encrypt(value);
                }

                SetProperty(ref engineerPassword, value);
            }
        }

        public string DesktopSharingPassword
        {
            get 
            { 
                return desktopSharingPassword; 
            }

            set
            {
                // Same rule as the other passwords, but this one sits directly on the offline data
                // rather than in its security settings.
                if (CloneCopyDevice?.OfflineData?.OfflineData?.DesktopSharingPassword != null)
                {
                    CloneCopyDevice.OfflineData.OfflineData.DesktopSharingPassword = IoC.Instance.Get<IPasswordEncryptionService>()?.Encrypt(value);                      
                }

                SetProperty(ref desktopSharingPassword, value);
            }
        }

        public string FactoryResetPassword
        {
            get
            {
                return factoryResetPassword;
            }

            set
            {
                // Null is ignored and the previous value stays, so this setter can never make the
                // field null.
                if (value != null)
                {                    
                    SetProperty(ref factoryResetPassword, value);
                    // The error flag is computed from this property, so it is announced too and
                    // bindings recheck it.
                    RaisePropertiesChanged(nameof(FactoryResetPasswordHasError));
                }
            }
        }

        public bool FactoryResetPasswordHasError
        {
            get
            {
                // True for null, empty or fewer than six characters: "abc12" (5) is an error,
                // "abc123" (6) is not.
                if (!string.IsNullOrEmpty(FactoryResetPassword))
                {
                    if (FactoryResetPassword.Length < 6)
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }

                return false;
            }
        }
    }
}
