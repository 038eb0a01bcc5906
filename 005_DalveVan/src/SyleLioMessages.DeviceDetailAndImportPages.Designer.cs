namespace DalveVan {
    using System;
    
    
    /// <summary>
    ///   Classe di risorse fortemente tipizzata per la ricerca delle stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX ed eseguire nuovamente ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    internal partial class SyleLioMessages {
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Verify.
        /// </summary>
        internal static string frmTitleDeviceAssign_aspxButtonCheckAssignment {
            get {
                return ResourceManager.GetString("frmTitleDeviceAssign_aspxButtonCheckAssignment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Allow reassign of devices for users that are already assigned.
        /// </summary>
        internal static string frmTitleDeviceAssign_aspxLabelAllowAlreadyAssignedItemsToBeReassigned {
            get {
                return ResourceManager.GetString("frmTitleDeviceAssign_aspxLabelAllowAlreadyAssignedItemsToBeReassigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Update device status to enabled when assigning user device.
        /// </summary>
        internal static string frmTitleDeviceAssign_aspxLabelAllowChangeStatusToEnabled {
            get {
                return ResourceManager.GetString("frmTitleDeviceAssign_aspxLabelAllowChangeStatusToEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Assigned User.
        /// </summary>
        internal static string frmTitleDeviceAssign_aspxLabelAssignedUser {
            get {
                return ResourceManager.GetString("frmTitleDeviceAssign_aspxLabelAssignedUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Email Token Activation.
        /// </summary>
        internal static string frmTitleDeviceAssign_aspxLabelEmailtokenActivation {
            get {
                return ResourceManager.GetString("frmTitleDeviceAssign_aspxLabelEmailtokenActivation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Printed Serial Number.
        /// </summary>
        internal static string frmTitleDeviceAssign_aspxLabelPrinted_Serial_Number {
            get {
                return ResourceManager.GetString("frmTitleDeviceAssign_aspxLabelPrinted_Serial_Number", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Status.
        /// </summary>
        internal static string frmTitleDeviceAssign_aspxLabelStatus {
            get {
                return ResourceManager.GetString("frmTitleDeviceAssign_aspxLabelStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Device assigned Successfully.
        /// </summary>
        internal static string frmTitleDeviceAssign_aspxMsgDeviceAssignedSuccessfully {
            get {
                return ResourceManager.GetString("frmTitleDeviceAssign_aspxMsgDeviceAssignedSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Device activation info sent successfully.
        /// </summary>
        internal static string frmTitleDeviceAssign_aspxMsgDeviceAssignedSuccessfullyAndEmail {
            get {
                return ResourceManager.GetString("frmTitleDeviceAssign_aspxMsgDeviceAssignedSuccessfullyAndEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a No email!&lt;br&gt; Device Activation Information not sent..
        /// </summary>
        internal static string frmTitleDeviceAssign_aspxMsgDeviceAssignedSuccessfullyNoEmail {
            get {
                return ResourceManager.GetString("frmTitleDeviceAssign_aspxMsgDeviceAssignedSuccessfullyNoEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Device already assigned to user!.
        /// </summary>
        internal static string frmTitleDeviceAssign_aspxMsgDeviceCurrentlyAssigned {
            get {
                return ResourceManager.GetString("frmTitleDeviceAssign_aspxMsgDeviceCurrentlyAssigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Device Duplicated and Unassigned Successfully!.
        /// </summary>
        internal static string frmTitleDeviceAssign_aspxMsgDeviceDuplicatedUnassignedSuccessfully {
            get {
                return ResourceManager.GetString("frmTitleDeviceAssign_aspxMsgDeviceDuplicatedUnassignedSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Device not already assigned to user.
        /// </summary>
        internal static string frmTitleDeviceAssign_aspxMsgDeviceNotCurrentlyAssigned {
            get {
                return ResourceManager.GetString("frmTitleDeviceAssign_aspxMsgDeviceNotCurrentlyAssigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Device Unassigned Successfully!.
        /// </summary>
        internal static string frmTitleDeviceAssign_aspxMsgDeviceUnassignedSuccessfully {
            get {
                return ResourceManager.GetString("frmTitleDeviceAssign_aspxMsgDeviceUnassignedSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Invalid Blank Serial Number.
        /// </summary>
        internal static string frmTitleDeviceAssign_aspxMsgInvalidBlankSerialNumber {
            get {
                return ResourceManager.GetString("frmTitleDeviceAssign_aspxMsgInvalidBlankSerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Invalid Serial Number.
        /// </summary>
        internal static string frmTitleDeviceAssign_aspxMsgInvalidSerialNumber {
            get {
                return ResourceManager.GetString("frmTitleDeviceAssign_aspxMsgInvalidSerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Device Check OTP.
        /// </summary>
        internal static string frmTitleDeviceCheckOTP_aspx {
            get {
                return ResourceManager.GetString("frmTitleDeviceCheckOTP_aspx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a OTP.
        /// </summary>
        internal static string frmTitleDeviceCheckOTP_aspxLabelOTP {
            get {
                return ResourceManager.GetString("frmTitleDeviceCheckOTP_aspxLabelOTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Verify.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxButtonCheckOTP {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxButtonCheckOTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Send OTP.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxButtonSendOTP {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxButtonSendOTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Temp OTP.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxButtonTempOTP {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxButtonTempOTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Key Code.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelActivationCode {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelActivationCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Device &lt;a data-toggle=&quot;collapse&quot; href=&quot;#divActivation&quot;&gt;Key Code&lt;/a&gt;.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelActivationKeyCode {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelActivationKeyCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Batch.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelBatch {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelBatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Check OTP.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelCheckOTP {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelCheckOTP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Current Time Counter.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelCurrentTimeCounter {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelCurrentTimeCounter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Device Type.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelDeviceType {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelDeviceType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Device Version.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelDeviceVersion {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelDeviceVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a FIDO.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelDivFido {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelDivFido", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a FIDO Applications.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelDivFidoApps {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelDivFidoApps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a PelreZa OATH.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelDivOATH {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelDivOATH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Status.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelDivStatus {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelDivStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Token Assignment.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelDivTokenAssignment {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelDivTokenAssignment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Token Identifiers.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelDivTokenIdentifiers {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelDivTokenIdentifiers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Token Information.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelDivTokenInformation {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelDivTokenInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Token Type.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelDivTokenType {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelDivTokenType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a eMobileID Usage.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabeleMobileUsage {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabeleMobileUsage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Next Event Counter.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabeleNextEventCounter {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabeleNextEventCounter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a EnrollU2F.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelEnrollU2F {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelEnrollU2F", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a ePushAuthentication.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelePushAuthentication {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelePushAuthentication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Failed OTP Requests.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelFailedOTPRequests {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelFailedOTPRequests", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a OTP Length.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelFidoOTPLength {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelFidoOTPLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a OTP Type.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelFidoOTPType {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelFidoOTPType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a OTP Window Size.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelFidoOTPWindowSize {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelFidoOTPWindowSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Group Name.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelGroupName {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelGroupName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a hmac-sha.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelHmacSha {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelHmacSha", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Last OTP Validation.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelLastOTPValidation {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelLastOTPValidation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Linked To.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelLinkedTo {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelLinkedTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Manufacturer ID.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelManufacturer {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelManufacturer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Manufacturer Date.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelManufacturerDate {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelManufacturerDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Manufacturer Options.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelManufacturerOptions {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelManufacturerOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Max Uses.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelMaxUses {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelMaxUses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mobile Device Name.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelMobileDeviceName {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelMobileDeviceName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Mobile Notification Service.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelMobileNotificationService {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelMobileNotificationService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a APNS.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelMobileNotificationServiceApns {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelMobileNotificationServiceApns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a FCM.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelMobileNotificationServiceFcm {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelMobileNotificationServiceFcm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a OTP Length.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelOTPLength {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelOTPLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a OTP PIN.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelOTPPIN {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelOTPPIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a OTP Time Step.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelOTPTimeStep {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelOTPTimeStep", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a OTP Type.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelOTPType {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelOTPType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a OTP Window Size.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelOTPWindowSize {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelOTPWindowSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Partner User Assigned.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelPartnerUserAssigned {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelPartnerUserAssigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Partner User Search.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelPartnerUserSearch {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelPartnerUserSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Printed Serial Number.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelPrintedSerialNumber {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelPrintedSerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Provision Date.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelProvisionDate {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelProvisionDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a RFID Protocol.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelRFIDProtocol {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelRFIDProtocol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a RFID Tag.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelRFIDTag {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelRFIDTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Secret.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelSecret {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelSecret", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Client Challenge.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelSecretClientChallenge {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelSecretClientChallenge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Expiration Date.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelSecretExpirationDate {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelSecretExpirationDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Server Challenge.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelSecretServerChallenge {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelSecretServerChallenge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Serial Number.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelSerialNumber {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelSerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Hide QR Code Image.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelShowInstantActivation {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelShowInstantActivation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Starting Counter.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelStartingCounter {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelStartingCounter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Starting Timer Counter.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelStartingTimerCounter {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelStartingTimerCounter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Status.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelStatus {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a T0.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelT0 {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelT0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Time Drift.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelTimeDrift {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelTimeDrift", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Token Alias.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelTokenAlias {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelTokenAlias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Instant Activation-code.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxLabelUniqueIdentifier {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxLabelUniqueIdentifier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a This is a message to inform you that your token code is by email. Use this instant activation code to activate the app to provision one time passwords..
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgActivationCodeBody {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgActivationCodeBody", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a TelmeVo Activation Information.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgActivationInfoSubject {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgActivationInfoSubject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Cannot Create QRCode Image.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgCannotCreateQRCode {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgCannotCreateQRCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a User email unknown!.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgCannotSendEmailNoEmail {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgCannotSendEmailNoEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Unknow User!.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgCannotSendEmailNoUser {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgCannotSendEmailNoUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a User Mobile unknown!.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgCannotSendSMSNoPhone {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgCannotSendSMSNoPhone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Device Disabled!.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgDeviceDisabled {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgDeviceDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Device Enabled!.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgDeviceEnabled {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgDeviceEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Please Give Your Device an User Defined Name!.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgDeviceGiveUserDefineName {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgDeviceGiveUserDefineName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a This is a Virtual Device, no changes allowed!.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgDeviceIsVirtualDevice {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgDeviceIsVirtualDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a New Device.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgDeviceNew {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgDeviceNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Device is not assigned to your account!.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgDeviceNotAssignedToClient {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgDeviceNotAssignedToClient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Error Adding Group.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgErrorAddingGroup {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgErrorAddingGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Please specify a group name!.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgErrorAddingGroupNoGroupName {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgErrorAddingGroupNoGroupName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Assigned User not valid.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgInvalidAssignedUser {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgInvalidAssignedUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Invalid PIN: one or more token type differs from the master token type.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgInvalidPIN {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgInvalidPIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Invalid Serial Number.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgInvalidSerialNumber {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgInvalidSerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Invalid Serial Number: serial number already in use!.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgInvalidSerialNumberInUse {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgInvalidSerialNumberInUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Invalid starting counter!.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgInvalidStartingCounter {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgInvalidStartingCounter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Invalid Time Drift!.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgInvalidTimeDrift {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgInvalidTimeDrift", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Invalid Window Size: must be an integer between 100 and 655360!.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgInvalidWindowSize {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgInvalidWindowSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a No Device Usage Selected!.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgNoUsageOptions {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgNoUsageOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a OTP is BAD!.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgOTPBad {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgOTPBad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a OTP is GOOD!.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgOTPGood {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgOTPGood", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a OTP is INVALID!.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgOTPInvalid {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgOTPInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a OTP MISSING!.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgOTPMissing {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgOTPMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Provision Date Reset .
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgProvisionDateReset {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgProvisionDateReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Provision Date is already null, no reset necessary!.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgProvisionDateResetFailed {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgProvisionDateResetFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Provision Dates Reset .
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgProvisionDatesReset {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgProvisionDatesReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Provision Dates already set to null, no reset necessary!.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgProvisionDatesResetFailed {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgProvisionDatesResetFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Error sending activation code using email..
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgSendEmailKeyCodeFailed {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgSendEmailKeyCodeFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Email activation code failed! No partner email settings found!.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgSendEmailKeyCodeFailedNoPartnerSettings {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgSendEmailKeyCodeFailedNoPartnerSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Activation Code sent successfully using email.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgSendEmailKeyCodeOk {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgSendEmailKeyCodeOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Error sending activation code using sms..
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgSendSMSKeyCodeFailed {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgSendSMSKeyCodeFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a SMS activation code failed! No partner SMS settings found!.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgSendSMSKeyCodeFailedNoPartner {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgSendSMSKeyCodeFailedNoPartner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Activation Code sent successfully using sms.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxMsgSendSMSKeyCodeOk {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxMsgSendSMSKeyCodeOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Not yet Provisioned.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxTextNotYetProvisioned {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxTextNotYetProvisioned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Send email to user with key code and PIN information to activate the device.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxToolTipSendEMail {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxToolTipSendEMail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Send SMS to user with key code and PIN information to activate the device.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxToolTipSendSms {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxToolTipSendSms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Hide or Show Instant Activation QR Code Image.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxToolTipShowInstantActivation {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxToolTipShowInstantActivation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Hide or Show Secret QR Code Image.
        /// </summary>
        internal static string frmTitleDeviceDetail_aspxToolTipShowQrCodeImage {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetail_aspxToolTipShowQrCodeImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Device Detail.
        /// </summary>
        internal static string frmTitleDeviceDetailAdd_aspx {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetailAdd_aspx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Device Update.
        /// </summary>
        internal static string frmTitleDeviceDetailUpdate_aspx {
            get {
                return ResourceManager.GetString("frmTitleDeviceDetailUpdate_aspx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Device Duplicated Successfully! (if previously assigned  device is unassigned).
        /// </summary>
        internal static string frmTitleDeviceDulicate_aspxMsgDeviceDuplicatedSuccessfully {
            get {
                return ResourceManager.GetString("frmTitleDeviceDulicate_aspxMsgDeviceDuplicatedSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Device Duplicate.
        /// </summary>
        internal static string frmTitleDeviceDuplicate_aspx {
            get {
                return ResourceManager.GetString("frmTitleDeviceDuplicate_aspx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Assigned User.
        /// </summary>
        internal static string frmTitleDeviceDuplicate_aspxLabelAssignedUser {
            get {
                return ResourceManager.GetString("frmTitleDeviceDuplicate_aspxLabelAssignedUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Printed Serial Number.
        /// </summary>
        internal static string frmTitleDeviceDuplicate_aspxLabelPrinted_Serial_Number {
            get {
                return ResourceManager.GetString("frmTitleDeviceDuplicate_aspxLabelPrinted_Serial_Number", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Invalid Token Type.
        /// </summary>
        internal static string frmTitleDeviceDuplicate_aspxMsgInvalidTokenType {
            get {
                return ResourceManager.GetString("frmTitleDeviceDuplicate_aspxMsgInvalidTokenType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Assign.
        /// </summary>
        internal static string frmTitleDeviceDuplicateButtonAssign {
            get {
                return ResourceManager.GetString("frmTitleDeviceDuplicateButtonAssign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Manufacturer Name.
        /// </summary>
        internal static string frmTitleDeviceImport3l_aspxLabelManufacturer {
            get {
                return ResourceManager.GetString("frmTitleDeviceImport3l_aspxLabelManufacturer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Import File.
        /// </summary>
        internal static string frmTitleDeviceImportLabelImportFile {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportLabelImportFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Import File Format.
        /// </summary>
        internal static string frmTitleDeviceImportLabelImportFileFormat {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportLabelImportFileFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Invalid CSV file!.
        /// </summary>
        internal static string frmTitleDeviceImportMsgBadCSV_aspx {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportMsgBadCSV_aspx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Invalid XML file!.
        /// </summary>
        internal static string frmTitleDeviceImportMsgBadXML_aspx {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportMsgBadXML_aspx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Invalid import file: must be a csv with columns and rows!.
        /// </summary>
        internal static string frmTitleDeviceImportMsgInvalidMatrixCSV_aspx {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportMsgInvalidMatrixCSV_aspx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a No file specified!.
        /// </summary>
        internal static string frmTitleDeviceImportMsgNoFileSpecified_aspx {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportMsgNoFileSpecified_aspx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Map One CSV Column to Each Column Type..
        /// </summary>
        internal static string frmTitleDeviceImportPart2_aspxMsgDupColumn {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart2_aspxMsgDupColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Invalid CSV file: secret key map is duplicated!.
        /// </summary>
        internal static string frmTitleDeviceImportPart2_aspxMsgSecretKeyDuplicated {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart2_aspxMsgSecretKeyDuplicated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Invalid CSV file: secret key map is missing!.
        /// </summary>
        internal static string frmTitleDeviceImportPart2_aspxMsgSecretKeyMissing {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart2_aspxMsgSecretKeyMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Device Import Result.
        /// </summary>
        internal static string frmTitleDeviceImportPart3_aspx {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart3_aspx", resourceCulture);
            }
        }
    }
}
