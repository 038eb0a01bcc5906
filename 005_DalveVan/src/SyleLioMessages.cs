/*
 * Exposes localized text as read-only static string properties of SyleLioMessages, for use
 * anywhere in the assembly. Each property hands a fixed key to ResourceManager.GetString together
 * with resourceCulture and returns the result. Nothing is cached, so every read performs a fresh
 * lookup, and the text reflects the resource data and the value of resourceCulture at that moment.
 * In every property the key literal matches the property name character for character, so callers
 * bind to a compile-time name while the lookup depends on the string. The properties share only
 * ResourceManager and resourceCulture, so they can be read in any order.
 */
namespace DalveVan
{
    /// <summary>
    /// SyleLioMessages Class
    /// </summary>
    internal partial class SyleLioMessages
    {
        /// <summary>
        /// Read-only accessor for one entry used by the second import step. The literal passed to
        /// GetString equals this property's name, so renaming the property without also renaming
        /// the key makes it ask for an entry that the resources may not hold.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart2_aspxMsgDupColumn
        {
            // There is no setter, so callers cannot change the text through this class. Only the
            // resource data and resourceCulture decide what the getter yields.
            get
            {
                // resourceCulture is passed on every call, so all properties in the class resolve
                // against the same culture value at any given moment. Changing that value changes
                // what later reads return, but not what earlier callers already hold.
                return ResourceManager.GetString("frmTitlePartnerUserImportPart2_aspxMsgDupColumn", resourceCulture);
            }
        }
        
        /// <summary>
        /// A key of its own, separate from the Info2 key below. The two are looked up
        /// independently, so each must exist in the resources under its exact spelling.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart2_aspxMsgImportInfo
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart2_aspxMsgImportInfo", resourceCulture);
            }
        }
        
        /// <summary>
        /// The trailing 2 is part of the key, not an index or a format argument. GetString treats
        /// it as a different entry from ImportInfo.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart2_aspxMsgImportInfo2
        {
            get
            {
                // Like every getter here, this runs the lookup again on each read. A caller that
                // needs the text many times, such as inside a loop over rows, can store it in a
                // local instead of repeating the lookup.
                return ResourceManager.GetString("frmTitlePartnerUserImportPart2_aspxMsgImportInfo2", resourceCulture);
            }
        }
        
        /// <summary>
        /// Lookup for the third entry under the Part2 prefix. It follows the same page-prefix plus
        /// Msg naming used by the keys above it.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart2_aspxMsgLoginUserNameMissing
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart2_aspxMsgLoginUserNameMissing", resourceCulture);
            }
        }
        
        /// <summary>
        /// The bare page key, with no Label or Msg suffix, heads the group of Part3 entries. Its
        /// siblings extend this same prefix with a suffix, so the bare key and the suffixed keys
        /// are all separate resource entries.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart3_aspx
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart3_aspx", resourceCulture);
            }
        }
        
        /// <summary>
        /// Part3 label entry. Its key is the page prefix followed by Label and a short name, the
        /// same scheme used throughout this block.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart3_aspxLabelAssignToUserGroup
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart3_aspxLabelAssignToUserGroup", resourceCulture);
            }
        }
        
        /// <summary>
        /// The lower-case chk inside the key is part of the literal. It must match the resource
        /// entry exactly as written here and in the property name.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart3_aspxLabelchkSendNotification
        {
            get
            {
                // Only the string literal reaches GetString; the property name plays no part at
                // run time. Keeping the two identical is what lets a reader find the resource
                // entry from a call site.
                return ResourceManager.GetString("frmTitlePartnerUserImportPart3_aspxLabelchkSendNotification", resourceCulture);
            }
        }
        
        /// <summary>
        /// A separate label key within the Part3 options group. It needs its own resource entry and
        /// shares no text with the other Part3 labels.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart3_aspxLabelCommitWithErrors
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart3_aspxLabelCommitWithErrors", resourceCulture);
            }
        }
        
        /// <summary>
        /// Reads one Part3 label with the same shared culture argument as the others. Nothing here
        /// depends on any earlier property having been read.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart3_aspxLabelCreateGroup
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart3_aspxLabelCreateGroup", resourceCulture);
            }
        }
        
        /// <summary>
        /// The longest Part3 label key. Like the others, it is sent unchanged as a single literal
        /// to GetString.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart3_aspxLabelCreateSoftDevicesForUsers
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart3_aspxLabelCreateSoftDevicesForUsers", resourceCulture);
            }
        }
        
        /// <summary>
        /// Label key for the options heading of the Part3 page. It is an independent entry, not a
        /// prefix of the other option keys.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart3_aspxLabelImportOptions
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart3_aspxLabelImportOptions", resourceCulture);
            }
        }
        
        /// <summary>
        /// Label entry in the same Part3 group. Its value is whatever the resources hold for this
        /// key under resourceCulture.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart3_aspxLabelMergeDuplicateUsers
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart3_aspxLabelMergeDuplicateUsers", resourceCulture);
            }
        }
        
        /// <summary>
        /// Label key within the Part3 notification entries. It is looked up separately from the
        /// SendNotification label above.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart3_aspxLabelNotificationDeliveryMethod
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart3_aspxLabelNotificationDeliveryMethod", resourceCulture);
            }
        }
        
        /// <summary>
        /// The SendAccountLoginInfo and SendDeviceActivationInfo labels have distinct keys. Each
        /// one resolves on its own.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart3_aspxLabelSendAccountLoginInfo
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart3_aspxLabelSendAccountLoginInfo", resourceCulture);
            }
        }
        
        /// <summary>
        /// Device-activation label for Part3. It uses the same lookup pattern as every other
        /// accessor in the class.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart3_aspxLabelSendDeviceActivationInfo
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart3_aspxLabelSendDeviceActivationInfo", resourceCulture);
            }
        }
        
        /// <summary>
        /// Label entry for the notifications section of Part3. It uses the standard prefix plus
        /// Label form.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart3_aspxLabelUserNotifications
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart3_aspxLabelUserNotifications", resourceCulture);
            }
        }
        
        /// <summary>
        /// The first of two Msg keys about the window in Part3. It is distinct from
        /// MsgWindowToosmall below.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart3_aspxMsgWindowSizeInvalid
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart3_aspxMsgWindowSizeInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key keeps the exact spelling Toosmall, including its letter case. The property name
        /// and the literal must stay identical for a caller to reach this entry.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart3_aspxMsgWindowToosmall
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart3_aspxMsgWindowToosmall", resourceCulture);
            }
        }


        /// <summary>
        /// Bare page key for Part4, the summary step. The Label and Msg entries that follow extend
        /// this prefix.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart4_aspx
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart4_aspx", resourceCulture);
            }
        }
        
        /// <summary>
        /// A Button entry, the only one under the Part4 prefix. It follows the same lookup as the
        /// label keys.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart4_aspxButtonViewLog
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart4_aspxButtonViewLog", resourceCulture);
            }
        }
        
        /// <summary>
        /// Label key for the summary section of Part4. It is an independent resource entry.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart4_aspxLabelDivImportSummary
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart4_aspxLabelDivImportSummary", resourceCulture);
            }
        }
        
        /// <summary>
        /// The first of three email count labels: ErrorCount, MissingCount and SuccessCount. Each
        /// has its own key and lookup.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart4_aspxLabelEmailErrorCount
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart4_aspxLabelEmailErrorCount", resourceCulture);
            }
        }
        
        /// <summary>
        /// Second email count label. It has the same shape as the other two, with a different key.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart4_aspxLabelEmailMissingCount
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart4_aspxLabelEmailMissingCount", resourceCulture);
            }
        }
        
        /// <summary>
        /// Third email count label. It is resolved with the same resourceCulture as its siblings.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart4_aspxLabelEmailSuccessCount
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart4_aspxLabelEmailSuccessCount", resourceCulture);
            }
        }
        
        /// <summary>
        /// The repeated Time is part of both the property name and the key. Any edit to one must be
        /// made to the other, or the lookup will no longer match the resource entry.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart4_aspxLabelEndTimeTime
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart4_aspxLabelEndTimeTime", resourceCulture);
            }
        }
        
        /// <summary>
        /// Part4 label entry read through the shared lookup.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart4_aspxLabelFileName
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart4_aspxLabelFileName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Label key for the error log section of Part4. It is distinct from the ButtonViewLog
        /// entry above.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart4_aspxLabelImportErrorLog
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart4_aspxLabelImportErrorLog", resourceCulture);
            }
        }
        
        /// <summary>
        /// LabelMsgRecordsAdded and the later MsgRecordsAdded are two separate keys. Choosing the
        /// wrong property returns the other entry's text, not an error.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart4_aspxLabelMsgRecordsAdded
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart4_aspxLabelMsgRecordsAdded", resourceCulture);
            }
        }
        
        /// <summary>
        /// Label entry for the count of added records. It sits beside the Updated and WithErrors
        /// labels below.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart4_aspxLabelRecordsAdded
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart4_aspxLabelRecordsAdded", resourceCulture);
            }
        }
        
        /// <summary>
        /// Label for the count of updated records. It is a separate key from RecordsAdded.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart4_aspxLabelRecordsUpdated
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart4_aspxLabelRecordsUpdated", resourceCulture);
            }
        }
        
        /// <summary>
        /// Label for the count of records with errors. It is looked up like the other count labels.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart4_aspxLabelRecordsWithErrors
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart4_aspxLabelRecordsWithErrors", resourceCulture);
            }
        }
        
        /// <summary>
        /// StartTime label. Its companion end-time entry is the EndTimeTime key above.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart4_aspxLabelStartTime
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart4_aspxLabelStartTime", resourceCulture);
            }
        }
        
        /// <summary>
        /// Status label entry under the Part4 prefix.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart4_aspxLabelStatus
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart4_aspxLabelStatus", resourceCulture);
            }
        }
        
        /// <summary>
        /// Label for the total record count in the Part4 summary.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart4_aspxLabelTotalRecords
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart4_aspxLabelTotalRecords", resourceCulture);
            }
        }
        
        /// <summary>
        /// MsgAllRecordsAdded is distinct from MsgRecordsAdded below. The two entries may carry
        /// different text.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart4_aspxMsgAllRecordsAdded
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart4_aspxMsgAllRecordsAdded", resourceCulture);
            }
        }
        
        /// <summary>
        /// Msg key without the Label segment. It differs from the LabelMsgRecordsAdded entry above
        /// and must not be confused with it.
        /// </summary>
        internal static string frmTitlePartnerUserImportPart4_aspxMsgRecordsAdded
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserImportPart4_aspxMsgRecordsAdded", resourceCulture);
            }
        }

        /// <summary>
        /// Starts the keys for the PartnerUsers page, whose prefix lacks the Import segment. The
        /// Button, Label and Msg suffixes follow the same scheme as the import pages.
        /// </summary>
        internal static string frmTitlePartnerUsers_aspxButtonDeleteCheckedItems
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUsers_aspxButtonDeleteCheckedItems", resourceCulture);
            }
        }
        
        /// <summary>
        /// First of the filter labels for the partner user list. FilterUserRole, FilterUsers and
        /// FilterVIP each resolve on their own.
        /// </summary>
        internal static string frmTitlePartnerUsers_aspxLabelFilterUserRole
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUsers_aspxLabelFilterUserRole", resourceCulture);
            }
        }
        
        internal static string frmTitlePartnerUsers_aspxLabelFilterUsers
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUsers_aspxLabelFilterUsers", resourceCulture);
            }
        }
        
        /// <summary>
        /// The upper-case VIP is part of the key literal and must match the resource entry exactly.
        /// </summary>
        internal static string frmTitlePartnerUsers_aspxLabelFilterVIP
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUsers_aspxLabelFilterVIP", resourceCulture);
            }
        }
        
        /// <summary>
        /// Label entry for resetting the filters, in the same group.
        /// </summary>
        internal static string frmTitlePartnerUsers_aspxLabelResetFilters
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUsers_aspxLabelResetFilters", resourceCulture);
            }
        }
        
        /// <summary>
        /// Msg entry under the PartnerUsers prefix. The returned text comes only from the
        /// resources; this class adds no logic around when it is shown.
        /// </summary>
        internal static string frmTitlePartnerUsers_aspxMsgCannotDeleteYourself
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUsers_aspxMsgCannotDeleteYourself", resourceCulture);
            }
        }
        
        /// <summary>
        /// The only entry here under the PartnerUserSetupWizard prefix.
        /// </summary>
        internal static string frmTitlePartnerUserSetupWizard_aspxMsgInvalidEmail
        {
            get
            {
                return ResourceManager.GetString("frmTitlePartnerUserSetupWizard_aspxMsgInvalidEmail", resourceCulture);
            }
        }
        
        /// <summary>
        /// A key with no page segment at all. Its value is returned as stored; this class does not
        /// join it to any other title.
        /// </summary>
        internal static string frmTitlePrefix
        {
            get
            {
                return ResourceManager.GetString("frmTitlePrefix", resourceCulture);
            }
        }
        
        /// <summary>
        /// Bare page key for the search page.
        /// </summary>
        internal static string frmTitleSearch_aspx
        {
            get
            {
                return ResourceManager.GetString("frmTitleSearch_aspx", resourceCulture);
            }
        }
        
        /// <summary>
        /// Bare key for the SSOApps page, followed by its div and Msg entries.
        /// </summary>
        internal static string frmTitleSSOApps_aspx
        {
            get
            {
                return ResourceManager.GetString("frmTitleSSOApps_aspx", resourceCulture);
            }
        }
        
        /// <summary>
        /// A div entry whose key runs the element name directly onto the page prefix, with no Label
        /// segment.
        /// </summary>
        internal static string frmTitleSSOApps_aspxdivSSOApps
        {
            get
            {
                return ResourceManager.GetString("frmTitleSSOApps_aspxdivSSOApps", resourceCulture);
            }
        }
        
        /// <summary>
        /// Second div entry for SSOApps, a separate key from divSSOApps.
        /// </summary>
        internal static string frmTitleSSOApps_aspxdivSSOSystemAppTemplate
        {
            get
            {
                return ResourceManager.GetString("frmTitleSSOApps_aspxdivSSOSystemAppTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        /// Msg entry for the SSOApps page.
        /// </summary>
        internal static string frmTitleSSOApps_aspxMsgCannotFindApp
        {
            get
            {
                return ResourceManager.GetString("frmTitleSSOApps_aspxMsgCannotFindApp", resourceCulture);
            }
        }
        
        /// <summary>
        /// Bare page key for the terms of use page.
        /// </summary>
        internal static string frmTitleTermsOfUse_aspx
        {
            get
            {
                return ResourceManager.GetString("frmTitleTermsOfUse_aspx", resourceCulture);
            }
        }
        
        /// <summary>
        /// Bare key for the UpdateLicense page. Label, Msg and div entries follow under the same
        /// prefix.
        /// </summary>
        internal static string frmTitleUpdateLicense_aspx
        {
            get
            {
                return ResourceManager.GetString("frmTitleUpdateLicense_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleUpdateLicense_aspxLabelLicenseFile
        {
            get
            {
                return ResourceManager.GetString("frmTitleUpdateLicense_aspxLabelLicenseFile", resourceCulture);
            }
        }
        
        /// <summary>
        /// This entry and the NoLicenseFile entry below both carry LabelMsg in their keys. Both
        /// segments must stay exactly as written.
        /// </summary>
        internal static string frmTitleUpdateLicense_aspxLabelMsgInvalidLicenseFile
        {
            get
            {
                return ResourceManager.GetString("frmTitleUpdateLicense_aspxLabelMsgInvalidLicenseFile", resourceCulture);
            }
        }
        
        internal static string frmTitleUpdateLicense_aspxLabelMsgNoLicenseFile
        {
            get
            {
                return ResourceManager.GetString("frmTitleUpdateLicense_aspxLabelMsgNoLicenseFile", resourceCulture);
            }
        }
        
        /// <summary>
        /// The first of three host-check messages: IsNotValid, IsNotValidNoUserData and IsValid.
        /// Each key is independent, and none is derived from another at run time.
        /// </summary>
        internal static string frmTitleUpdateLicense_aspxMsgLicenseHostIsNotValid
        {
            get
            {
                return ResourceManager.GetString("frmTitleUpdateLicense_aspxMsgLicenseHostIsNotValid", resourceCulture);
            }
        }

        /// <summary>
        /// The longer variant with the NoUserData suffix. It is a different entry from the plain
        /// IsNotValid key above.
        /// </summary>
        internal static string frmTitleUpdateLicense_aspxMsgLicenseHostIsNotValidNoUserData
        {
            get
            {
                return ResourceManager.GetString("frmTitleUpdateLicense_aspxMsgLicenseHostIsNotValidNoUserData", resourceCulture);
            }
        }

        /// <summary>
        /// Counterpart message for a valid host, with its own resource entry.
        /// </summary>
        internal static string frmTitleUpdateLicense_aspxMsgLicenseHostIsValid
        {
            get
            {
                return ResourceManager.GetString("frmTitleUpdateLicense_aspxMsgLicenseHostIsValid", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key reads aspxpdiv, with a p before div, unlike the SSOApps div keys. It must match
        /// the resource entry exactly.
        /// </summary>
        internal static string frmTitleUpdateLicense_aspxpdivLicdetails
        {
            get
            {
                return ResourceManager.GetString("frmTitleUpdateLicense_aspxpdivLicdetails", resourceCulture);
            }
        }
        
        /// <summary>
        /// The keys starting frmTitleUserDetail and frmTitleUsersDetail differ only by the letter
        /// s. They are separate entries.
        /// </summary>
        internal static string frmTitleUserDetailAdd_aspx
        {
            get
            {
                return ResourceManager.GetString("frmTitleUserDetailAdd_aspx", resourceCulture);
            }
        }
        
        /// <summary>
        /// Bare page key for deleting a user.
        /// </summary>
        internal static string frmTitleUserDetailDelete_aspx
        {
            get
            {
                return ResourceManager.GetString("frmTitleUserDetailDelete_aspx", resourceCulture);
            }
        }
        
        /// <summary>
        /// Bare page key for updating a user, under the singular User prefix. It is separate from
        /// the plural UsersDetailUpdate key further down.
        /// </summary>
        internal static string frmTitleUserDetailUpdate_aspx
        {
            get
            {
                return ResourceManager.GetString("frmTitleUserDetailUpdate_aspx", resourceCulture);
            }
        }
        
        internal static string frmTitleUsers_aspx
        {
            get
            {
                return ResourceManager.GetString("frmTitleUsers_aspx", resourceCulture);
            }
        }
        
        /// <summary>
        /// Bare key under the plural Users prefix. The label entries that follow use this plural
        /// form.
        /// </summary>
        internal static string frmTitleUsersDetailAdd_aspx
        {
            get
            {
                return ResourceManager.GetString("frmTitleUsersDetailAdd_aspx", resourceCulture);
            }
        }
        
        /// <summary>
        /// First label under the UsersDetailAdd prefix. The keys up to LabelUpdateBy share this
        /// prefix.
        /// </summary>
        internal static string frmTitleUsersDetailAdd_aspxLabelCreatedOn
        {
            get
            {
                return ResourceManager.GetString("frmTitleUsersDetailAdd_aspxLabelCreatedOn", resourceCulture);
            }
        }
        
        internal static string frmTitleUsersDetailAdd_aspxLabelEmail
        {
            get
            {
                return ResourceManager.GetString("frmTitleUsersDetailAdd_aspxLabelEmail", resourceCulture);
            }
        }
        
        internal static string frmTitleUsersDetailAdd_aspxLabelFirstName
        {
            get
            {
                return ResourceManager.GetString("frmTitleUsersDetailAdd_aspxLabelFirstName", resourceCulture);
            }
        }
        
        internal static string frmTitleUsersDetailAdd_aspxLabelLastName
        {
            get
            {
                return ResourceManager.GetString("frmTitleUsersDetailAdd_aspxLabelLastName", resourceCulture);
            }
        }
        
        internal static string frmTitleUsersDetailAdd_aspxLabelLastUpdated
        {
            get
            {
                return ResourceManager.GetString("frmTitleUsersDetailAdd_aspxLabelLastUpdated", resourceCulture);
            }
        }
        
        internal static string frmTitleUsersDetailAdd_aspxLabelLoginName
        {
            get
            {
                return ResourceManager.GetString("frmTitleUsersDetailAdd_aspxLabelLoginName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A label key for a field caption. The getter returns only the resource text and touches
        /// no other data.
        /// </summary>
        internal static string frmTitleUsersDetailAdd_aspxLabelLoginPassword
        {
            get
            {
                return ResourceManager.GetString("frmTitleUsersDetailAdd_aspxLabelLoginPassword", resourceCulture);
            }
        }
        
        /// <summary>
        /// Last of the UsersDetailAdd labels.
        /// </summary>
        internal static string frmTitleUsersDetailAdd_aspxLabelUpdateBy
        {
            get
            {
                return ResourceManager.GetString("frmTitleUsersDetailAdd_aspxLabelUpdateBy", resourceCulture);
            }
        }
        
        /// <summary>
        /// Plural-prefix update page key, distinct from frmTitleUserDetailUpdate_aspx above.
        /// </summary>
        internal static string frmTitleUsersDetailUpdate_aspx
        {
            get
            {
                return ResourceManager.GetString("frmTitleUsersDetailUpdate_aspx", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the GEN_ keys, which carry no page prefix and are read the same way.
        /// </summary>
        internal static string GEN_ButtonActivateDevice
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonActivateDevice", resourceCulture);
            }
        }
        
        /// <summary>
        /// GEN_ButtonAdd and GEN_ButtonAddAccount are separate entries. The shorter key is not a
        /// prefix match for the longer one.
        /// </summary>
        internal static string GEN_ButtonAdd
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonAdd", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonAddAccount
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonAddAccount", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonAddAppId
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonAddAppId", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key spells AdSync with a lower-case d. Letter case in these literals must match the
        /// resource entries as stored.
        /// </summary>
        internal static string GEN_ButtonAdSync
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonAdSync", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonCancel
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonCancel", resourceCulture);
            }
        }
        
        /// <summary>
        /// GEN_ButtonCheckOTP and GEN_ButtonVerifyOtp further down are two keys with different
        /// wording and casing. Each has its own entry.
        /// </summary>
        internal static string GEN_ButtonCheckOTP
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonCheckOTP", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonClear
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonClear", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonClose
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonClose", resourceCulture);
            }
        }

        /// <summary>
        /// GEN_ButtonDelete and GEN_ButtonDeleteAppId are separate lookups.
        /// </summary>
        internal static string GEN_ButtonDelete
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonDelete", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonDeleteAppId
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonDeleteAppId", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonDuplicateDevices
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonDuplicateDevices", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonEdit
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonEdit", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonEmailTokenActivation
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonEmailTokenActivation", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonFilter
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonFilter", resourceCulture);
            }
        }
        
        /// <summary>
        /// Button entry read through the same unchanging lookup as the rest.
        /// </summary>
        internal static string GEN_ButtonGetTempPassword
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonGetTempPassword", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonHide
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonHide", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonImport
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonImport", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonLogin
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonLogin", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonLogoff
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonLogoff", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonNew
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonNew", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonNext
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonNext", resourceCulture);
            }
        }
        
        /// <summary>
        /// The upper-case OK is part of the literal.
        /// </summary>
        internal static string GEN_ButtonOK
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonOK", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonPaste
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonPaste", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonPrint
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonPrint", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonRegister
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonRegister", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonReset
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonReset", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonResetToken
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonResetToken", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonSaveChanges
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonSaveChanges", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonSendEmail
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonSendEmail", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonSendLogin
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonSendLogin", resourceCulture);
            }
        }
        
        /// <summary>
        /// GEN_ButtonSetDefault and GEN_ButtonSetDefaults below differ only by a trailing s. They
        /// are two distinct resource entries.
        /// </summary>
        internal static string GEN_ButtonSetDefault
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonSetDefault", resourceCulture);
            }
        }
        
        /// <summary>
        /// The plural variant, looked up on its own.
        /// </summary>
        internal static string GEN_ButtonSetDefaults
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonSetDefaults", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonShow
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonShow", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonSynchronize
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonSynchronize", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonUpdate
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonUpdate", resourceCulture);
            }
        }
        
        internal static string GEN_ButtonUpload
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonUpload", resourceCulture);
            }
        }
        
        /// <summary>
        /// GEN_ButtonVerifyLicense button entry.
        /// </summary>
        internal static string GEN_ButtonVerifyLicense
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonVerifyLicense", resourceCulture);
            }
        }
        
        /// <summary>
        /// VerifyOtp uses mixed case, unlike CheckOTP above. Each literal matches its own property
        /// name.
        /// </summary>
        internal static string GEN_ButtonVerifyOtp
        {
            get
            {
                return ResourceManager.GetString("GEN_ButtonVerifyOtp", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the GEN_Data message keys, which are not tied to any page.
        /// </summary>
        internal static string GEN_DataAddedSuccessfully
        {
            get
            {
                return ResourceManager.GetString("GEN_DataAddedSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        /// An all-upper-case key. Keys in this class follow no single casing rule, so each must be
        /// copied exactly.
        /// </summary>
        internal static string GEN_DATABASE_ERROR
        {
            get
            {
                return ResourceManager.GetString("GEN_DATABASE_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        /// DataDeletedSuccessfully, DataDeleteSuccessfully and DataTypeDeleteSuccessfully are three
        /// separate keys. Picking the wrong property returns another entry's text without any
        /// error.
        /// </summary>
        internal static string GEN_DataDeletedSuccessfully
        {
            get
            {
                return ResourceManager.GetString("GEN_DataDeletedSuccessfully", resourceCulture);
            }
        }
        
        internal static string GEN_DataDeleteProcessed
        {
            get
            {
                return ResourceManager.GetString("GEN_DataDeleteProcessed", resourceCulture);
            }
        }
        
        /// <summary>
        /// The form without the d, a separate entry from DataDeletedSuccessfully above.
        /// </summary>
        internal static string GEN_DataDeleteSuccessfully
        {
            get
            {
                return ResourceManager.GetString("GEN_DataDeleteSuccessfully", resourceCulture);
            }
        }
        
        internal static string GEN_DataPasswordUpdatedSuccessfully
        {
            get
            {
                return ResourceManager.GetString("GEN_DataPasswordUpdatedSuccessfully", resourceCulture);
            }
        }
        
        /// <summary>
        /// A third delete message, also with its own key.
        /// </summary>
        internal static string GEN_DataTypeDeleteSuccessfully
        {
            get
            {
                return ResourceManager.GetString("GEN_DataTypeDeleteSuccessfully", resourceCulture);
            }
        }
        
        internal static string GEN_DataUpdatedSuccessfully
        {
            get
            {
                return ResourceManager.GetString("GEN_DataUpdatedSuccessfully", resourceCulture);
            }
        }
        
        internal static string GEN_DeleteSelected
        {
            get
            {
                return ResourceManager.GetString("GEN_DeleteSelected", resourceCulture);
            }
        }
        
        /// <summary>
        /// Generic required-field entry, shared across pages because it carries no page prefix.
        /// </summary>
        internal static string GEN_FieldRequired
        {
            get
            {
                return ResourceManager.GetString("GEN_FieldRequired", resourceCulture);
            }
        }
        
        /// <summary>
        /// First of the five GEN_LABEL_ICON_ keys, which all use upper case. ATTENTION, INFO,
        /// SEVERE, SUCCESS and WARNING each resolve independently.
        /// </summary>
        internal static string GEN_LABEL_ICON_ATTENTION
        {
            get
            {
                return ResourceManager.GetString("GEN_LABEL_ICON_ATTENTION", resourceCulture);
            }
        }
        
        internal static string GEN_LABEL_ICON_INFO
        {
            get
            {
                return ResourceManager.GetString("GEN_LABEL_ICON_INFO", resourceCulture);
            }
        }
        
        internal static string GEN_LABEL_ICON_SEVERE
        {
            get
            {
                return ResourceManager.GetString("GEN_LABEL_ICON_SEVERE", resourceCulture);
            }
        }
        
        /// <summary>
        /// Icon label entry in the same upper-case group.
        /// </summary>
        internal static string GEN_LABEL_ICON_SUCCESS
        {
            get
            {
                return ResourceManager.GetString("GEN_LABEL_ICON_SUCCESS", resourceCulture);
            }
        }
        
        internal static string GEN_LABEL_ICON_WARNING
        {
            get
            {
                return ResourceManager.GetString("GEN_LABEL_ICON_WARNING", resourceCulture);
            }
        }

        /// <summary>
        /// Start of the GEN_Label keys, which use mixed case.
        /// </summary>
        internal static string GEN_LabelAccount
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAccount", resourceCulture);
            }
        }
        
        /// <summary>
        /// GEN_LabelAdAllUsers and GEN_LabelAllUsers further down are separate keys. Dropping the
        /// Ad segment reaches a different entry.
        /// </summary>
        internal static string GEN_LabelAdAllUsers
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAdAllUsers", resourceCulture);
            }
        }
        
        /// <summary>
        /// ADAuth is upper case while AdCustom and AdGroup below use Ad. The spelling in each
        /// literal must be kept as written.
        /// </summary>
        internal static string GEN_LabelADAuth
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelADAuth", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAdCustom
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAdCustom", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAdGroup
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAdGroup", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAdministratorRole
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAdministratorRole", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAllUsers
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAllUsers", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAM
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAM", resourceCulture);
            }
        }
        
        internal static string GEN_LabelApiCategory
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelApiCategory", resourceCulture);
            }
        }
        
        /// <summary>
        /// The first of the GEN_LabelApiKey entries. CreatedDate, Description, Identifier,
        /// LastUsedFrom and LastUsedOn are five independent keys.
        /// </summary>
        internal static string GEN_LabelApiKeyCreatedDate
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelApiKeyCreatedDate", resourceCulture);
            }
        }
        
        internal static string GEN_LabelApiKeyDescription
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelApiKeyDescription", resourceCulture);
            }
        }
        
        internal static string GEN_LabelApiKeyIdentifier
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelApiKeyIdentifier", resourceCulture);
            }
        }
        
        internal static string GEN_LabelApiKeyLastUsedFrom
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelApiKeyLastUsedFrom", resourceCulture);
            }
        }
        
        /// <summary>
        /// LastUsedOn and LastUsedFrom differ only in their final word. Both are separate entries.
        /// </summary>
        internal static string GEN_LabelApiKeyLastUsedOn
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelApiKeyLastUsedOn", resourceCulture);
            }
        }
        
        internal static string GEN_LabelApiMethod
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelApiMethod", resourceCulture);
            }
        }
        
        internal static string GEN_LabelApiPermission
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelApiPermission", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAppFriendlyName
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAppFriendlyName", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAssignDevices
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAssignDevices", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAudit
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAudit", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the GEN_LabelAuditAction keys. The bare AuditAction entry differs from the
        /// suffixed action entries that follow.
        /// </summary>
        internal static string GEN_LabelAuditAction
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAuditAction", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionActivateDevice
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAuditActionActivateDevice", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionActivateSSOAccount
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAuditActionActivateSSOAccount", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionAddObject
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAuditActionAddObject", resourceCulture);
            }
        }
        
        /// <summary>
        /// AddObjectFailed and AddObjectsFailed differ only by an s. The success pair below follows
        /// the same split, giving four separate entries.
        /// </summary>
        internal static string GEN_LabelAuditActionAddObjectFailed
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAuditActionAddObjectFailed", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionAddObjectsFailed
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAuditActionAddObjectsFailed", resourceCulture);
            }
        }
        
        /// <summary>
        /// The plural success key, distinct from AddObjectSuccess below.
        /// </summary>
        internal static string GEN_LabelAuditActionAddObjectsSuccess
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAuditActionAddObjectsSuccess", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionAddObjectSuccess
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAuditActionAddObjectSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        /// Audit action entry for the admin FIDO passwordless login, read like the other audit
        /// keys.
        /// </summary>
        internal static string GEN_LabelAuditActionAdminFidoPasswordlessLogin
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAuditActionAdminFidoPasswordlessLogin", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionAdminLogin
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAuditActionAdminLogin", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionAdminLogoff
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAuditActionAdminLogoff", resourceCulture);
            }
        }
        
        /// <summary>
        /// AuditActionAll is an ordinary key. The getter returns its text and performs no
        /// filtering.
        /// </summary>
        internal static string GEN_LabelAuditActionAll
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAuditActionAll", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionApiAccessCheck
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAuditActionApiAccessCheck", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionAssignDevice
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAuditActionAssignDevice", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionAuthVerifyPushLogin
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAuditActionAuthVerifyPushLogin", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionBypassMFA
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAuditActionBypassMFA", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionCancelPushMessage
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAuditActionCancelPushMessage", resourceCulture);
            }
        }
        
        /// <summary>
        /// ChangePassword and ChangeUserPassword below are two separate audit entries.
        /// </summary>
        internal static string GEN_LabelAuditActionChangePassword
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAuditActionChangePassword", resourceCulture);
            }
        }
        
        /// <summary>
        /// The variant with User in its key, looked up on its own.
        /// </summary>
        internal static string GEN_LabelAuditActionChangeUserPassword
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAuditActionChangeUserPassword", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionCheckServerHeartBeat
        {
            get
            {
                return ResourceManager.GetString("GEN_LabelAuditActionCheckServerHeartBeat", resourceCulture);
            }
        }
        
        internal static string GEN_LabelAuditActionCreateServerChallenge
        {
            get
            {
                // Last accessor in this block. It follows the same key-equals-name rule and uses
                // the same resourceCulture argument as all the others.
                return ResourceManager.GetString("GEN_LabelAuditActionCreateServerChallenge", resourceCulture);
            }
        }
    }
}
