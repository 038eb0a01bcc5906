namespace DalveVan {
    internal partial class SyleLioMessages {
        
        internal static string frmTitleDeviceImportPart3_aspxMsgDriftIsInvalid {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart3_aspxMsgDriftIsInvalid", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart3_aspxMsgWindowInvalid {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart3_aspxMsgWindowInvalid", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart3_aspxMsgWindowSizeInvalid {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart3_aspxMsgWindowSizeInvalid", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart3_aspxMsgWindowToosmall {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart3_aspxMsgWindowToosmall", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart4_aspx {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart4_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart4_aspxButtonViewLog {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart4_aspxButtonViewLog", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart4_aspxLabelDeviceRecordsAdded {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart4_aspxLabelDeviceRecordsAdded", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart4_aspxLabelDeviceRecordsWithErrors {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart4_aspxLabelDeviceRecordsWithErrors", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart4_aspxLabelDeviceTotalRecords {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart4_aspxLabelDeviceTotalRecords", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart4_aspxLabelEmailErrorCount {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart4_aspxLabelEmailErrorCount", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart4_aspxLabelEmailMissingCount {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart4_aspxLabelEmailMissingCount", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart4_aspxLabelEmailSuccessCount {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart4_aspxLabelEmailSuccessCount", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart4_aspxLabelFileName {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart4_aspxLabelFileName", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart4_aspxLabelImportErrorLog {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart4_aspxLabelImportErrorLog", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart4_aspxLabelMsgRecordsAdded {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart4_aspxLabelMsgRecordsAdded", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart4_aspxLabelRecordsAdded {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart4_aspxLabelRecordsAdded", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart4_aspxLabelRecordsWithErrors {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart4_aspxLabelRecordsWithErrors", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart4_aspxLabelStatus {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart4_aspxLabelStatus", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart4_aspxLabelTotalRecords {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart4_aspxLabelTotalRecords", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart4_aspxMsgAllRecordsAdded {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart4_aspxMsgAllRecordsAdded", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart4_aspxMsgErrors {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart4_aspxMsgErrors", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart4_aspxMsgImportSuccess {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart4_aspxMsgImportSuccess", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart4_aspxMsgNoRecordsAdded {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart4_aspxMsgNoRecordsAdded", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart4_aspxMsgRecordsAdded {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart4_aspxMsgRecordsAdded", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart4_aspxMsgSuccess {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart4_aspxMsgSuccess", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceImportPart4_aspxMsgSuccessWithErrors {
            get {
                return ResourceManager.GetString("frmTitleDeviceImportPart4_aspxMsgSuccessWithErrors", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceReSync_aspxLabelCurrentEventCounter {
            get {
                return ResourceManager.GetString("frmTitleDeviceReSync_aspxLabelCurrentEventCounter", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceReSync_aspxLabelCurrentTimeCounter {
            get {
                return ResourceManager.GetString("frmTitleDeviceReSync_aspxLabelCurrentTimeCounter", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceReSyncOTP_aspx {
            get {
                return ResourceManager.GetString("frmTitleDeviceReSyncOTP_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceReSyncOTP_aspxButtonReSyncOTP {
            get {
                return ResourceManager.GetString("frmTitleDeviceReSyncOTP_aspxButtonReSyncOTP", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceReSyncOTP_aspxMsgDeviceNotAssignedToClient {
            get {
                return ResourceManager.GetString("frmTitleDeviceReSyncOTP_aspxMsgDeviceNotAssignedToClient", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceReSyncOTP_aspxMsgNoOTPEntered {
            get {
                return ResourceManager.GetString("frmTitleDeviceReSyncOTP_aspxMsgNoOTPEntered", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceReSyncOTP_aspxMsgNoWindowEntered {
            get {
                return ResourceManager.GetString("frmTitleDeviceReSyncOTP_aspxMsgNoWindowEntered", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceReSyncOTP_aspxMsgOTPBad {
            get {
                return ResourceManager.GetString("frmTitleDeviceReSyncOTP_aspxMsgOTPBad", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceReSyncOTP_aspxMsgOTPBadEx {
            get {
                return ResourceManager.GetString("frmTitleDeviceReSyncOTP_aspxMsgOTPBadEx", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceReSyncOTP_aspxMsgOTPBadHint {
            get {
                return ResourceManager.GetString("frmTitleDeviceReSyncOTP_aspxMsgOTPBadHint", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceReSyncOTP_aspxMsgOTPGood {
            get {
                return ResourceManager.GetString("frmTitleDeviceReSyncOTP_aspxMsgOTPGood", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceReSyncOTP_aspxMsgOTPNotNumeric {
            get {
                return ResourceManager.GetString("frmTitleDeviceReSyncOTP_aspxMsgOTPNotNumeric", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceReSyncOTP_aspxMsgWindowSizeNotNumeric {
            get {
                return ResourceManager.GetString("frmTitleDeviceReSyncOTP_aspxMsgWindowSizeNotNumeric", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceReSyncWindow_aspxLabelNewEventWindow {
            get {
                return ResourceManager.GetString("frmTitleDeviceReSyncWindow_aspxLabelNewEventWindow", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceReSyncWindow_aspxLabelNewTimeWindow {
            get {
                return ResourceManager.GetString("frmTitleDeviceReSyncWindow_aspxLabelNewTimeWindow", resourceCulture);
            }
        }
        
        internal static string frmTitleDevices_aspx {
            get {
                return ResourceManager.GetString("frmTitleDevices_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleDevices_aspxLabelAssignedUser {
            get {
                return ResourceManager.GetString("frmTitleDevices_aspxLabelAssignedUser", resourceCulture);
            }
        }
        
        internal static string frmTitleDevices_aspxLabelBatch {
            get {
                return ResourceManager.GetString("frmTitleDevices_aspxLabelBatch", resourceCulture);
            }
        }
        
        internal static string frmTitleDevices_aspxLabelDeviceStatus {
            get {
                return ResourceManager.GetString("frmTitleDevices_aspxLabelDeviceStatus", resourceCulture);
            }
        }
        
        internal static string frmTitleDevices_aspxLabelSerialNumber {
            get {
                return ResourceManager.GetString("frmTitleDevices_aspxLabelSerialNumber", resourceCulture);
            }
        }
        
        internal static string frmTitleDevices_aspxLabelUserStatus {
            get {
                return ResourceManager.GetString("frmTitleDevices_aspxLabelUserStatus", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceTempOTP_aspx {
            get {
                return ResourceManager.GetString("frmTitleDeviceTempOTP_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceTempOTP_aspxLabelHourAbreviation {
            get {
                return ResourceManager.GetString("frmTitleDeviceTempOTP_aspxLabelHourAbreviation", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceTempOTP_aspxLabelMinuteAbreviation {
            get {
                return ResourceManager.GetString("frmTitleDeviceTempOTP_aspxLabelMinuteAbreviation", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceTempOTP_aspxLabelSecondAbreviation {
            get {
                return ResourceManager.GetString("frmTitleDeviceTempOTP_aspxLabelSecondAbreviation", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceTempOTP_aspxLabelValidFor {
            get {
                return ResourceManager.GetString("frmTitleDeviceTempOTP_aspxLabelValidFor", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceTempOTP_aspxMsgOTPGood {
            get {
                return ResourceManager.GetString("frmTitleDeviceTempOTP_aspxMsgOTPGood", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceTempOTP_aspxMsgOTPSecondsMinimum {
            get {
                return ResourceManager.GetString("frmTitleDeviceTempOTP_aspxMsgOTPSecondsMinimum", resourceCulture);
            }
        }
        
        internal static string frmTitleDevicveImportPart4_aspxLabelDivImportSummary {
            get {
                return ResourceManager.GetString("frmTitleDevicveImportPart4_aspxLabelDivImportSummary", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspx {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxLabelBodyHeader {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxLabelBodyHeader", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxLabelContentFormat {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxLabelContentFormat", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxLabelEmailSettingsHeader {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxLabelEmailSettingsHeader", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxLabelIsActive {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxLabelIsActive", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxLabelIsDefault {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxLabelIsDefault", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxLabelNotificationType {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxLabelNotificationType", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxLabelPlaceholders {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxLabelPlaceholders", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxLabelResetDefaultButton {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxLabelResetDefaultButton", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxLabelSendTestButton {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxLabelSendTestButton", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxLabelSystemTemplateEditDenied {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxLabelSystemTemplateEditDenied", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxLabelTemplateCode {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxLabelTemplateCode", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxLabelTemplateInfoHeader {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxLabelTemplateInfoHeader", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxLabelTemplateName {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxLabelTemplateName", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxMsgBodyRequired {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxMsgBodyRequired", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxMsgFromAddressRequired {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxMsgFromAddressRequired", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxMsgFromNameRequired {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxMsgFromNameRequired", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxMsgSubjectRequired {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxMsgSubjectRequired", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxMsgTemplateAdded {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxMsgTemplateAdded", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxMsgTemplateAddFailed {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxMsgTemplateAddFailed", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxMsgTemplateNameRequired {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxMsgTemplateNameRequired", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxMsgTemplateUpdated {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxMsgTemplateUpdated", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxMsgTemplateUpdateFailed {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxMsgTemplateUpdateFailed", resourceCulture);
            }
        }
        
        internal static string frmTitleEditMessageNotification_aspxMsgValidationErrors {
            get {
                return ResourceManager.GetString("frmTitleEditMessageNotification_aspxMsgValidationErrors", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOPT_aspxMsgNoCellPhone {
            get {
                return ResourceManager.GetString("frmTitleEnterOPT_aspxMsgNoCellPhone", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOPT_aspxMsgNoEmail {
            get {
                return ResourceManager.GetString("frmTitleEnterOPT_aspxMsgNoEmail", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOPT_aspxMsgSendOTPFailed {
            get {
                return ResourceManager.GetString("frmTitleEnterOPT_aspxMsgSendOTPFailed", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOPT_aspxMsgSendPushApp {
            get {
                return ResourceManager.GetString("frmTitleEnterOPT_aspxMsgSendPushApp", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOPT_aspxMsgSendPushFailed {
            get {
                return ResourceManager.GetString("frmTitleEnterOPT_aspxMsgSendPushFailed", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOPT_aspxMsgSendPushQuestionFailed {
            get {
                return ResourceManager.GetString("frmTitleEnterOPT_aspxMsgSendPushQuestionFailed", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspx {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxButtonCancelPush {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxButtonCancelPush", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxButtonPushQuestionContinue {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxButtonPushQuestionContinue", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxButtonUseFidoPasskeyToken {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxButtonUseFidoPasskeyToken", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxButtonUseFidoToken {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxButtonUseFidoToken", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxButtonValidateOTP {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxButtonValidateOTP", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxButtonValidateU2F {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxButtonValidateU2F", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxLabelEnrollU2F {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxLabelEnrollU2F", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxLabelOtherOptions {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxLabelOtherOptions", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxLabelOTP {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxLabelOTP", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxLabelPushAuth {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxLabelPushAuth", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxLabelPushOtp {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxLabelPushOtp", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxLabelSendEmail {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxLabelSendEmail", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxLabelSendSMS {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxLabelSendSMS", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxLabelSendSMSPush {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxLabelSendSMSPush", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxLabelSendVoiceOTP {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxLabelSendVoiceOTP", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxLabelTermsOfUse {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxLabelTermsOfUse", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxLabelVoicePush {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxLabelVoicePush", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxMsgEnterCredentialBoth {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxMsgEnterCredentialBoth", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxMsgLoginOK {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxMsgLoginOK", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxMsgPushNotAuthenticated {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxMsgPushNotAuthenticated", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxMsgPushOtp {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxMsgPushOtp", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxMsgSendOTPSend {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxMsgSendOTPSend", resourceCulture);
            }
        }
        
        internal static string frmTitleEnterOTP_aspxMsgSendPushQuestion {
            get {
                return ResourceManager.GetString("frmTitleEnterOTP_aspxMsgSendPushQuestion", resourceCulture);
            }
        }
        
        internal static string frmTitleFidoU2F_aspx {
            get {
                return ResourceManager.GetString("frmTitleFidoU2F_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleFidoU2F_aspxLabelAppId {
            get {
                return ResourceManager.GetString("frmTitleFidoU2F_aspxLabelAppId", resourceCulture);
            }
        }
        
        internal static string frmTitleFidoU2F_aspxMsgAppIdAlreadyInUse {
            get {
                return ResourceManager.GetString("frmTitleFidoU2F_aspxMsgAppIdAlreadyInUse", resourceCulture);
            }
        }
        
        internal static string frmTitleFidoU2F_aspxToolTipAddAppId {
            get {
                return ResourceManager.GetString("frmTitleFidoU2F_aspxToolTipAddAppId", resourceCulture);
            }
        }
        
        internal static string frmTitleFidoU2F_aspxToolTipAppIdNeeded {
            get {
                return ResourceManager.GetString("frmTitleFidoU2F_aspxToolTipAppIdNeeded", resourceCulture);
            }
        }
        
        internal static string frmTitleFidoU2F_aspxToolTipDeleteAppId {
            get {
                return ResourceManager.GetString("frmTitleFidoU2F_aspxToolTipDeleteAppId", resourceCulture);
            }
        }
        
        internal static string frmTitleFidoU2F_aspxToolTipSaveFacets {
            get {
                return ResourceManager.GetString("frmTitleFidoU2F_aspxToolTipSaveFacets", resourceCulture);
            }
        }
        
        internal static string frmTitleFidoUAF_aspx {
            get {
                return ResourceManager.GetString("frmTitleFidoUAF_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleFidoUAF_aspxLabelpdivLicenseKey {
            get {
                return ResourceManager.GetString("frmTitleFidoUAF_aspxLabelpdivLicenseKey", resourceCulture);
            }
        }
        
        internal static string frmTitleForgotPassswordRecovery_aspxLabelConfirmPassword {
            get {
                return ResourceManager.GetString("frmTitleForgotPassswordRecovery_aspxLabelConfirmPassword", resourceCulture);
            }
        }
        
        internal static string frmTitleForgotPassswordRecovery_aspxLabelNewPassword {
            get {
                return ResourceManager.GetString("frmTitleForgotPassswordRecovery_aspxLabelNewPassword", resourceCulture);
            }
        }
        
        internal static string frmTitleForgotPassswordRecovery_aspxLabelOldPassword {
            get {
                return ResourceManager.GetString("frmTitleForgotPassswordRecovery_aspxLabelOldPassword", resourceCulture);
            }
        }
        
        internal static string frmTitleForgotPassswordRecoveryChange_aspx {
            get {
                return ResourceManager.GetString("frmTitleForgotPassswordRecoveryChange_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleForgotPassswordRecoveryReset_aspx {
            get {
                return ResourceManager.GetString("frmTitleForgotPassswordRecoveryReset_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleForgotPassword_aspx {
            get {
                return ResourceManager.GetString("frmTitleForgotPassword_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleForgotPassword_aspxLabelEmail {
            get {
                return ResourceManager.GetString("frmTitleForgotPassword_aspxLabelEmail", resourceCulture);
            }
        }
        
        internal static string frmTitleForgotPassword_aspxLabelEmailSent {
            get {
                return ResourceManager.GetString("frmTitleForgotPassword_aspxLabelEmailSent", resourceCulture);
            }
        }
        
        internal static string frmTitleForgotPassword_aspxLabelNotSyleLio {
            get {
                return ResourceManager.GetString("frmTitleForgotPassword_aspxLabelNotSyleLio", resourceCulture);
            }
        }
        
        internal static string frmTitleForgotPassword_aspxLabelUsername {
            get {
                return ResourceManager.GetString("frmTitleForgotPassword_aspxLabelUsername", resourceCulture);
            }
        }
        
        internal static string frmTitleForgotPassword_aspxLabelUserNotFound {
            get {
                return ResourceManager.GetString("frmTitleForgotPassword_aspxLabelUserNotFound", resourceCulture);
            }
        }
        
        internal static string frmTitleForgotPassword_aspxMsgExceptionSendEmail {
            get {
                return ResourceManager.GetString("frmTitleForgotPassword_aspxMsgExceptionSendEmail", resourceCulture);
            }
        }
        
        internal static string frmTitleForgotPasswordRecovery_aspx_aspxMsgSmallPasssword {
            get {
                return ResourceManager.GetString("frmTitleForgotPasswordRecovery_aspx_aspxMsgSmallPasssword", resourceCulture);
            }
        }
        
        internal static string frmTitleForgotPasswordRecovery_aspxLabelRecoverIdNotFoundorInvalid {
            get {
                return ResourceManager.GetString("frmTitleForgotPasswordRecovery_aspxLabelRecoverIdNotFoundorInvalid", resourceCulture);
            }
        }
        
        internal static string frmTitleForgotPasswordRecovery_aspxLabelRecoveryTokenExpired {
            get {
                return ResourceManager.GetString("frmTitleForgotPasswordRecovery_aspxLabelRecoveryTokenExpired", resourceCulture);
            }
        }
        
        internal static string frmTitleForgotPasswordRecovery_aspxMsgPasswordsDoNotMatch {
            get {
                return ResourceManager.GetString("frmTitleForgotPasswordRecovery_aspxMsgPasswordsDoNotMatch", resourceCulture);
            }
        }
        
        internal static string frmTitleForgotPasswordRecovery_aspxMsgPasswordsSame {
            get {
                return ResourceManager.GetString("frmTitleForgotPasswordRecovery_aspxMsgPasswordsSame", resourceCulture);
            }
        }
        
        internal static string frmTitleForgotPasswordRecovery_aspxPleaseEnterYourNewCredentials {
            get {
                return ResourceManager.GetString("frmTitleForgotPasswordRecovery_aspxPleaseEnterYourNewCredentials", resourceCulture);
            }
        }
        
        internal static string frmTitleForgotPasswordRecovery_aspxURLParmsValidated {
            get {
                return ResourceManager.GetString("frmTitleForgotPasswordRecovery_aspxURLParmsValidated", resourceCulture);
            }
        }
        
        internal static string frmTitleGroupDetail_aspxLabelADAzureEndPoint {
            get {
                return ResourceManager.GetString("frmTitleGroupDetail_aspxLabelADAzureEndPoint", resourceCulture);
            }
        }
        
        internal static string frmTitleGroupDetail_aspxLabelADEndPoint {
            get {
                return ResourceManager.GetString("frmTitleGroupDetail_aspxLabelADEndPoint", resourceCulture);
            }
        }
        
        internal static string frmTitleGroupDetail_aspxLabelADGroupName {
            get {
                return ResourceManager.GetString("frmTitleGroupDetail_aspxLabelADGroupName", resourceCulture);
            }
        }
        
        internal static string frmTitleGroupDetail_aspxLabelDescription {
            get {
                return ResourceManager.GetString("frmTitleGroupDetail_aspxLabelDescription", resourceCulture);
            }
        }
        
        internal static string frmTitleGroupDetail_aspxLabelFilterByUser {
            get {
                return ResourceManager.GetString("frmTitleGroupDetail_aspxLabelFilterByUser", resourceCulture);
            }
        }
        
        internal static string frmTitleGroupDetail_aspxLabelGroupName {
            get {
                return ResourceManager.GetString("frmTitleGroupDetail_aspxLabelGroupName", resourceCulture);
            }
        }
    }
}
