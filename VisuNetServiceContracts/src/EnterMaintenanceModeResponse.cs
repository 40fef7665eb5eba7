/*
 * Describes the result of a request to enter maintenance mode. Static factories build each outcome
 * so that WasSuccessful and ReasonCode always agree. Successful sets only the flag and the
 * message. Every failure factory sets WasSuccessful to false, stamps one specific
 * EnterMaintenanceModeFailedReasonCode and passes the message through unchanged.
 */
using System.Runtime.Serialization;

namespace VisuNetServiceContracts
{
    [DataContract]
    public class EnterMaintenanceModeResponse : IExtensibleDataObject
    {
        [DataMember]
        public bool WasSuccessful { get; set; }

        [DataMember]
        public string Message { get; set; }

        /// <summary>
        /// Successful never sets this, so on success it keeps the enum's zero default; check
        /// WasSuccessful before reading it.
        /// </summary>
        [DataMember]
        public EnterMaintenanceModeFailedReasonCode ReasonCode { get; set; }

        /// <summary>
        /// Example: Successful("ok") yields WasSuccessful true, Message "ok" and ReasonCode left at
        /// its default.
        /// </summary>
        public static EnterMaintenanceModeResponse Successful(string message)
        {
            return new EnterMaintenanceModeResponse
            {
                WasSuccessful = true,
                Message = message
            };
        }

        /// <summary>
        /// The FailedBecause factories differ only in the reason code they assign, so each reason
        /// maps to exactly one factory.
        /// </summary>
        public static EnterMaintenanceModeResponse FailedBecauseAlreadyInMaintenanceMode(string message)
        {
            return new EnterMaintenanceModeResponse
            {
                WasSuccessful = false,
                ReasonCode = EnterMaintenanceModeFailedReasonCode.AlreadyInMaintenanceMode,
                Message = message
            };
        }

        public static EnterMaintenanceModeResponse FailedBecauseIncorrectPassword(string message)
        {
            return new EnterMaintenanceModeResponse
            {
                WasSuccessful = false,
                ReasonCode = EnterMaintenanceModeFailedReasonCode.IncorrectPassword,
                Message = message
            };
        }

        public static EnterMaintenanceModeResponse FailedBecauseOperatorOverrode(string message)
        {
            return new EnterMaintenanceModeResponse
            {
                WasSuccessful = false,
                ReasonCode = EnterMaintenanceModeFailedReasonCode.OperatorOverrode,
                Message = message
            };
        }

        public static EnterMaintenanceModeResponse FailedBecauseTookTooLong(string message)
        {
            return new EnterMaintenanceModeResponse
            {
                WasSuccessful = false,
                ReasonCode = EnterMaintenanceModeFailedReasonCode.EnteringTookTooLong,
                Message = message
            };
        }

        /// <summary>
        /// The message is copied as given, so a null message stays null in the response.
        /// </summary>
        public static EnterMaintenanceModeResponse FailedBecauseUnknownError(string message)
        {
            return new EnterMaintenanceModeResponse
            {
                WasSuccessful = false,
                ReasonCode = EnterMaintenanceModeFailedReasonCode.UnknownError,
                Message = message
            };
        }

        /// <summary>
        /// See <see cref="IExtensibleDataObject.ExtensionData"/>.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
