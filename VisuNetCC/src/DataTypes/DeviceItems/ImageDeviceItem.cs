/*
 * Device row for image checks. It pairs the device's image info with the chosen image's info and
 * holds a path, a list of compatible image names and a validation result. Every setter compares
 * before calling SetProperty, so assigning an equal value raises no PropertyChanged. String fields
 * start empty rather than null.
 */
using RMShell.FactoryReset.Shared.Models;
using System.Collections.ObjectModel;
using VisuNetCC.DataTypes;

namespace VisuNetCC.DataTypes.DeviceItems
{
    public class ImageDeviceItem : DeviceItem
    {
        private string deviceName = string.Empty;
        private string serialNumber = string.Empty;
        private string imagePath = string.Empty;
        /// <summary>
        /// The two info models start null. Their setters compare with !=, which is a reference
        /// comparison unless ImageInfoFileModel defines its own operator, so a distinct but equal
        /// instance still replaces the old one.
        /// </summary>
        private ImageInfoFileModel deviceInfoFileModel;
        private ImageInfoFileModel imageInfoFileModel;
        private string validationMessage = string.Empty;
        private bool validationError;

        /// <summary>
        /// Get-only and created once, so callers change its contents rather than replace it. Bound
        /// views follow those changes through the collection's own notifications.
        /// </summary>
        public ObservableCollection<string> CompatibleImages { get; } = new ObservableCollection<string>();
        public ImageDeviceItem(int deviceId)
            : base(deviceId)
        {

        }

        public ImageInfoFileModel DeviceInfoFileModel
        {
            get => deviceInfoFileModel;
            set
            {
                if (deviceInfoFileModel != value)
                {
                    SetProperty(ref deviceInfoFileModel, value, nameof(DeviceInfoFileModel));
                }
            }
        }

        public ImageInfoFileModel ImageInfoFileModel
        {
            get => imageInfoFileModel;
            set
            {
                if (imageInfoFileModel != value)
                {
                    SetProperty(ref imageInfoFileModel, value, nameof(ImageInfoFileModel));
                }
            }
        }

        public string ImagePath
        {
            get => imagePath;
            set
            {
                if (imagePath != value)
                {
                    SetProperty(ref imagePath, value, nameof(ImagePath));
                }
            }
        }

        public bool ValidationError
        {
            get => validationError;
            set
            {
                if (validationError != value)
                {
                    SetProperty(ref validationError, value, nameof(ValidationError));
                }
            }
        }

        public string ValidationMessage
        {
            get => validationMessage;
            set
            {
                // String comparison is by value, so reassigning identical text does nothing.
                if(validationMessage!=value)
                {
                    SetProperty(ref validationMessage, value, nameof(ValidationMessage));
                }
            }
        }
    }
}
