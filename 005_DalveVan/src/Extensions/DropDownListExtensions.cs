/*
 * Fills ASP.NET Web Forms DropDownList controls with fixed sets of options and then marks the
 * option that matches a stored value. Nearly every extension method empties the list first. It
 * then adds ListItem entries whose text usually comes from SyleLioMessageUtility's HTML-encoded
 * system messages and whose value is an id, an enum number, an enum name or a literal string, and
 * finally selects an entry. Selection is done one of two ways: a loop that compares each item's
 * Value with the caller's string and sets SelectedIndex on the first match, or a direct
 * SelectedValue assignment with a default for a null id. When a loop finds no match it leaves the
 * selection alone, so the control reports its first item as selected. The private SortDdl helper
 * is used only by the string-based device-type overload, to reorder items by text before
 * selection; no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Web;
using DalveVan.Enums;
using DalveVan.Utility;
using DalveVan.Configuration;
using DalveVan.Database;
using WebForms = System.Web.UI.WebControls;
using Constants = DalveVan.Constants;
using static DalveVan.Constants.EnumExtensions;
using DropDownList = System.Web.UI.WebControls.DropDownList;

namespace DalveVan.Extensions
{
    /// <summary>
    /// Static extension methods on DropDownList with no fields of their own. Most calls rebuild the
    /// target control's Items in place, so any items or selection set earlier on the page are
    /// discarded and must be reapplied after the call.
    /// </summary>
    public static class DropDownListExtensions
    {
        /// <summary>
        /// Builds a two-item AM/PM list with values "0" and "1" and selects by position. thisIsPm
        /// switches amPm to "1", and the loop compares it with each index converted to text. For
        /// thisIsPm = true, index 0 gives "0" (no match) and index 1 gives "1", so PM is selected.
        /// For false, AM at index 0 is chosen. The comparison depends on AM being added first and
        /// PM second.
        /// </summary>
        public static void PopulateAmPm(this DropDownList dropDownList, bool thisIsPm)
        {
            dropDownList.Items.Clear();
            WebForms.ListItem li;

            // Starts at the AM position; only the thisIsPm branch below changes it.
            string amPm = "0";

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelAM), "0");
            dropDownList.Items.Add(li);
            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPM), "1");
            dropDownList.Items.Add(li);

            if (thisIsPm)
            {
                amPm = "1";
            }
            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (amPm.Equals(index.ToString()))
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Lists the API permission templates in a fixed order, ending with the Nothing template.
        /// Values are enum member names from ToString() rather than numbers, so permission must
        /// carry the name exactly and is compared case-sensitively with ==. For example, "Radius"
        /// selects the fifth entry, while "radius" or a numeric string matches nothing and leaves
        /// the first entry, Adfs, reported as selected.
        /// </summary>
        public static void PopulateApiPermissions(this DropDownList dropDownList, string permission)
        {
            dropDownList.Items.Clear();
            WebForms.ListItem li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPermissionAdfs), ApiPermissionTemplatesEnum.Adfs.ToString());
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPermissionDirectorySync), ApiPermissionTemplatesEnum.DirectorySync.ToString());
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPermissionEventLogSync), ApiPermissionTemplatesEnum.EventLogSync.ToString());
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPermissionPam), ApiPermissionTemplatesEnum.Pam.ToString());
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPermissionRadius), ApiPermissionTemplatesEnum.Radius.ToString());
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPermissionServicePass), ApiPermissionTemplatesEnum.ServicePass.ToString());
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPermissionServicePassNoFido), ApiPermissionTemplatesEnum.ServicePassNoFido.ToString());
            dropDownList.Items.Add(li);

	        li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPermissionServicePassNoMobile), ApiPermissionTemplatesEnum.ServicePassNoMobile.ToString());
	        dropDownList.Items.Add(li);

	        li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPermissionWlm), ApiPermissionTemplatesEnum.Wlm.ToString());
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPermissionNothing), ApiPermissionTemplatesEnum.Nothing.ToString());
            dropDownList.Items.Add(li);

            // The loop stops at the first equal value; since every template name appears once, at
            // most one item can match.
            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (dropDownList.Items[index].Value == permission)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Builds the audit action filter from Constants.AuditAction.AllActions, keyed by each
        /// action's Id, and shows the entries sorted by their localized text instead of their
        /// declaration order. Each label's message key is formed by appending the action's Name to
        /// MessageMapping.GEN_LabelAuditAction before the lookup.
        /// </summary>
        public static void PopulateAuditAction(
            this DropDownList dropDownList,
            int? auditActionId = null)
        {
            // Clear the list
            dropDownList.Items.Clear();

            // Dictionary.Add throws ArgumentException if two actions share an Id, so the Ids in
            // AllActions must be distinct for the list to build at all.
            var dictionary = new Dictionary<int, string>();

            foreach (var constantsAuditAction in Constants.AuditAction.AllActions)
            {
                dictionary.Add(constantsAuditAction.Id, SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelAuditAction + constantsAuditAction.Name));
            }

            // OrderBy on Value sorts by the already encoded display text, so the order follows the
            // current language's messages, including any HTML entities in them, and not the
            // numeric Ids.
            foreach (var item in dictionary.OrderBy(x => x.Value))
            {
                dropDownList.Items.Add(new WebForms.ListItem(item.Value, item.Key.ToString()));
            }

            // Selection goes through SelectedValue, so the id is matched as a string against item
            // values; for example, 5 becomes "5". With no id, the All action's Id is used, which
            // must be one of the ids added from AllActions.
            dropDownList.SelectedValue = auditActionId != null
                ? auditActionId.Value.ToString()
                : Constants.AuditAction.All.Id.ToString();
        }

        /// <summary>
        /// Fills the severity filter from the items built by the generic GetListItems helper for
        /// Constants.AuditSeverity, then selects by value. A null id falls back to the All
        /// severity's Id(), so a caller without a stored severity gets All.
        /// </summary>
        public static void PopulateAuditSeverity(
            this DropDownList dropDownList,
            int? auditSeverityId = null)
        {
            // Clear the list
            dropDownList.Items.Clear();

            // Add new items
            dropDownList.Items.AddRange(Constants.EnumExtensions.GetListItems<Constants.AuditSeverity>());

            // Select the current value
            dropDownList.SelectedValue = auditSeverityId != null
                ? auditSeverityId.Value.ToString()
                : Constants.AuditSeverity.All.Id().ToString();
        }

        /// <summary>
        /// Same pattern as the severity filter, using Constants.AuthenticationMode. When no id is
        /// given, SecondFactorOnly is selected.
        /// </summary>
        public static void PopulateAuthenticationMode(
            this DropDownList dropDownList,
            int? authenticationModeId = null)
        {
            // Clear the list
            dropDownList.Items.Clear();

            // Add new items
            dropDownList.Items.AddRange(Constants.EnumExtensions.GetListItems<Constants.AuthenticationMode>());

            // Select the current value
            dropDownList.SelectedValue = authenticationModeId != null
                ? authenticationModeId.Value.ToString()
                : Constants.AuthenticationMode.SecondFactorOnly.Id().ToString();
        }

        /// <summary>
        /// Items come from Constants.AutoStartMethod.All in that collection's order. Each item
        /// shows its Description, with no message lookup or HTML encoding here, and uses its Id as
        /// the value. Unlike its neighbours, the id parameter has no default and must be passed
        /// explicitly, but null is still accepted and selects PelreZaMobileApp.
        /// </summary>
        public static void PopulateAutoStartMethod(
            this DropDownList dropDownList,
            int? autoStartMethodCodeId)
        {
            // Clear the list
            dropDownList.Items.Clear();

            // Add new items
            dropDownList.Items.AddRange(Constants.AutoStartMethod.All
                .Select(autoStartMethod =>
                    new WebForms.ListItem(autoStartMethod.Description, autoStartMethod.Id.ToString()))
                .ToArray());

            // Select the current value
            dropDownList.SelectedValue = autoStartMethodCodeId != null
                ? autoStartMethodCodeId.Value.ToString()
                : Constants.AutoStartMethod.PelreZaMobileApp.Id.ToString();
        }

        /// <summary>
        /// Lists every entry of Constants.ConfigurationFileType.All by Name with its Id as the
        /// value. A null id selects the ADFS type.
        /// </summary>
        public static void PopulateConfigurationFileType(
            this DropDownList dropDownList,
            int? configurationFileTypeId = null)
        {
            // Clear the list
            dropDownList.Items.Clear();

            // Add new items
            dropDownList.Items.AddRange(Constants.ConfigurationFileType.All
                .Select(configurationFileType =>
                    new WebForms.ListItem(configurationFileType.Name, configurationFileType.Id.ToString()))
                .ToArray());

            // Select the current value
            dropDownList.SelectedValue = configurationFileTypeId != null
                ? configurationFileTypeId.Value.ToString()
                : Constants.ConfigurationFileType.ADFS.Id.ToString();
        }

        /// <summary>
        /// Offers five support topics whose values are the numeric form of SupportQuestionsEnum
        /// members produced by ToString("D"); a member whose value is 2 yields "2". No selection
        /// step follows, so the first entry, how-to, is reported as selected until the page changes
        /// it.
        /// </summary>
        public static void PopulateContactSupportProblemArea(this DropDownList dropDownList)
        {
            // Clear the list
            dropDownList.Items.Clear();

            // Populate how to
            var items = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.frmTitleContactSupport_aspxHow2), SupportQuestionsEnum.HowTo.ToString("D"));
            dropDownList.Items.Add(items);

            // Populate system problem
            items = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.frmTitleContactSupport_aspxSystemProblem), SupportQuestionsEnum.SystemProblem.ToString("D"));
            dropDownList.Items.Add(items);

            // Populate major system problem
            items = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.frmTitleContactSupport_aspxMajorSystemProblem), SupportQuestionsEnum.MajorSystemProblem.ToString("D"));
            dropDownList.Items.Add(items);

            // Populate sales
            items = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.frmTitleContactSupport_aspxTalkToSales), SupportQuestionsEnum.TalkToAcountRep.ToString("D"));
            dropDownList.Items.Add(items);

            // Populate general question
            items = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.frmTitleContactSupport_aspxGeneralQuestion), SupportQuestionsEnum.GeneralQuestion.ToString("D"));
            dropDownList.Items.Add(items);
        }

        /// <summary>
        /// Lists the three e-mail actions that can be customised and selects the one whose numeric
        /// enum value equals selectedItem. The value -1 acts as "no preference": the OR condition
        /// is already true on the first pass, so index 0 (user enrollment) is chosen. Any other
        /// number that matches no action leaves the first item reported as selected.
        /// </summary>
        public static void PopulateCustomizeEmailActions(this DropDownList dropDownList, int selectedItem)
        {
            // Populate the drop-down boxes
            dropDownList.Items.Clear();

            // Populate user enrollment
            var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.frmTitleClientSettingsCustomize_aspxLabelActionUserEnrollment), EmailActionsEnum.SendEnrollment.ToString("D"));
            dropDownList.Items.Add(li);

            // Populate device activation
            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.frmTitleClientSettingsCustomize_aspxLabelActionDeviceActivation), EmailActionsEnum.SendDeviceActivationInstructions.ToString("D"));
            dropDownList.Items.Add(li);

            // Populate Send OTP
            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.frmTitleClientSettingsCustomize_aspxLabelActionSendOTP), EmailActionsEnum.SendOtp.ToString("D"));
            dropDownList.Items.Add(li);

            // Select the item in the drop down list
            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                // selectedItem is turned into its decimal string on each pass, so 7 is compared
                // with "7". The -1 test sits in the same condition, which is why it always wins at
                // index 0.
                if ((dropDownList.Items[index].Value == selectedItem.ToString() || selectedItem == -1))
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// This overload takes an int id and lists five device types straight from
        /// Constants.DeviceType. It uses their Name as text rather than a localized message, in a
        /// fixed order with no sorting. A null id selects Desktop. The string overload further down
        /// builds a different, option-dependent and sorted list from DeviceTypesEnum.
        /// </summary>
        public static void PopulateDeviceType(this DropDownList dropDownList, int? deviceTypeId = null)
        {
            //Clear the list
            dropDownList.Items.Clear();

            // Add new items
            dropDownList.Items.Add(new WebForms.ListItem(Constants.DeviceType.Desktop.Name, Constants.DeviceType.Desktop.Id.ToString()));
            dropDownList.Items.Add(new WebForms.ListItem(Constants.DeviceType.FIDO.Name, Constants.DeviceType.FIDO.Id.ToString()));
            dropDownList.Items.Add(new WebForms.ListItem(Constants.DeviceType.GoogleAuthenticator.Name, Constants.DeviceType.GoogleAuthenticator.Id.ToString()));
            dropDownList.Items.Add(new WebForms.ListItem(Constants.DeviceType.NymiBand.Name, Constants.DeviceType.NymiBand.Id.ToString()));
            dropDownList.Items.Add(new WebForms.ListItem(Constants.DeviceType.SyleLioAuthenticatorMobile.Name, Constants.DeviceType.SyleLioAuthenticatorMobile.Id.ToString()));

            // Select the current value
            dropDownList.SelectedValue = deviceTypeId != null
                ? deviceTypeId.Value.ToString()
                : Constants.DeviceType.Desktop.Id.ToString();
        }

        /// <summary>
        /// Offers the All, Assigned and Unassigned filter, valued by numeric DeviceStatusEnum
        /// strings. deviceTypeId is compared with those strings, so it must hold the status number;
        /// a non-matching value leaves All, the first entry, selected.
        /// </summary>
        public static void PopulateDeviceUserStatus(this DropDownList dropDownList, string deviceTypeId)
        {
            // Clear the list
            dropDownList.Items.Clear();

            var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelStatusTypeAll), DeviceStatusEnum.All.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelStatusTypeAssigned), DeviceStatusEnum.Assigned.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelStatusTypeUnassigned), DeviceStatusEnum.Unassigned.ToString("D"));
            dropDownList.Items.Add(li);

            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (dropDownList.Items[index].Value == deviceTypeId)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Builds the list from Constants.EmailFormat.All, with Name as the text and Id as the
        /// value, and selects by value. With a null id, the value assigned is the string produced
        /// by Constants.EmailFormat.Text.ToString().
        /// </summary>
        public static void PopulateEmailFormat(
            this DropDownList dropDownList,
            int? emailFormatId = null)
        {
            // Clear the list
            dropDownList.Items.Clear();

            // Add new items
            dropDownList.Items.AddRange(Constants.EmailFormat.All
                .Select(emailFormat =>
                    new WebForms.ListItem(emailFormat.Name, emailFormat.Id.ToString()))
                .ToArray());

            // Select the current value
            dropDownList.SelectedValue = emailFormatId != null
                ? emailFormatId.Value.ToString()
                : Constants.EmailFormat.Text.ToString();
        }

        /// <summary>
        /// Two-state list in which "1" means enabled and "0" disabled, with enabled first. statusId
        /// must be exactly "1" or "0"; anything else, such as "true", matches neither and leaves
        /// Enabled reported as selected.
        /// </summary>
        public static void PopulateEnabledDisabled(this DropDownList dropDownList, string statusId)
        {
            // Clear the list
            dropDownList.Items.Clear();

            var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceStatusEnabled), "1");
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceStatusDisabled), "0");
            dropDownList.Items.Add(li);

            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (dropDownList.Items[index].Value == statusId)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Offers key-management choices as numeric KeyManagementProviderEnum strings and selects
        /// the one equal to encryptionType. Because None and Kms may be left out, a stored value
        /// for an omitted provider finds no item. For example, the Kms number with bAllowKms false
        /// leaves whichever of None or SyleLioLocal came first reported as selected.
        /// </summary>
        public static void PopulateEncryptionType(this DropDownList dropDownList, string encryptionType, bool bAllowNone, bool bAllowKms)
        {
            // Clear the list
            dropDownList.Items.Clear();

            WebForms.ListItem li;

            // bAllowNone and bAllowKms decide whether None and Kms are offered. SyleLioLocal is
            // always present, so the list is never empty.
            if (bAllowNone)
            {
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelEncryptionNone), KeyManagementProviderEnum.None.ToString("D"));
                dropDownList.Items.Add(li);
            }

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelEncryptionSoftwareLocal), KeyManagementProviderEnum.SyleLioLocal.ToString("D"));
            dropDownList.Items.Add(li);

            if (bAllowKms)
            {
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelEncryptionKms), KeyManagementProviderEnum.Kms.ToString("D"));
                dropDownList.Items.Add(li);
            }

            // Runs after all optional items are in place, so the index found reflects which
            // providers were actually added.
            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (dropDownList.Items[index].Value == encryptionType)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Builds the device status choices: an optional All entry, then New (withheld for FIDO),
        /// Enabled and Disabled, all valued by numeric DeviceEnabledStatusEnum strings. For
        /// example, with bShowAllOption false and deviceType equal to the FIDO value, the list is
        /// just Enabled and Disabled. A stored New status then has no item, and Enabled is shown
        /// instead.
        /// </summary>
        public static void PopulateDeviceEnabledStatus(this DropDownList dropDownList, string selectDeviceStatusId, bool bShowAllOption, short deviceType = -1)
        {
            // Clear the list
            dropDownList.Items.Clear();

            if (bShowAllOption)
            {
                dropDownList.Items.Add(new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceStatusAll), DeviceEnabledStatusEnum.All.ToString("D")));
            }

            // New is listed for every deviceType except FIDO, including the default None.
            if ((deviceType == (short)DeviceTypesEnum.None || deviceType != (short)DeviceTypesEnum.FIDO))
            {
                dropDownList.Items.Add(new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceStatusNew), DeviceEnabledStatusEnum.New.ToString("D")));
            }

            dropDownList.Items.Add(new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceStatusEnabled), DeviceEnabledStatusEnum.Enabled.ToString("D")));

            dropDownList.Items.Add(new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceStatusDisabled), DeviceEnabledStatusEnum.Disabled.ToString("D")));

            // The match is by value, so the optional All and New entries shift positions without
            // affecting which status gets selected.
            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (dropDownList.Items[index].Value == selectDeviceStatusId)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Builds the column-mapping choices for a device import file: a "-1" placeholder followed
        /// by the importable fields as numeric DeviceImportColumnsEnum strings. It takes no current
        /// value, so every freshly built list starts on the placeholder.
        /// </summary>
        public static void PopulateDeviceImportColumn(this DropDownList dropDownList)
        {
            // Clear the list
            dropDownList.Items.Clear();

            // Add new select list item
            var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelImportSelect), "-1");
            dropDownList.Items.Add(li);

            // Add RFIDTag
            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceImportRFIDTag), DeviceImportColumnsEnum.RFIDTag.ToString("D"));
            dropDownList.Items.Add(li);

            // Add PrintedSerialNumber
            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceImportSerialNumber), DeviceImportColumnsEnum.PrintedSerialNumber.ToString("D"));
            dropDownList.Items.Add(li);

            // Add MaxUses
            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceImportMaxUses), DeviceImportColumnsEnum.MaxUses.ToString("D"));
            dropDownList.Items.Add(li);

            // Add SecretKeyHex
            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceImporteSecretKeyHex), DeviceImportColumnsEnum.SecretKeyHex.ToString("D"));
            dropDownList.Items.Add(li);

            // Add SecretKeyBase64
            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceImporteSecretKeyBase64), DeviceImportColumnsEnum.SecretKeyBase64.ToString("D"));
            dropDownList.Items.Add(li);

            // Add StartingCounter
            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceImportStartingCounter), DeviceImportColumnsEnum.StartingCounter.ToString("D"));
            dropDownList.Items.Add(li);

            // Add ExpirationDate
            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceExpirationDate), DeviceImportColumnsEnum.ExpirationDate.ToString("D"));
            dropDownList.Items.Add(li);

            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                // The search for "-1" always stops at index 0, because the placeholder is added
                // first.
                if (dropDownList.Items[index].Value.Equals("-1"))
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Builds the device-type list for a given screen, chosen by option, then sorts it
        /// alphabetically by text and selects the entry whose value equals deviceTypeId. Hardware
        /// tokens (FOB, Treo, electronic card) appear for All, ImportDevice and UpdateDevice.
        /// ImportUser gets its own set starting with None. Every option other than ImportDevice and
        /// ImportUser gets the software and phone types. For All, that gives the "-1" entry, three
        /// hardware types and seven more types including FIDO: eleven items before sorting.
        /// </summary>
        public static void PopulateDeviceType(this DropDownList dropDownList, string deviceTypeId, DeviceTypeOptionsEnum option, TablePartnerSettings partnerSettings = null)
        {
            dropDownList.Items.Clear();

            // Only the All option gets the "-1" catch-all entry. Because SortDdl runs afterwards,
            // its position is set by its localized text like every other item, not kept at the
            // top.
            if (option == DeviceTypeOptionsEnum.All)
            {
                var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDeviceTypeAll), "-1");
                dropDownList.Items.Add(li);
            }

            // ImportDevice gets only these three hardware types. UpdateDevice and All also enter
            // the later non-import block, so they list both hardware and software types.
            if (option == DeviceTypeOptionsEnum.ImportDevice || option == DeviceTypeOptionsEnum.All || option == DeviceTypeOptionsEnum.UpdateDevice)
            {
                // Add FOB
                var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDeviceTypeFOB), DeviceTypesEnum.FOB.ToString("D"));
                dropDownList.Items.Add(li);

                // Add Treo
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDeviceTypeTreo), DeviceTypesEnum.Treo.ToString("D"));
                dropDownList.Items.Add(li);

                // Add electronic card
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDeviceTypeElectronicCard), DeviceTypesEnum.ElectronicCard.ToString("D"));
                dropDownList.Items.Add(li);
            }
            // ImportUser is the only option that lists None. It always includes FIDO, because the
            // FidoIsEnabled check below sits in a block this option never enters.
            if (option == DeviceTypeOptionsEnum.ImportUser)
            {
                // Add None
                var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDeviceTypeNone), DeviceTypesEnum.None.ToString("D"));
                dropDownList.Items.Add(li);

                // Add Desktop
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDeviceTypeDesktop), DeviceTypesEnum.Desktop.ToString("D"));
                dropDownList.Items.Add(li);

                // Add Google
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDeviceTypeGoogleAuthenticator), DeviceTypesEnum.GoogleAuthenticator.ToString("D"));
                dropDownList.Items.Add(li);

                // Add SyleLio
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDeviceTypeSyleLio), DeviceTypesEnum.SyleLioAuthenticatorMobile.ToString("D"));
                dropDownList.Items.Add(li);

                // Add Fido
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDeviceTypeFIDO), DeviceTypesEnum.FIDO.ToString("D"));
                dropDownList.Items.Add(li);

                // Cell Phone SMS
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDeviceTypeSMS), DeviceTypesEnum.CellPhoneSMS.ToString("D"));
                dropDownList.Items.Add(li);

                // Cell Phone Voice
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDeviceTypeVoiceSMS), DeviceTypesEnum.CellPhoneVoice.ToString("D"));
                dropDownList.Items.Add(li);

                // NymiBand
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDeviceTypeNymiBand), DeviceTypesEnum.NymiBand.ToString("D"));
                dropDownList.Items.Add(li);
            }
            // Runs for every option except the two import ones, including NewDevice and any option
            // value not named above.
            if (option != DeviceTypeOptionsEnum.ImportDevice && option != DeviceTypeOptionsEnum.ImportUser)
            {
                // Add Desktop
                var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDeviceTypeDesktop), DeviceTypesEnum.Desktop.ToString("D"));
                dropDownList.Items.Add(li);

                // Add Google
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDeviceTypeGoogleAuthenticator), DeviceTypesEnum.GoogleAuthenticator.ToString("D"));
                dropDownList.Items.Add(li);

                // Add SyleLio
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDeviceTypeSyleLio), DeviceTypesEnum.SyleLioAuthenticatorMobile.ToString("D"));
                dropDownList.Items.Add(li);

                // For NewDevice, FIDO appears only when SyleLioConfiguration.FidoIsEnabled allows
                // it for these partner settings. Every other option that reaches this block always
                // lists FIDO.
                if (option != DeviceTypeOptionsEnum.NewDevice || SyleLioConfiguration.FidoIsEnabled(partnerSettings))
                {
                    //skip FIDO option from Assign Token manager UI unless explicitly allowed by partner or in org settings
                    li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDeviceTypeFIDO), DeviceTypesEnum.FIDO.ToString("D"));
                    dropDownList.Items.Add(li);
                }

                // Cell Phone SMS
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDeviceTypeSMS), DeviceTypesEnum.CellPhoneSMS.ToString("D"));
                dropDownList.Items.Add(li);

                // Cell Phone Voice
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDeviceTypeVoiceSMS), DeviceTypesEnum.CellPhoneVoice.ToString("D"));
                dropDownList.Items.Add(li);

                // NymiBand
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDeviceTypeNymiBand), DeviceTypesEnum.NymiBand.ToString("D"));
                dropDownList.Items.Add(li);
            }

            // Sorting happens before the selection loop, so the value search runs over the sorted
            // order. The matched item is the same either way; only its index changes.
            SortDdl(ref dropDownList);

            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                // deviceTypeId must be the numeric DeviceTypesEnum string, or "-1" for the All
                // entry. Because items are rebuilt by SortDdl, any match found here is on the new
                // objects.
                if (dropDownList.Items[index].Value == deviceTypeId)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Offers password expiry periods whose values are day counts as strings, with "0" meaning
        /// never. days must be exactly one of "0", "30", "60", "90", "120", "150" or "180". For
        /// example, "45" matches nothing and leaves Never reported as selected.
        /// </summary>
        public static void PopulateExpirationDays(this DropDownList dropDownList, string days)
        {
            // Clear the list
            dropDownList.Items.Clear();

            var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPasswordsExpireNever), "0");
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPasswordsExpireEvery30Days), "30");
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPasswordsExpireEvery60Days), "60");
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPasswordsExpireEvery90Days), "90");
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPasswordsExpireEvery120Days), "120");
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPasswordsExpireEvery150Days), "150");
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPasswordsExpireEvery180Days), "180");
            dropDownList.Items.Add(li);

            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (dropDownList.Items[index].Value == days)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Lists Constants.FilterComparatorType.All by Name and Id. A null id assigns the string
        /// produced by Constants.FilterComparatorType.None.ToString().
        /// </summary>
        public static void PopulateFilterComparatorType(
            this DropDownList dropDownList,
            int? filterComparatorTypeId = null)
        {
            // Clear the list
            dropDownList.Items.Clear();

            // Add new items
            dropDownList.Items.AddRange(Constants.FilterComparatorType.All
                .Select(filterComparorType =>
                    new WebForms.ListItem(filterComparorType.Name, filterComparorType.Id.ToString()))
                .ToArray());

            // Select the current value
            dropDownList.SelectedValue = filterComparatorTypeId != null
                ? filterComparatorTypeId.Value.ToString()
                : Constants.FilterComparatorType.None.ToString();
        }

        /// <summary>
        /// Offers grid page sizes from 10 to 200 rows, each valued by its row count as a string.
        /// pageSize is compared with String.Equals, so a null simply matches nothing, and " 20"
        /// with a space does not match "20". In both cases the 10-row entry stays selected.
        /// </summary>
        public static void PopulateGridPageSizeLength(this DropDownList dropDownList, string pageSize)
        {
            // Clear the list
            dropDownList.Items.Clear();

            var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPageSize10), "10");
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPageSize15), "15");
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPageSize20), "20");
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPageSize50), "50");
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPageSize75), "75");
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPageSize100), "100");
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPageSize200), "200");
            dropDownList.Items.Add(li);

            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (dropDownList.Items[index].Value.Equals(pageSize))
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Fills 24 entries, "0" to "23", where each item's position equals its hour, then selects
        /// by index rather than by value. Zero or negative hours become index 0. Positive hours are
        /// used directly as the index, so 14 selects "14", and only values up to 23 name an
        /// existing item.
        /// </summary>
        public static void PopulateHours(this DropDownList dropDownList, int hours)
        {
            dropDownList.Items.Clear();

            foreach (var i in Enumerable.Range(0, 24))
            {
                var text = i.ToString();
                dropDownList.Items.Add(new WebForms.ListItem(text, text));
            }

            // The clamp covers only the low end; a caller must keep hours at or below 23 for the
            // index to land on an item.
            dropDownList.SelectedIndex = (hours > 0 ? hours : 0);
        }

        /// <summary>
        /// Lists hours starting at 1: 1 to 12, or 1 to 24 when military is true. Text is
        /// zero-padded to two digits while the value stays unpadded, for example text "07" with
        /// value "7". The item for hour h sits at index h - 1, so hours = 7 selects index 6. An
        /// hours value of 0, a negative one, or one above the range (13 in 12-hour mode) matches no
        /// index and leaves "01" reported as selected.
        /// </summary>
        public static void PopulateHours(this DropDownList dropDownList, int hours, bool military)
        {
            // Populate list of hours
            dropDownList.Items.Clear();
            WebForms.ListItem li;

            short hoursCount = 12;
            if (military)
            {
                hoursCount = 24;
            }
            for (int ii = 1; ii <= hoursCount; ii++)
            {
                string hour;
                // Single-digit hours get a leading zero for display only; 1 to 9 become "01" to
                // "09", while 10 and above are shown as they are.
                if (ii <= 9)
                {
                    hour = "0" + ii;
                }
                else
                {
                    hour = ii.ToString();
                }

                // HtmlEncode leaves these digit-only strings unchanged; the value keeps the plain
                // number so it can be parsed back without the padding.
                li = new WebForms.ListItem(HttpUtility.HtmlEncode(hour), ii.ToString());
                dropDownList.Items.Add(li);
            }

            // Select the item in the drop down list
            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                // Comparing hours - 1 with the index, rather than matching the value, depends on
                // the list starting at 1 with no gaps.
                if ((hours - 1) == index)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Zero-based variant for durations: 0 to 11, or 0 to 23 with useMilitary, so position and
        /// value coincide and hours is compared directly with the index. hours = 0 selects "00".
        /// hours = 12 in 12-hour mode has no item, and the first entry, "00", stays reported as
        /// selected.
        /// </summary>
        public static void PopulateHoursTimeSpan(this DropDownList dropDownList, int hours, bool useMilitary)
        {
            // Populate list of hours
            dropDownList.Items.Clear();
            WebForms.ListItem li;

            short hoursCount = 12;
            if (useMilitary)
            {
                hoursCount = 24;
            }
            for (int ii = 0; ii < hoursCount; ii++)
            {
                string hour;
                if (ii <= 9)
                {
                    hour = "0" + ii;
                }
                else
                {
                    hour = ii.ToString();
                }

                li = new WebForms.ListItem(HttpUtility.HtmlEncode(hour), ii.ToString());
                dropDownList.Items.Add(li);
            }

            // Select the item in the drop down list
            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (hours == index)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Leaves the list holding only the "-1" placeholder. There is no selection loop, because
        /// that single item is what the control reports as selected.
        /// </summary>
        public static void PopulateImportColumnAd(this DropDownList dropDownList)
        {
            // Clear the list
            dropDownList.Items.Clear();

            WebForms.ListItem li = null;

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelImportSelect), "-1");
            dropDownList.Items.Add(li);
        }

        /// <summary>
        /// Builds the column-mapping choices for a user import: the "-1" placeholder first, then
        /// the user fields as numeric UserImportColumnsEnum strings, including password, PIN,
        /// serial number, SSO name and token alias. Like the device import variant, it ignores any
        /// earlier mapping and always ends on the placeholder.
        /// </summary>
        public static void PopulateImportColumn(this DropDownList dropDownList)
        {
            // Clear the list
            dropDownList.Items.Clear();

            // Add new select list item
            var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelImportSelect), "-1");
            dropDownList.Items.Add(li);

            // Add firstname
            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelImportFirstName), UserImportColumnsEnum.FirstName.ToString("D"));
            dropDownList.Items.Add(li);

            // Add lastname
            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelImportLastName), UserImportColumnsEnum.LastName.ToString("D"));
            dropDownList.Items.Add(li);

            // Add username
            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelImportUsername), UserImportColumnsEnum.Username.ToString("D"));
            dropDownList.Items.Add(li);

            // Add column password
            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelImportPassword), UserImportColumnsEnum.Password.ToString("D"));
            dropDownList.Items.Add(li);

            // Add column email
            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelImporteMail), UserImportColumnsEnum.Email.ToString("D"));
            dropDownList.Items.Add(li);

            // Add column phone
            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelImportCellPhone), UserImportColumnsEnum.CellPhone.ToString("D"));
            dropDownList.Items.Add(li);

            //Add column Pin
            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelPIN), UserImportColumnsEnum.Pin.ToString("D"));
            dropDownList.Items.Add(li);

            // Add column Serial Number
            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSerialNumber), UserImportColumnsEnum.SerialNumber.ToString("D"));
            dropDownList.Items.Add(li);
			
			//Add column SSO Name
			li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelUserSsoName), UserImportColumnsEnum.SsoName.ToString("D"));
			dropDownList.Items.Add(li);

            //Add column TokenAlias
            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelTokenAlias), UserImportColumnsEnum.TokenAlias.ToString("D"));
            dropDownList.Items.Add(li);

            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                // Finds the placeholder by value; since it is the first item, selection always
                // ends at index 0.
                if (dropDownList.Items[index].Value.Equals("-1"))
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Offers the encryption formats of a device import file, plain and PBE AES at 128, 192 and
        /// 256 bits, and selects by numeric DeviceImportFileEncryptionEnum string.
        /// encryptionFormatId must be that number, not a name such as "AES128"; an unmatched value
        /// leaves the None entry selected.
        /// </summary>
        public static void PopulateImportDeviceEncryption(this DropDownList dropDownList, string encryptionFormatId)
        {
            // Clear the list
            dropDownList.Items.Clear();
            var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceImportEncryptionNone), DeviceImportFileEncryptionEnum.None.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceImportEncryptionAES128), DeviceImportFileEncryptionEnum.AES128.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceImportEncryptionAES192), DeviceImportFileEncryptionEnum.AES192.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceImportEncryptionAES256), DeviceImportFileEncryptionEnum.AES256.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceImportEncryptionPBEAES128), DeviceImportFileEncryptionEnum.PBEAES128.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceImportEncryptionPBEAES192), DeviceImportFileEncryptionEnum.PBEAES192.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceImportEncryptionPBEAES256), DeviceImportFileEncryptionEnum.PBEAES256.ToString("D"));
            dropDownList.Items.Add(li);

            // Select the item in the drop down list
            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (dropDownList.Items[index].Value == encryptionFormatId)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Two import file formats, generic CSV and OATH PSKC, valued by their enum numbers. An
        /// unmatched formatId keeps generic CSV, the first item.
        /// </summary>
        public static void PopulateImportDeviceFormat(this DropDownList dropDownList, string formatId)
        {
            // Clear the list
            dropDownList.Items.Clear();

            var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceImportFileGenericCSV), DeviceImportFileFormatEnum.GenericCSV.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceImportFileOATH12PSKC), DeviceImportFileFormatEnum.OATH12PSKC.ToString("D"));
            dropDownList.Items.Add(li);

            // Select the item in the drop down list
            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (dropDownList.Items[index].Value == formatId)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Lists Constants.LicenseType.All by Name and Id. A null id selects SubscriptionYearly.
        /// </summary>
        public static void PopulateLicenseType(
            this DropDownList dropDownList,
            int? licenseTypeId = null)
        {
            // Clear the list
            dropDownList.Items.Clear();

            // Add new items
            dropDownList.Items.AddRange(Constants.LicenseType.All
                .Select(licenseType =>
                    new WebForms.ListItem(licenseType.Name, licenseType.Id.ToString()))
                .ToArray());

            // Select the current value
            dropDownList.SelectedValue = licenseTypeId != null
                ? licenseTypeId.Value.ToString()
                : Constants.LicenseType.SubscriptionYearly.Id.ToString();
        }

        /// <summary>
        /// Builds a single-entry list whose text and value are the same encoded message, so
        /// deviceVersion matches only when it equals that localized text exactly. Whether or not it
        /// matches, the one entry is what the control reports as selected.
        /// </summary>
        public static void PopulateManufacturer(this DropDownList dropDownList, string deviceVersion)
        {
            // Clear the list
            dropDownList.Items.Clear();

            var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceManufacturerSyleLio), SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelDeviceManufacturerSyleLio));
            dropDownList.Items.Add(li);

            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (dropDownList.Items[index].Value == deviceVersion)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Same scheme as the 24-hour PopulateHours: 60 items, "0" to "59", each at its own
        /// position. Non-positive input becomes index 0 and positive input is used directly as the
        /// index, so 59 is the largest minute that names an item.
        /// </summary>
        public static void PopulateMinutes(this DropDownList dropDownList, int minutes)
        {
            dropDownList.Items.Clear();

            foreach (var i in Enumerable.Range(0, 60))
            {
                var text = i.ToString();
                dropDownList.Items.Add(new WebForms.ListItem(text, text));
            }

            dropDownList.SelectedIndex = (minutes > 0 ? minutes : 0);
        }

        /// <summary>
        /// Zero-padded minutes "00" to "59" with unpadded values "0" to "59". minutes is matched to
        /// the index, so 5 selects text "05" with value "5". A negative number, or one of 60 or
        /// more, finds no item and leaves "00" reported as selected.
        /// </summary>
        public static void PopulateMinutesTimeSpan(this DropDownList dropDownList, int minutes)
        {
            dropDownList.Items.Clear();
            WebForms.ListItem li;

            for (int ii = 0; ii < 60; ii++)
            {
                string minute;
                if (ii <= 9)
                {
                    minute = "0" + ii;
                }
                else
                {
                    minute = ii.ToString();
                }

                li = new WebForms.ListItem(HttpUtility.HtmlEncode(minute), ii.ToString());
                dropDownList.Items.Add(li);
            }

            // Select the item in the drop down list
            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (minutes == index)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

	    /// <summary>
	    /// Day counts 0 to 29, padded to two digits in the text and selected by index, like the
	    /// minute and hour time spans. days = 30 or more has no entry, so the list keeps "00" as
	    /// its reported selection.
	    /// </summary>
	    public static void PopulateDaysTimeSpan(this DropDownList dropDownList, int days)
	    {
		    dropDownList.Items.Clear();
		    WebForms.ListItem li;

		    for (int ii = 0; ii < 30; ii++)
		    {
			    string day;
			    if (ii <= 9)
			    {
				    day = "0" + ii;
			    }
			    else
			    {
				    day = ii.ToString();
			    }

			    li = new WebForms.ListItem(HttpUtility.HtmlEncode(day), ii.ToString());
			    dropDownList.Items.Add(li);
		    }

		    // Select the item in the drop down list
		    for (int index = 0; index < dropDownList.Items.Count; index++)
		    {
			    if (days == index)
			    {
				    dropDownList.SelectedIndex = index;
				    break;
			    }
		    }
	    }

		/// <summary>
		/// Lists Constants.OneTimePasscodeType.All by Name and Id. A null id selects SMS.
		/// </summary>
		public static void PopulateOneTimePasscodeType(
            this DropDownList dropDownList,
            int? oneTimePasscodeTypeId = null)
        {
            // Clear the list
            dropDownList.Items.Clear();

            // Add new items
            dropDownList.Items.AddRange(Constants.OneTimePasscodeType.All
                .Select(oneTimePasscodeType =>
                    new WebForms.ListItem(oneTimePasscodeType.Name, oneTimePasscodeType.Id.ToString()))
                .ToArray());

            // Select the current value
            dropDownList.SelectedValue = oneTimePasscodeTypeId != null
                ? oneTimePasscodeTypeId.Value.ToString()
                : Constants.OneTimePasscodeType.SMS.Id.ToString();
        }

        /// <summary>
        /// Offers HMAC-SHA1, HMAC-SHA256 and HMAC-SHA512 with values "0", "1" and "2". The method
        /// takes no current value: hmacShaSelected is fixed at "0", so the loop always picks index
        /// 0 and the list opens on SHA1. Any other choice has to be set on the control after this
        /// call.
        /// </summary>
        public static void PopulateOtpHmacSha(this DropDownList dropDownList)
        {
            // Clear the list
            dropDownList.Items.Clear();

            WebForms.ListItem li;
            string hmacShaSelected = "0";
            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelHmacSha1), "0");
            dropDownList.Items.Add(li);
            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelHmacSha256), "1");
            dropDownList.Items.Add(li);
            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelHmacSha512), "2");
            dropDownList.Items.Add(li);

            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (hmacShaSelected.Equals(index.ToString()))
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }

        }

        /// <summary>
        /// Builds OTP length options for one device family and selects the entry whose value equals
        /// otpLengthId. Each branch is a separate if, so one type can collect items from two
        /// branches. AnyDevice gets the FIDO "256" entry and then the full digit set ("256", "3",
        /// "4", "6", "8", "10"), while All gets only the digit set. An OTPLengthOptionsEnum value
        /// not tested here produces an empty list with nothing to select.
        /// </summary>
        public static void PopulateOtpLength(this DropDownList dropDownList, string otpLengthId, OTPLengthOptionsEnum type)
        {
            // Clear the list
            dropDownList.Items.Clear();
            WebForms.ListItem li;

            // Only FIDODevices and AnyDevice receive the "256" entry; for FIDODevices it is the
            // whole list.
            if (type == OTPLengthOptionsEnum.FIDODevices || type == OTPLengthOptionsEnum.AnyDevice)
            {
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelFIDOECDSA256), "256");
                dropDownList.Items.Add(li);
            }
            if (type == OTPLengthOptionsEnum.GoogleAuthDevices)
            {
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDigits6), "6");
                dropDownList.Items.Add(li);
            }
            // The desktop authenticator offers 6, 8 and 10 digits; the Treo branch below stops at
            // 8, and Google and Nymi offer only 6.
            if (type == OTPLengthOptionsEnum.DesktopAuthenticator)
            {
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDigits6), "6");
                dropDownList.Items.Add(li);
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDigits8), "8");
                dropDownList.Items.Add(li);
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDigits10), "10");
                dropDownList.Items.Add(li);
            }
            if (type == OTPLengthOptionsEnum.SyleLioTreoDevices)
            {
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDigits6), "6");
                dropDownList.Items.Add(li);

                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDigits8), "8");
                dropDownList.Items.Add(li);
            }
            if (type == OTPLengthOptionsEnum.NymiAuthDevices)
            {
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDigits6), "6");
                dropDownList.Items.Add(li);
            }

            if (type == OTPLengthOptionsEnum.All || type == OTPLengthOptionsEnum.AnyDevice)
            {
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDigits3), "3");
                dropDownList.Items.Add(li);

                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDigits4), "4");
                dropDownList.Items.Add(li);

                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDigits6), "6");
                dropDownList.Items.Add(li);

                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDigits8), "8");
                dropDownList.Items.Add(li);

                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDigits10), "10");
                dropDownList.Items.Add(li);
            }

            // dCvc
            if (type == OTPLengthOptionsEnum.DCvc)
            {
                // DCvc offers 3 to 6 digits, including 5, which no other branch lists.
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDigits3), "3");
                dropDownList.Items.Add(li);

                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDigits4), "4");
                dropDownList.Items.Add(li);

                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDigits5), "5");
                dropDownList.Items.Add(li);

                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPDigits6), "6");
                dropDownList.Items.Add(li);
            }

            // Value strings such as "6" occur at most once per list, because a type enters either
            // the AnyDevice/All digit block or a single device branch, never both with the same
            // digits.
            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (dropDownList.Items[index].Value == otpLengthId)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Builds the OTP mode choices for one device family through an if/else-if chain, so
        /// exactly one branch runs. Option values not named in the chain fall to the final else,
        /// which lists event and time modes with their 256 and 512 variants. Values are numeric
        /// OTPTypesEnum strings matched against otpTypeId. isAddToken and partnerSettings affect
        /// only the FIDODevices branch.
        /// </summary>
        public static void PopulateOtpType(this DropDownList dropDownList, string otpTypeId, OTPTypeOptionsEnum option, bool isAddToken = false, TablePartnerSettings partnerSettings = null)
        {
            // Clear the list
            dropDownList.Items.Clear();

            WebForms.ListItem li;

            if (option == OTPTypeOptionsEnum.SyleLioTreoDevices)
            {
                // Add column event
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeEvent), OTPTypesEnum.Event.ToString("D"));
                dropDownList.Items.Add(li);
            }
            else if (option == OTPTypeOptionsEnum.SyleLioSoftMobileDevices)
            {
                // Add column event
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeEvent), OTPTypesEnum.Event.ToString("D"));
                dropDownList.Items.Add(li);

                // Add column time
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeTime), OTPTypesEnum.Time.ToString("D"));
                dropDownList.Items.Add(li);

                // Add column offline
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeOffLine), OTPTypesEnum.OffLine.ToString("D"));
                dropDownList.Items.Add(li);

            }
            else if (option == OTPTypeOptionsEnum.GoogleSoftMobileDevices)
            {
                // Add column event
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeEvent), OTPTypesEnum.Event.ToString("D"));
                dropDownList.Items.Add(li);

                // Add column time
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeTime), OTPTypesEnum.Time.ToString("D"));
                dropDownList.Items.Add(li);
            }
            else if (option == OTPTypeOptionsEnum.MobileVirtualTokens)
            {
                // Add column time
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeTime), OTPTypesEnum.Time.ToString("D"));
                dropDownList.Items.Add(li);
            }
            else if (option == OTPTypeOptionsEnum.DesktopAuthenticator)
            {
                // Add column event
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeEvent), OTPTypesEnum.Event.ToString("D"));
                dropDownList.Items.Add(li);

                // Add column time
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeTime), OTPTypesEnum.Time.ToString("D"));
                dropDownList.Items.Add(li);

                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeTimePIN), OTPTypesEnum.TimeAndPasssword.ToString("D"));
                dropDownList.Items.Add(li);
            }
            else if (option == OTPTypeOptionsEnum.NymiSoftMobileDevices)
            {
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeTime), OTPTypesEnum.Time.ToString("D"));
                dropDownList.Items.Add(li);
            }
            else if (option == OTPTypeOptionsEnum.FIDODevices)
            {
                // Add passwordless option to dropdown. This should ONLY appear if user is assigning a token
                // AND the partner has allowed passwordless. In all other circumstances, passwordless should be
                // visible in the drop-down list table. This will be the case when exporting.
                if (isAddToken == false || SyleLioConfiguration.FidoPasswordlessEnabled(partnerSettings))
                {
                    dropDownList.Items.Add(new WebForms.ListItem
                    {
                        Text = SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeFidoUserVerification),
                        Value = OTPTypesEnum.FIDO2_UV.ToString("D")
                    });
                }
                
                // Checked separately from the passwordless condition, so configuration may allow
                // either FIDO2 mode without the other.
                if (isAddToken == false|| SyleLioConfiguration.FidoSecondFactorEnabled(partnerSettings))
                {
                    dropDownList.Items.Add(new WebForms.ListItem
                    {
                        Text = SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeFido2FA),
                        Value = OTPTypesEnum.FIDO2_2FA.ToString("D")
                    });
                }
                
                // U2F is added unconditionally, so with isAddToken true and both configuration
                // checks failing, the list still holds this one entry.
                dropDownList.Items.Add(new WebForms.ListItem
                {
                    Text = SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeU2F),
                    Value = OTPTypesEnum.FIDOU2F.ToString("D")
                });
            }
            else if (option == OTPTypeOptionsEnum.ImportDevice)
            {
                // Add column event
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeEvent), OTPTypesEnum.Event.ToString("D"));
                // ImportDevice lists the widest set in the chain, adding OCRA and the two dynamic
                // CVC modes to event, time and time-with-PIN.
                dropDownList.Items.Add(li);

                // Add column time
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeTime), OTPTypesEnum.Time.ToString("D"));
                dropDownList.Items.Add(li);

                // Add column time and password
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeTimePIN), OTPTypesEnum.TimeAndPasssword.ToString("D"));
                dropDownList.Items.Add(li);

                // Add column OCRA
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeOCRA), OTPTypesEnum.OCRA.ToString("D"));
                dropDownList.Items.Add(li);

                // Add column dynamic CVC event
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypedCvcEvent), OTPTypesEnum.DynamicCvcEvent.ToString("D"));
                dropDownList.Items.Add(li);

                // Add column dynamic CVC time
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypedCvcTime), OTPTypesEnum.DynamicCvcTime.ToString("D"));
                dropDownList.Items.Add(li);
            }
            else
            {
                // Add column event
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeEvent), OTPTypesEnum.Event.ToString("D"));
                dropDownList.Items.Add(li);

                // Add column event 256
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeEvent256), OTPTypesEnum.Event256.GetHashCode().ToString());
                dropDownList.Items.Add(li);

                // Add column time
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeTime), OTPTypesEnum.Time.ToString("D"));
                dropDownList.Items.Add(li);

                // Add column time 256
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeTime256), OTPTypesEnum.Time256.GetHashCode().ToString());
                dropDownList.Items.Add(li);

                // Add column time 512
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelOTPTypeTime512), OTPTypesEnum.Time512.GetHashCode().ToString());
                dropDownList.Items.Add(li);
            }

            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                // A stored FIDO2 mode that the partner settings have hidden has no item here, so
                // the first remaining FIDO entry is shown instead.
                if (dropDownList.Items[index].Value == otpTypeId)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Fills the list from the first table of dataSet, in row order, showing the "Partner Name"
        /// column and using the "Id" column as the value. Optional fixed entries come first: All
        /// with "-1", then None with "-2", both with literal English text rather than message
        /// lookups. No item is explicitly selected.
        /// </summary>
        public static void PopulatePartners(this DropDownList dropDownList, DataSet dataSet
            , bool? includeAll = false
            , bool? includeNone = false)
        {
            // Clear the list
            dropDownList.Items.Clear();

            // The nullable flags are compared with == true, so null behaves like false.
            if (includeAll == true)
            {
                dropDownList.Items.Add(new WebForms.ListItem("All", "-1"));
            }

            if (includeNone == true)
            {
                dropDownList.Items.Add(new WebForms.ListItem("None", "-2"));
            }

            // Add the items in the data set
            foreach (DataRow row in dataSet.Tables[0].Rows)
            {
                // The table must contain both columns, because DataRow's indexer throws for an
                // unknown column name. A DBNull cell becomes an empty string through ToString().
                dropDownList.Items.Add(new WebForms.ListItem(row["Partner Name"].ToString(), row["Id"].ToString()));
            }
        }

        /// <summary>
        /// Text-file import is always offered; Active Directory/LDAP import appears only when
        /// bHosted is false. On a hosted setup, a stored AD import type has no item, and the
        /// text-file entry is shown.
        /// </summary>
        public static void PopulatePartnerUserImportType(this DropDownList dropDownList, string importTypeId, bool bHosted)
        {
            // Clear the list
            dropDownList.Items.Clear();

            var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelImportTextFile), ImportPartnerUserImportTypeEnum.Text.ToString("D"));
            dropDownList.Items.Add(li);

            if (!bHosted)
            {
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelImportADLDAP), ImportPartnerUserImportTypeEnum.ActiveDirectory.ToString("D"));
                dropDownList.Items.Add(li);
            }

            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (dropDownList.Items[index].Value == importTypeId)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Builds the role filter, limited by the logged-in administrator's own role. Super
        /// administrators see all five entries, administrators see four (without super
        /// administrator), and other roles see help desk, no administrator and All. Role values
        /// come from SyleLioUserRoleUtility.ConvertAdminRoleToAdminPriv, except All, which uses the
        /// numeric AdminRoleEnum string. currentUserAdminPrivRole is matched against these values.
        /// </summary>
        public static void PopulatePartnerUserRole(this DropDownList dropDownList,
            AdminRoleEnum loggedInAdminRole,
            string currentUserAdminPrivRole)
        {
            // Clear the list
            dropDownList.Items.Clear();

            WebForms.ListItem li;

            if (loggedInAdminRole == AdminRoleEnum.SuperAdministrator)
            {
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSuperAdministratorRole),
                    SyleLioUserRoleUtility.ConvertAdminRoleToAdminPriv(AdminRoleEnum.SuperAdministrator));
                dropDownList.Items.Add(li);
            }

            if (loggedInAdminRole == AdminRoleEnum.SuperAdministrator || loggedInAdminRole == AdminRoleEnum.Administrator)
            {
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelAdministratorRole),
                    SyleLioUserRoleUtility.ConvertAdminRoleToAdminPriv(AdminRoleEnum.Administrator));
                dropDownList.Items.Add(li);
            }

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelHelpDeskRole), SyleLioUserRoleUtility.ConvertAdminRoleToAdminPriv(AdminRoleEnum.HelpDeskSupport));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelNoAdministratorRole), SyleLioUserRoleUtility.ConvertAdminRoleToAdminPriv(AdminRoleEnum.None));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelAllUsers), AdminRoleEnum.All.ToString("D"));
            dropDownList.Items.Add(li);

            // indexOfAll stays -1 unless the loop reaches the last item. Because All is added
            // last, it is recorded only when no earlier item matched. For example, an
            // Administrator login with an unknown role scans all four items, sets indexOfAll to 3,
            // and the check below selects it. If an earlier role matches, the loop breaks with
            // indexOfAll still -1, but the fallback is then skipped.
            int indexOfAll = -1;

            // Select the item in the drop down list
            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                // If currentUserAdminPrivRole is itself the All value, this test and the one below
                // hit on the same pass, so All is both recorded and selected.
                if (dropDownList.Items[index].Value == AdminRoleEnum.All.ToString("D"))
                {
                    indexOfAll = index;
                }
                if (dropDownList.Items[index].Value == currentUserAdminPrivRole)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
            // No item matched currentUserAdminPrivRole, so the selection falls back to the All
            // entry. The check looks for a matching item, because a populated drop-down always reports a selection.
            if (dropDownList.Items.FindByValue(currentUserAdminPrivRole) == null)
            {
                dropDownList.SelectedIndex = indexOfAll;
            }
        }

        // Sets comparator types for the grid query
        public static void PopulateQueryFilterComparator(this DropDownList dropDownList, string comparator)
        {
            //add new items - any, Begins With, is, contains 
            dropDownList.Items.Add(new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelFilterComparatorAny), "0"));
            // Items are appended to whatever the list already holds, because no Clear call
            // precedes them. Display order is Any, Begins With, Is, Contains while the values run
            // "0", "2", "3", "1", so a value is not its position: comparator "1" selects the
            // fourth entry.
            dropDownList.Items.Add(new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelFilterComparatorBeginsWith), "2"));
            dropDownList.Items.Add(new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelFilterComparatorIs), "3"));
            dropDownList.Items.Add(new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelFilterComparatorContains), "1"));

            //select the item in the drop down list
            for (int i = 0; i < dropDownList.Items.Count; i++)
            {
                // String.Equals on the item value tolerates a null comparator; nothing matches and
                // Any stays selected.
                if (dropDownList.Items[i].Value.Equals(comparator))
                {
                    dropDownList.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Same scheme as PopulateMinutes: 60 items at matching positions, non-positive input
        /// becoming index 0 and positive input used directly, so 59 is the highest second that
        /// names an item.
        /// </summary>
        public static void PopulateSeconds(this DropDownList dropDownList, int seconds)
        {
            dropDownList.Items.Clear();

            foreach (var i in Enumerable.Range(0, 60))
            {
                var text = i.ToString();
                dropDownList.Items.Add(new WebForms.ListItem(text, text));
            }

            dropDownList.SelectedIndex = (seconds > 0 ? seconds : 0);
        }

        /// <summary>
        /// Offers e-mail and, unless showSms is false, SMS as delivery channels. Values are enum
        /// member names from ToString(), so sendOptions must match the name exactly, including
        /// case. A null or unmatched value leaves e-mail, the first entry, selected. With showSms
        /// false, a stored SMS choice has no item and e-mail is shown.
        /// </summary>
        public static void PopulateSendNotificationTransport(this DropDownList dropDownList, string sendOptions, bool showSms = true)
        {
            dropDownList.Items.Clear();
            dropDownList.Items.Add(new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSendViaEmail), NotificationTransportEnum.Email.ToString()));
            if (showSms)
            {
                dropDownList.Items.Add(new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSendViaSms), NotificationTransportEnum.Sms.ToString()));
            }
            for (int ii = 0; ii < dropDownList.Items.Count; ii++)
            {
                if (dropDownList.Items[ii].Value.Equals(sendOptions))
                {
                    dropDownList.SelectedIndex = ii;
                    break;
                }
            }
        }

        /// <summary>
        /// Offers no provider or Twilio, valued by numeric SmsProvidersEnum strings. SelectedIndex
        /// is set to 0 before the search, so None is the explicit default. The string "-1" also
        /// means "no choice", because the OR makes the first pass match, again selecting None.
        /// </summary>
        public static void PopulateSmsServerProvider(this DropDownList dropDownList, string smsProvider)
        {
            // Clear the list
            dropDownList.Items.Clear();

            var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSMSProviderNone), SmsProvidersEnum.None.ToString("D"));
            dropDownList.Items.Add(li);

            var li1 = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSMSProviderTwilio), SmsProvidersEnum.Twilio.ToString("D"));
            dropDownList.Items.Add(li1);

            dropDownList.SelectedIndex = 0;

            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                // smsProvider must not be null: whenever the value comparison fails, Equals is
                // called on it.
                if (dropDownList.Items[index].Value == smsProvider || smsProvider.Equals("-1"))
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Three access-time policies (any time, no access, a specific range), selected by numeric
        /// AccessTimeRestrictionsEnum string. An unmatched accessTimeTypeId leaves unrestricted
        /// access, the first item, shown.
        /// </summary>
        public static void PopulateSsoAccessTimeOptions(this DropDownList dropDownList, string accessTimeTypeId)
        {
            // Clear the list
            dropDownList.Items.Clear();

            var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOAnyTime), AccessTimeRestrictionsEnum.NoRestriction.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSONoTime), AccessTimeRestrictionsEnum.NoAccess.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOSelectTime), AccessTimeRestrictionsEnum.SpecificTimeRange.ToString("D"));
            dropDownList.Items.Add(li);

            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (dropDownList.Items[index].Value == accessTimeTypeId)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Four ways an SSO app can be started, keyed by SSOAppsStartOptionsEnum numbers. The
        /// parameter is passed to String.Equals on the item value, so null yields no match rather
        /// than an exception, and the IdP-only entry stays selected.
        /// </summary>
        public static void PopulateSsoAppStartOptions(this DropDownList dropDownList, string acccessTimeTypeId)
        {
            // Clear the list
            dropDownList.Items.Clear();

            var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOStartIdpOnly), SSOAppsStartOptionsEnum.IdpOnly.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOStartSPOnly), SSOAppsStartOptionsEnum.SPOnly.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOStartIdpAndSP), SSOAppsStartOptionsEnum.IdPAndSP.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOStartIdpAndSPRedirect), SSOAppsStartOptionsEnum.IdPOnlyAndSPLaunch.ToString("D"));
            dropDownList.Items.Add(li);

            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (dropDownList.Items[index].Value.Equals(acccessTimeTypeId))
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Lists SSO application types filtered by protocol. All shows SAML2, form POST, form GET,
        /// OAuth2 and OpenID; each other filter shows only its own group, with WebForm contributing
        /// both form entries. Values are numeric SSOAppTypesEnum strings matched against pppType. A
        /// filter value not tested here produces an empty list.
        /// </summary>
        public static void PopulateSsoAppType(this DropDownList dropDownList, SSOAppTypeOptionsEnum filter, string pppType)
        {
            // Clear the list
            dropDownList.Items.Clear();

            WebForms.ListItem li;

            if (filter == SSOAppTypeOptionsEnum.All || filter == SSOAppTypeOptionsEnum.SAML2)
            {
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOAppTypeSAML2), SSOAppTypesEnum.SAML2.ToString("D"));
                dropDownList.Items.Add(li);
            }

            if (filter == SSOAppTypeOptionsEnum.All || filter == SSOAppTypeOptionsEnum.WebForm)
            {
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOAppTypeFormPOST), SSOAppTypesEnum.FormPut.ToString("D"));
                dropDownList.Items.Add(li);

                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOAppTypeFormGET), SSOAppTypesEnum.FormGet.ToString("D"));
                dropDownList.Items.Add(li);
            }

            if (filter == SSOAppTypeOptionsEnum.All || filter == SSOAppTypeOptionsEnum.OAuth2)
            {
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOAppTypeFormOAuth2), SSOAppTypesEnum.OAuth.ToString("D"));
                dropDownList.Items.Add(li);
            }

            if (filter == SSOAppTypeOptionsEnum.All || filter == SSOAppTypeOptionsEnum.OpenID)
            {
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOAppTypeOpenID), SSOAppTypesEnum.OpenID.ToString("D"));
                dropDownList.Items.Add(li);
            }
            //select the item in the drop down list
            for (int i = 0; i < dropDownList.Items.Count; i++)
            {
                if (dropDownList.Items[i].Value == pppType)
                {
                    dropDownList.SelectedIndex = i;
                    break;
                }

            }
        }

        /// <summary>
        /// Three responses to a policy violation (log, enforce, ignore), valued by
        /// PolicyViolationEnforcementEnum numbers. Log comes first, so it is what shows when
        /// accessTimeTypeId matches nothing.
        /// </summary>
        public static void PopulateSsoPolicyEnforcement(this DropDownList dropDownList, string accessTimeTypeId)
        {
            // Clear the list
            dropDownList.Items.Clear();

            var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOEnforceLog), PolicyViolationEnforcementEnum.Log.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOEnforceHard), PolicyViolationEnforcementEnum.Enforce.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOEnforceIgnore), PolicyViolationEnforcementEnum.Ignore.ToString("D"));
            dropDownList.Items.Add(li);

            // Select the item in the drop down list
            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (dropDownList.Items[index].Value == accessTimeTypeId)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Four 2FA enforcement levels for SSO on mobile, valued by SecureSSOEnforcementOptionsEnum
        /// numbers. Matching ignores case, and the literal text "NULL" in any casing counts as a
        /// match on the first pass, selecting None.
        /// </summary>
        public static void PopulateSsoSecureMobileOption(this DropDownList dropDownList, string authTypeId)
        {
            // Clear the list
            dropDownList.Items.Clear();

            var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOSecureMobileOptionName), SecureSSOEnforcementOptionsEnum.None.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOSecureMobileOptionRequire2fA), SecureSSOEnforcementOptionsEnum.Require2FA.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOSecureMobileOptionUse2fASilent), SecureSSOEnforcementOptionsEnum.Use2FASilent.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOSecureMobileOptionUse2fAIfAvailable), SecureSSOEnforcementOptionsEnum.Use2FAIfAvailable.ToString("D"));
            dropDownList.Items.Add(li);

            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                // authTypeId must not be a null reference, because its Equals is called whenever
                // the value comparison fails; ordinal ignore-case comparison makes "null" and
                // "Null" behave like "NULL".
                if (dropDownList.Items[index].Value.Equals(authTypeId, StringComparison.OrdinalIgnoreCase) ||
                    authTypeId.Equals("NULL", StringComparison.OrdinalIgnoreCase))
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Offers the two SAML 2.0 single logout bindings, HTTP-POST and HTTP-Redirect, whose
        /// values are the standard binding URNs. The stored binding must be the full URN string;
        /// "HTTP-POST" alone matches nothing, and the POST entry stays selected only because it is
        /// first.
        /// </summary>
        public static void PopulateSsoSloBinding(this DropDownList dropDownList, string accessTimeTypeId)
        {
            // Clear the list
            dropDownList.Items.Clear();

            var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOSloBindingHttpPost), "urn:oasis:names:tc:SAML:2.0:bindings:HTTP-POST");
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOSloBindingHttpRedirect), "urn:oasis:names:tc:SAML:2.0:bindings:HTTP-Redirect");
            dropDownList.Items.Add(li);

            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (dropDownList.Items[index].Value == accessTimeTypeId)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Five sources for the SAML subject (email, username, SSO username, persistent,
        /// transient), valued by the numeric form of SSOSubjectSourceEnum even though the member
        /// names are words. accessTimeTypeId must therefore hold the number, not the name.
        /// </summary>
        public static void PopulateSsoSubjectSource(this DropDownList dropDownList, string accessTimeTypeId)
        {
            // Clear the list
            dropDownList.Items.Clear();

            var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOSubjectSourceEmail), SSOSubjectSourceEnum.email.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOSubjectSourceUsername), SSOSubjectSourceEnum.username.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOSubjectSourceSSOUsername), SSOSubjectSourceEnum.userssoname.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOSubjectSourceSSOPersistent), SSOSubjectSourceEnum.persistent.ToString("D"));
            dropDownList.Items.Add(li);

            li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOSubjectSourceSSOTransient), SSOSubjectSourceEnum.transient.ToString("D"));
            dropDownList.Items.Add(li);

            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (dropDownList.Items[index].Value == accessTimeTypeId)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// A single SyleLio directory entry; the loop can only match it, and the control reports it
        /// as selected either way.
        /// </summary>
        public static void PopulateSsoSubjectType(this DropDownList dropDownList, string accessTimeTypeId)
        {
            // Clear the list
            dropDownList.Items.Clear();

            var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOSubjectSyleLioDirectory), SSOSubjectTypeEnum.SyleLioDirectory.ToString("D"));
            dropDownList.Items.Add(li);

            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (dropDownList.Items[index].Value == accessTimeTypeId)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// A single SyleLio authentication engine entry, valued by its numeric
        /// AuthenticationEngineEnum string; any authTypeId leaves this entry shown.
        /// </summary>
        public static void PopulateSsoUserAuthenticationType(this DropDownList dropDownList, string authTypeId)
        {
            // Clear the list
            dropDownList.Items.Clear();

            var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSSOSyleLioAuth), AuthenticationEngineEnum.SyleLio_DF.ToString("D"));
            dropDownList.Items.Add(li);

            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (dropDownList.Items[index].Value == authTypeId)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Lists every time zone the host reports through TimeZoneInfo.GetSystemTimeZones, showing
        /// DisplayName and storing Id. tz must equal an Id exactly, using the case-sensitive ==
        /// comparison. The set of zones comes from the host, so a stored Id absent on this machine
        /// leaves the first listed zone selected.
        /// </summary>
        public static void PopulateTimeZone(this DropDownList dropDownList, string tz)
        {
            ReadOnlyCollection<TimeZoneInfo> tzs = TimeZoneInfo.GetSystemTimeZones();
            dropDownList.Items.Clear();
            WebForms.ListItem li = null;
            foreach (var timeZoneInfo in tzs)
            {
                li = new WebForms.ListItem(timeZoneInfo.DisplayName, timeZoneInfo.Id);
                dropDownList.Items.Add(li);
            }
            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if ((dropDownList.Items[index].Value == tz))
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        /// <summary>
        /// Offers the directories a user can authenticate against, valued by numeric
        /// AuthenticationDirectoryEnum strings, and selects authTypeId's match. A stored directory
        /// type that the hosted filter removed has no item, which leaves SyleLio authentication
        /// selected.
        /// </summary>
        public static void PopulateUserAuthenticationType(this DropDownList dropDownList, string authTypeId, bool bHosted)
        {
            // Clear the list
            dropDownList.Items.Clear();

            var li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelSyleLioAuth), AuthenticationDirectoryEnum.SyleLio.ToString("D"));
            dropDownList.Items.Add(li);

            // Directory-backed options are offered only when the service is not hosted. Hosted
            // setups get SyleLio authentication only.
            if (!bHosted)
            {
                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelADAuth), AuthenticationDirectoryEnum.ActiveDirectory.ToString("D"));
                dropDownList.Items.Add(li);

                li = new WebForms.ListItem(SyleLioMessageUtility.GetHtmlEncodedSystemMessage(MessageMapping.GEN_LabelLdap), AuthenticationDirectoryEnum.Ldap.ToString("D"));
                dropDownList.Items.Add(li);
            }

            for (int index = 0; index < dropDownList.Items.Count; index++)
            {
                if (dropDownList.Items[index].Value == authTypeId)
                {
                    dropDownList.SelectedIndex = index;
                    break;
                }
            }
        }

        // Sorts DropDownList Alphabetically
        private static void SortDdl(ref DropDownList objDdl)
        {
            // Create ArrayList collection
            var arraysTexts = new System.Collections.ArrayList();

            // Texts are sorted on their own and the values are looked up again afterwards.
            // ArrayList.Sort on strings uses the default comparer, which compares with the current
            // culture, so the final order can change with the thread's culture.
            var arraysValues = new System.Collections.ArrayList();

            // Add all ddl items text into collection
            foreach (WebForms.ListItem li in objDdl.Items)
            {
                arraysTexts.Add(li.Text);
            }
            // Sort collection
            arraysTexts.Sort();
            // Add all ddl items value into collection
            foreach (object text in arraysTexts)
            {
                // FindByText returns the first item with that text, so if two items share a text,
                // both rebuilt entries get the first one's value. Every text looked up here came
                // from the same items, so the lookup never comes back empty.
                var value = objDdl.Items.FindByText(text.ToString()).Value;
                arraysValues.Add(value);
            }
            //Clear ddl items
            objDdl.Items.Clear();
            // Add all ddl items after sort
            for (int index = 0; index < arraysTexts.Count; index++)
            {
                // Fresh ListItem objects replace the originals, so only Text and Value carry over;
                // Selected flags, Enabled state and attributes on the old items do not, which is
                // why the caller's selection step must run after this sort.
                WebForms.ListItem oListItem = new WebForms.ListItem(arraysTexts[index].ToString(), arraysValues[index].ToString());
                objDdl.Items.Add(oListItem);
            }
        }
    }
}
