namespace DalveVan {
    internal partial class SyleLioMessages {
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspx_aspxMsgErrorNoHtmlUsernameTag {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspx_aspxMsgErrorNoHtmlUsernameTag", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspx_aspxMsgErrorNoWebFormURL {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspx_aspxMsgErrorNoWebFormURL", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxbtnImportMetaData {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxbtnImportMetaData", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxbtnUploadMetaData {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxbtnUploadMetaData", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxbtnVerifyMetaData {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxbtnVerifyMetaData", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxdivAttributeSettings {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxdivAttributeSettings", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxdivIdpSettings {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxdivIdpSettings", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxdivSPSettings {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxdivSPSettings", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelAppStartOptions {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelAppStartOptions", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelAssertionLifetime {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelAssertionLifetime", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelDefaultCustomAppName {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelDefaultCustomAppName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelIdPIssuer {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelIdPIssuer", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelIdPIssuerConfig {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelIdPIssuerConfig", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSAML2CustomApplication {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSAML2CustomApplication", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSPACSURL {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSPACSURL", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSPAudience {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSPAudience", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSPIsser {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSPIsser", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSPLoginURL {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSPLoginURL", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSPLogoutBinding {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSPLogoutBinding", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSPLogoutReguiresSignedRequests {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSPLogoutReguiresSignedRequests", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSPLogoutURL {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSPLogoutURL", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSPSignLogoutResponse {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSPSignLogoutResponse", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSSOSubjectSource {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSSOSubjectSource", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSSOSubjectType {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelSSOSubjectType", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelTimeDays {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelTimeDays", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelTimeHours {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelTimeHours", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelTimeMinutes {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelTimeMinutes", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelTimeSeconds {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxLabelTimeSeconds", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxlblEnterMetaDataUrl {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxlblEnterMetaDataUrl", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxLinkSaml2SetupHelp {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxLinkSaml2SetupHelp", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxMsgErrorAppNameAlreadyInUse {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxMsgErrorAppNameAlreadyInUse", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxMsgErrorImportingMetaData {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxMsgErrorImportingMetaData", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxMsgErrorNoACS {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxMsgErrorNoACS", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxMsgErrorNoAppName {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxMsgErrorNoAppName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxMsgErrorNoAudience {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxMsgErrorNoAudience", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxMsgErrorNoIdpIssuer {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxMsgErrorNoIdpIssuer", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxMsgErrorNoRecordToUpdate {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxMsgErrorNoRecordToUpdate", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxMsgInvalidUsernameStartCharacters {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxMsgInvalidUsernameStartCharacters", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxMsgNoFileSpecified_aspx {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxMsgNoFileSpecified_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxMsgValidXmlFile {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxMsgValidXmlFile", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOApp_aspxTootTipIdPIssuerConfig {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOApp_aspxTootTipIdPIssuerConfig", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOAppAdd_aspx {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOAppAdd_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOAppUpdate_aspx {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOAppUpdate_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOWebApp_aspxButtonFreshPreview {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOWebApp_aspxButtonFreshPreview", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOWebApp_aspxButtonHidePreview {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOWebApp_aspxButtonHidePreview", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOWebApp_aspxButtonShowPreview {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOWebApp_aspxButtonShowPreview", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOWebApp_aspxLabelAppName {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOWebApp_aspxLabelAppName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOWebApp_aspxLabelAppScope {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOWebApp_aspxLabelAppScope", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOWebApp_aspxLabelAppType {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOWebApp_aspxLabelAppType", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOWebApp_aspxLabelFormName {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOWebApp_aspxLabelFormName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOWebApp_aspxLabelPasswordHtmlTag {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOWebApp_aspxLabelPasswordHtmlTag", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOWebApp_aspxLabelUsernameHtmlTag {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOWebApp_aspxLabelUsernameHtmlTag", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOWebApp_aspxLabelWebFormURL {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOWebApp_aspxLabelWebFormURL", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOWebApp_aspxpdivHtmlSettings {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOWebApp_aspxpdivHtmlSettings", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOWebAppAdd_aspx {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOWebAppAdd_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizePartnerSSOWebAppUpdate_aspx {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizePartnerSSOWebAppUpdate_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSMS_aspx {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSMS_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSMS_aspxLabelIvrFailure {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSMS_aspxLabelIvrFailure", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSMS_aspxLabelIvrMessage {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSMS_aspxLabelIvrMessage", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSMS_aspxLabelIvrSuccess {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSMS_aspxLabelIvrSuccess", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSMS_aspxLabelSMSActivateDevice {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSMS_aspxLabelSMSActivateDevice", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSMS_aspxLabelSMSCreateTransaction {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSMS_aspxLabelSMSCreateTransaction", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSMS_aspxLabelSMSServerLoginName {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSMS_aspxLabelSMSServerLoginName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSMS_aspxLabelSMSServerLoginPassword {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSMS_aspxLabelSMSServerLoginPassword", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSMS_aspxLabelSMSServerProvider {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSMS_aspxLabelSMSServerProvider", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSMS_aspxLabelSMSServerProviderSpecific1CellTrust {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSMS_aspxLabelSMSServerProviderSpecific1CellTrust", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSMS_aspxLabelSMSServerProviderSpecific1Twilio {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSMS_aspxLabelSMSServerProviderSpecific1Twilio", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSMS_aspxLabelSMSTwilioAuthToken {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSMS_aspxLabelSMSTwilioAuthToken", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSMS_aspxLabelSMSTwilioSID {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSMS_aspxLabelSMSTwilioSID", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSMS_aspxLabelSMSUpdateTransactionStatus {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSMS_aspxLabelSMSUpdateTransactionStatus", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSMS_aspxMsgInvalidCellPhone {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSMS_aspxMsgInvalidCellPhone", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSMS_aspxMsgInvalidMessageLength {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSMS_aspxMsgInvalidMessageLength", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspx {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxbtnDownLoadCert {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxbtnDownLoadCert", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxbtnHideCert {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxbtnHideCert", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxbtnRenewCert {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxbtnRenewCert", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxbtnShowCert {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxbtnShowCert", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxdivSecureSSOSettings {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxdivSecureSSOSettings", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxdivSSOApps {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxdivSSOApps", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxdivSSOSettings {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxdivSSOSettings", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxLabelAllowSSO {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxLabelAllowSSO", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxLabelLoginScreenLogo {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxLabelLoginScreenLogo", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxLabelRadiusIP {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxLabelRadiusIP", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxLabelRadiusSecret {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxLabelRadiusSecret", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxLabelSSOAllowChangePassword {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxLabelSSOAllowChangePassword", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxLabelSSOAllowSingleFactor {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxLabelSSOAllowSingleFactor", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxLabelSSOApplicationLibrary {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxLabelSSOApplicationLibrary", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxLabelSSOApplicationPolicies {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxLabelSSOApplicationPolicies", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxLabelSSOApplications {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxLabelSSOApplications", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxLabelSSOApplicationType {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxLabelSSOApplicationType", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxLabelThumbPrint {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxLabelThumbPrint", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxLabelVerisignEndpoint {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxLabelVerisignEndpoint", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxlbl1FAAEndPoint {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxlbl1FAAEndPoint", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxlbl1FAAEngine {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxlbl1FAAEngine", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxlbl2FAAEndPoint {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxlbl2FAAEndPoint", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxlbl2FAAEngine {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxlbl2FAAEngine", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxlblDialogMessage {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxlblDialogMessage", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxlblIdpMetaData {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxlblIdpMetaData", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxlblIdpName {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxlblIdpName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxlblSSOPublicCert {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxlblSSOPublicCert", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxlblStartIdp {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxlblStartIdp", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxMsgDirEndPointConnectionOk {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxMsgDirEndPointConnectionOk", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxMsgErrorNoRecordToUpdate {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxMsgErrorNoRecordToUpdate", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxMsgOpeningDownloadWindow {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxMsgOpeningDownloadWindow", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxMsgRadiusServerMissing {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxMsgRadiusServerMissing", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxMsgRadiusSharedSecret {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxMsgRadiusSharedSecret", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSettingsCustomizeSSO_aspxMsgUserEndPointMissing {
            get {
                return ResourceManager.GetString("frmTitleClientSettingsCustomizeSSO_aspxMsgUserEndPointMissing", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSetupWizard {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSetupWizard_aspxLabelCellPhone {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard_aspxLabelCellPhone", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSetupWizard_aspxLabelDeviceType {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard_aspxLabelDeviceType", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSetupWizard_aspxLabelDivAccountInfo {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard_aspxLabelDivAccountInfo", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSetupWizard_aspxLabelDomainName {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard_aspxLabelDomainName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSetupWizard_aspxLabelEmail {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard_aspxLabelEmail", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSetupWizard_aspxLabelEmailOptions {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard_aspxLabelEmailOptions", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSetupWizard_aspxLabelEmailPreview {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard_aspxLabelEmailPreview", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSetupWizard_aspxLabelFirstName {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard_aspxLabelFirstName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSetupWizard_aspxLabelLastName {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard_aspxLabelLastName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSetupWizard_aspxLabelLicenseType {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard_aspxLabelLicenseType", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSetupWizard_aspxLabelLoginName {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard_aspxLabelLoginName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSetupWizard_aspxLabelLoginPassword {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard_aspxLabelLoginPassword", resourceCulture);
            }
        }
    }
}
