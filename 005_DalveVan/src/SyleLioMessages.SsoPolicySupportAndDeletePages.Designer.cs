namespace DalveVan {
    internal partial class SyleLioMessages {
        
        internal static string frmTitleClientSetupWizard_aspxLabelName {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard_aspxLabelName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSetupWizard_aspxLabelUserInfo {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard_aspxLabelUserInfo", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSetupWizard_aspxMsgInvalidCAPCHA {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard_aspxMsgInvalidCAPCHA", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSetupWizard_aspxMsgInvalidCellPhone {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard_aspxMsgInvalidCellPhone", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSetupWizard_aspxMsgNoCellPhoneForSMS {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard_aspxMsgNoCellPhoneForSMS", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSetupWizard_aspxMsgNoDomain {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard_aspxMsgNoDomain", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSetupWizard_aspxMsgNoLoginName {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard_aspxMsgNoLoginName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSetupWizard_aspxMsgNoPartnerName {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard_aspxMsgNoPartnerName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSetupWizard_aspxMsgSendEmailFailed {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard_aspxMsgSendEmailFailed", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSetupWizard_aspxMsgSuccess {
            get {
                return ResourceManager.GetString("frmTitleClientSetupWizard_aspxMsgSuccess", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicies_aspx {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicies_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspx {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxdivAccessRestrictions {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxdivAccessRestrictions", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxdivAppsUserRestrictions {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxdivAppsUserRestrictions", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxdivIPRestrictions {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxdivIPRestrictions", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxdivPasswordStrength {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxdivPasswordStrength", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxdivPolicySettings {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxdivPolicySettings", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLabelAccessType {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLabelAccessType", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLabelAllowSingleFactor {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLabelAllowSingleFactor", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLabelAnyTime {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLabelAnyTime", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLabelAppPolicyEnforment {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLabelAppPolicyEnforment", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLabelDay {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLabelDay", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLabelDescription {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLabelDescription", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLabelEndTime {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLabelEndTime", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLabelFridayStartTime {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLabelFridayStartTime", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLabelIdentityType {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLabelIdentityType", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLabelIPValidate {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLabelIPValidate", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLabelMondayStartTime {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLabelMondayStartTime", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLabelName {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLabelName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLabelNoIPRestriction {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLabelNoIPRestriction", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLabelPolicyName {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLabelPolicyName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLabelRestrictIP {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLabelRestrictIP", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLabelSaturdayStartTime {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLabelSaturdayStartTime", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLabelStartTime {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLabelStartTime", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLabelSundayStartTime {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLabelSundayStartTime", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLabelThursdayStartTime {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLabelThursdayStartTime", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLabelTuedayStartTime {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLabelTuedayStartTime", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLabelWednesdayStartTime {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLabelWednesdayStartTime", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLablePolicyAllow {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLablePolicyAllow", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLablePolicyApps {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLablePolicyApps", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLablePolicyRoles {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLablePolicyRoles", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxLablePolicyUsers {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxLablePolicyUsers", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxlpdivRoleUsers {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxlpdivRoleUsers", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailAdd_aspxlpdivSettings {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailAdd_aspxlpdivSettings", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailUpdate_aspx {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailUpdate_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailUpdate_aspxMsgEnterIPValue {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailUpdate_aspxMsgEnterIPValue", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailUpdate_aspxMsgInvalidDateRange {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailUpdate_aspxMsgInvalidDateRange", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailUpdate_aspxMsgNoIPRange {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailUpdate_aspxMsgNoIPRange", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailUpdate_aspxMsgNoPolicyName {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailUpdate_aspxMsgNoPolicyName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailUpdate_aspxMsgNoPolicyNameInvalid {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailUpdate_aspxMsgNoPolicyNameInvalid", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailUpdate_aspxMsgNoRoleName {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailUpdate_aspxMsgNoRoleName", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailUpdate_aspxMsgNoRoleNameInvalid {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailUpdate_aspxMsgNoRoleNameInvalid", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailUpdate_aspxMsgPolicyNameAlreadyInUse {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailUpdate_aspxMsgPolicyNameAlreadyInUse", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailUpdate_aspxMsgRoleDescriptionToBig {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailUpdate_aspxMsgRoleDescriptionToBig", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSOPolicyDetailUpdate_aspxMsgRoleNameAlreadyInUse {
            get {
                return ResourceManager.GetString("frmTitleClientSSOPolicyDetailUpdate_aspxMsgRoleNameAlreadyInUse", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSORoleDetailAdd_aspx {
            get {
                return ResourceManager.GetString("frmTitleClientSSORoleDetailAdd_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSORoleDetailAdd_aspxLableRoleUsers {
            get {
                return ResourceManager.GetString("frmTitleClientSSORoleDetailAdd_aspxLableRoleUsers", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSORoleDetailLabelCopy_aspx {
            get {
                return ResourceManager.GetString("frmTitleClientSSORoleDetailLabelCopy_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSORoleDetailUpdate_aspx {
            get {
                return ResourceManager.GetString("frmTitleClientSSORoleDetailUpdate_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleClientSSORoles_aspx {
            get {
                return ResourceManager.GetString("frmTitleClientSSORoles_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleContactSupport_aspx {
            get {
                return ResourceManager.GetString("frmTitleContactSupport_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleContactSupport_aspxGeneralQuestion {
            get {
                return ResourceManager.GetString("frmTitleContactSupport_aspxGeneralQuestion", resourceCulture);
            }
        }
        
        internal static string frmTitleContactSupport_aspxHow2 {
            get {
                return ResourceManager.GetString("frmTitleContactSupport_aspxHow2", resourceCulture);
            }
        }
        
        internal static string frmTitleContactSupport_aspxLabelDescription {
            get {
                return ResourceManager.GetString("frmTitleContactSupport_aspxLabelDescription", resourceCulture);
            }
        }
        
        internal static string frmTitleContactSupport_aspxLabelEmail {
            get {
                return ResourceManager.GetString("frmTitleContactSupport_aspxLabelEmail", resourceCulture);
            }
        }
        
        internal static string frmTitleContactSupport_aspxLabelHelDeskEmail {
            get {
                return ResourceManager.GetString("frmTitleContactSupport_aspxLabelHelDeskEmail", resourceCulture);
            }
        }
        
        internal static string frmTitleContactSupport_aspxLabelPhone {
            get {
                return ResourceManager.GetString("frmTitleContactSupport_aspxLabelPhone", resourceCulture);
            }
        }
        
        internal static string frmTitleContactSupport_aspxLabelProblemArea {
            get {
                return ResourceManager.GetString("frmTitleContactSupport_aspxLabelProblemArea", resourceCulture);
            }
        }
        
        internal static string frmTitleContactSupport_aspxLabelQuickLinks {
            get {
                return ResourceManager.GetString("frmTitleContactSupport_aspxLabelQuickLinks", resourceCulture);
            }
        }
        
        internal static string frmTitleContactSupport_aspxLabelSendMessage {
            get {
                return ResourceManager.GetString("frmTitleContactSupport_aspxLabelSendMessage", resourceCulture);
            }
        }
        
        internal static string frmTitleContactSupport_aspxLabelSeverity {
            get {
                return ResourceManager.GetString("frmTitleContactSupport_aspxLabelSeverity", resourceCulture);
            }
        }
        
        internal static string frmTitleContactSupport_aspxLabelSupportSite {
            get {
                return ResourceManager.GetString("frmTitleContactSupport_aspxLabelSupportSite", resourceCulture);
            }
        }
        
        internal static string frmTitleContactSupport_aspxMajorSystemProblem {
            get {
                return ResourceManager.GetString("frmTitleContactSupport_aspxMajorSystemProblem", resourceCulture);
            }
        }
        
        internal static string frmTitleContactSupport_aspxMsgIssueReceived {
            get {
                return ResourceManager.GetString("frmTitleContactSupport_aspxMsgIssueReceived", resourceCulture);
            }
        }
        
        internal static string frmTitleContactSupport_aspxMsgNeedPhoneOrEmail {
            get {
                return ResourceManager.GetString("frmTitleContactSupport_aspxMsgNeedPhoneOrEmail", resourceCulture);
            }
        }
        
        internal static string frmTitleContactSupport_aspxMsgSendIssueError {
            get {
                return ResourceManager.GetString("frmTitleContactSupport_aspxMsgSendIssueError", resourceCulture);
            }
        }
        
        internal static string frmTitleContactSupport_aspxSystemProblem {
            get {
                return ResourceManager.GetString("frmTitleContactSupport_aspxSystemProblem", resourceCulture);
            }
        }
        
        internal static string frmTitleContactSupport_aspxTalkToSales {
            get {
                return ResourceManager.GetString("frmTitleContactSupport_aspxTalkToSales", resourceCulture);
            }
        }
        
        internal static string frmTitleCustomizeSSOAppAdd_aspx {
            get {
                return ResourceManager.GetString("frmTitleCustomizeSSOAppAdd_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleCustomizeSsoAppTemplate_aspx {
            get {
                return ResourceManager.GetString("frmTitleCustomizeSsoAppTemplate_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleCustomizeSSOAppUpdate_aspx {
            get {
                return ResourceManager.GetString("frmTitleCustomizeSSOAppUpdate_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleCustomizeSSOWebAppAdd_aspx {
            get {
                return ResourceManager.GetString("frmTitleCustomizeSSOWebAppAdd_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleCustomizeSSOWebAppTest_aspx {
            get {
                return ResourceManager.GetString("frmTitleCustomizeSSOWebAppTest_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleCustomizeSSOWebAppUpdate_aspx {
            get {
                return ResourceManager.GetString("frmTitleCustomizeSSOWebAppUpdate_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleDefault_aspxMsgADLoginFailed {
            get {
                return ResourceManager.GetString("frmTitleDefault_aspxMsgADLoginFailed", resourceCulture);
            }
        }
        
        internal static string frmTitleDefault_aspxMsgCompleteLoginWithSecondFactor {
            get {
                return ResourceManager.GetString("frmTitleDefault_aspxMsgCompleteLoginWithSecondFactor", resourceCulture);
            }
        }
        
        internal static string frmTitleDefault_aspxMsgDirectoryAuthEndPointNotSet {
            get {
                return ResourceManager.GetString("frmTitleDefault_aspxMsgDirectoryAuthEndPointNotSet", resourceCulture);
            }
        }
        
        internal static string frmTitleDefault_aspxMsgLoginFailedAccountUserMismatch {
            get {
                return ResourceManager.GetString("frmTitleDefault_aspxMsgLoginFailedAccountUserMismatch", resourceCulture);
            }
        }
        
        internal static string frmTitleDefault_aspxMsgLoginFailedAcctDisabled {
            get {
                return ResourceManager.GetString("frmTitleDefault_aspxMsgLoginFailedAcctDisabled", resourceCulture);
            }
        }
        
        internal static string frmTitleDefault_aspxMsgLoginNoTwoFactorLoginAuth {
            get {
                return ResourceManager.GetString("frmTitleDefault_aspxMsgLoginNoTwoFactorLoginAuth", resourceCulture);
            }
        }
        
        internal static string frmTitleDefault_aspxMsgLoginOK {
            get {
                return ResourceManager.GetString("frmTitleDefault_aspxMsgLoginOK", resourceCulture);
            }
        }
        
        internal static string frmTitleDefault_aspxMsgLogoffOK {
            get {
                return ResourceManager.GetString("frmTitleDefault_aspxMsgLogoffOK", resourceCulture);
            }
        }
        
        internal static string frmTitleDefault_aspxMsgPasswordResetRequiresAccount {
            get {
                return ResourceManager.GetString("frmTitleDefault_aspxMsgPasswordResetRequiresAccount", resourceCulture);
            }
        }
        
        internal static string frmTitleDefaultDomain_aspx {
            get {
                return ResourceManager.GetString("frmTitleDefaultDomain_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleDefaultDomain_aspxLabelDomain {
            get {
                return ResourceManager.GetString("frmTitleDefaultDomain_aspxLabelDomain", resourceCulture);
            }
        }
        
        internal static string frmTitleDefaultDomain_aspxMsgDomainNotEnabledForSSO {
            get {
                return ResourceManager.GetString("frmTitleDefaultDomain_aspxMsgDomainNotEnabledForSSO", resourceCulture);
            }
        }
        
        internal static string frmTitleDefaultDomain_aspxMsgInvalidDomain {
            get {
                return ResourceManager.GetString("frmTitleDefaultDomain_aspxMsgInvalidDomain", resourceCulture);
            }
        }
        
        internal static string frmTitleDefaultDomain_aspxMsgInvalidDomain2 {
            get {
                return ResourceManager.GetString("frmTitleDefaultDomain_aspxMsgInvalidDomain2", resourceCulture);
            }
        }
        
        internal static string frmTitleDefaultDomain_aspxMsgInvalidDomainAudit {
            get {
                return ResourceManager.GetString("frmTitleDefaultDomain_aspxMsgInvalidDomainAudit", resourceCulture);
            }
        }
        
        internal static string frmTitleDefaultDomain_aspxMsgInvalidDomainAuditIpException {
            get {
                return ResourceManager.GetString("frmTitleDefaultDomain_aspxMsgInvalidDomainAuditIpException", resourceCulture);
            }
        }
        
        internal static string frmTitleDefaultDomain_aspxMsgInvalidDomainToken {
            get {
                return ResourceManager.GetString("frmTitleDefaultDomain_aspxMsgInvalidDomainToken", resourceCulture);
            }
        }
        
        internal static string frmTitleDefaultDomain_aspxMsgLicenseHostIsNotValid {
            get {
                return ResourceManager.GetString("frmTitleDefaultDomain_aspxMsgLicenseHostIsNotValid", resourceCulture);
            }
        }
        
        internal static string frmTitleDefaultDomain_aspxMsgLicenseHostIsNotValidNoUserData {
            get {
                return ResourceManager.GetString("frmTitleDefaultDomain_aspxMsgLicenseHostIsNotValidNoUserData", resourceCulture);
            }
        }
        
        internal static string frmTitleDefaultDomain_aspxMsgLicenseHostIsNotValidNoUserDataEvaluation {
            get {
                return ResourceManager.GetString("frmTitleDefaultDomain_aspxMsgLicenseHostIsNotValidNoUserDataEvaluation", resourceCulture);
            }
        }
        
        internal static string frmTitleDefaultDomain_aspxMsgNoDomainSpecificedAudit {
            get {
                return ResourceManager.GetString("frmTitleDefaultDomain_aspxMsgNoDomainSpecificedAudit", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteAudit {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteAudit", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteAuditAllLabelPageHeader {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteAuditAllLabelPageHeader", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteAuditCurrentLabelPageHeader {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteAuditCurrentLabelPageHeader", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteAuditLabelPageHeader {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteAuditLabelPageHeader", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteAuditsLabelPageHeader {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteAuditsLabelPageHeader", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteBatch {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteBatch", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteBatchLabelDeleteDevices {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteBatchLabelDeleteDevices", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteBatchLabelDeleteGroups {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteBatchLabelDeleteGroups", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteBatchLabelPageHeader {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteBatchLabelPageHeader", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteClient {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteClient", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteClientLabelPageHeader {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteClientLabelPageHeader", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteDevice {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteDevice", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteDeviceLabelPageHeader {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteDeviceLabelPageHeader", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteDevicesLabelPageHeader {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteDevicesLabelPageHeader", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteFidoApp {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteFidoApp", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteFidoAppLabelPageHeader {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteFidoAppLabelPageHeader", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteGroup {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteGroup", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteGroupLabelPageHeader {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteGroupLabelPageHeader", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeletePartnerUser {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeletePartnerUser", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeletePartnerUserLabelPageHeader {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeletePartnerUserLabelPageHeader", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteSSOPolicy {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteSSOPolicy", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteSSOPolicyLabelPageHeader {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteSSOPolicyLabelPageHeader", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteSSORole {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteSSORole", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteSSORoleLabelPageHeader {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteSSORoleLabelPageHeader", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteUser {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteUser", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxDeleteUserLabelPageHeader {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxDeleteUserLabelPageHeader", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxLabelConfirm {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxLabelConfirm", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxLabelConfirmDeleteObject {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxLabelConfirmDeleteObject", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxLabelConfirmMultiples {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxLabelConfirmMultiples", resourceCulture);
            }
        }
        
        internal static string frmTitleDeleteItem_aspxLabelDeleteAudit {
            get {
                return ResourceManager.GetString("frmTitleDeleteItem_aspxLabelDeleteAudit", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceAssign_aspx {
            get {
                return ResourceManager.GetString("frmTitleDeviceAssign_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleDeviceAssign_aspxButtonAssign {
            get {
                return ResourceManager.GetString("frmTitleDeviceAssign_aspxButtonAssign", resourceCulture);
            }
        }
    }
}
