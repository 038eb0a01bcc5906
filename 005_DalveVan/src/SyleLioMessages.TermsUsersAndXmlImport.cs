/*
 * Supplies localized text as static read-only properties; each getter passes its own property
 * name, through nameof, as the lookup key to ResourceManager.GetString along with resourceCulture.
 * Nothing is cached here, so every read repeats the lookup and uses whatever resourceCulture holds
 * at that moment. Because the key comes from nameof, the identifier and the resource entry have to
 * match exactly, and renaming a property changes which entry it reads.
 */
namespace DalveVan
{
    internal partial class SyleLioMessages
    {
        /// <summary>
        /// For example, reading SsoUploadSucceeded calls GetString("SsoUploadSucceeded",
        /// resourceCulture); every property below follows this same pattern with no added logic.
        /// </summary>
        internal static string SsoUploadSucceeded => ResourceManager.GetString(nameof(SsoUploadSucceeded), resourceCulture);

        internal static string SsoUploadWarning => ResourceManager.GetString(nameof(SsoUploadWarning), resourceCulture);

        /// <summary>
        /// The TermsOfUseEditor entries share one prefix but each is an independent key, and the
        /// getter adds no fallback of its own to another entry.
        /// </summary>
        internal static string TermsOfUseEditorCancelButtonText => ResourceManager.GetString(nameof(TermsOfUseEditorCancelButtonText), resourceCulture);

        internal static string TermsOfUseEditorClosePreviewButtonText => ResourceManager.GetString(nameof(TermsOfUseEditorClosePreviewButtonText), resourceCulture);

        internal static string TermsOfUseEditorDownloadButtonText => ResourceManager.GetString(nameof(TermsOfUseEditorDownloadButtonText), resourceCulture);

        internal static string TermsOfUseEditorHeaderText => ResourceManager.GetString(nameof(TermsOfUseEditorHeaderText), resourceCulture);

        internal static string TermsOfUseEditorNotSaved => ResourceManager.GetString(nameof(TermsOfUseEditorNotSaved), resourceCulture);

        internal static string TermsOfUseEditorPreviewButtonText => ResourceManager.GetString(nameof(TermsOfUseEditorPreviewButtonText), resourceCulture);

        internal static string TermsOfUseEditorPreviewText => ResourceManager.GetString(nameof(TermsOfUseEditorPreviewText), resourceCulture);

        internal static string TermsOfUseEditorSaveButtonText => ResourceManager.GetString(nameof(TermsOfUseEditorSaveButtonText), resourceCulture);

        internal static string TermsOfUseEditorSaved => ResourceManager.GetString(nameof(TermsOfUseEditorSaved), resourceCulture);

        /// <summary>
        /// TermsOfUseHeaderText is a separate key from TermsOfUseEditorHeaderText, so editing one
        /// resource entry leaves the other unchanged.
        /// </summary>
        internal static string TermsOfUseHeaderText => ResourceManager.GetString(nameof(TermsOfUseHeaderText), resourceCulture);

        /// <summary>
        /// Failed and Succeeded results come in pairs of distinct keys, and each entry of a pair is
        /// read on its own.
        /// </summary>
        internal static string TokenDeleteFailed => ResourceManager.GetString(nameof(TokenDeleteFailed), resourceCulture);

        internal static string TokenDeleteSucceeded => ResourceManager.GetString(nameof(TokenDeleteSucceeded), resourceCulture);

        /// <summary>
        /// nameof keeps the underscores and the lowercase prefix, so the key is literally
        /// ucMobileUsage_cbOath; the same holds for the other ucMobileUsage_ entries.
        /// </summary>
        internal static string ucMobileUsage_cbOath => ResourceManager.GetString(nameof(ucMobileUsage_cbOath), resourceCulture);

        internal static string ucMobileUsage_cbPasswordless => ResourceManager.GetString(nameof(ucMobileUsage_cbPasswordless), resourceCulture);

        internal static string ucMobileUsage_cbPush => ResourceManager.GetString(nameof(ucMobileUsage_cbPush), resourceCulture);

        internal static string ucMobileUsage_cbPushFido => ResourceManager.GetString(nameof(ucMobileUsage_cbPushFido), resourceCulture);

        internal static string ucMobileUsage_cbRequireCreds => ResourceManager.GetString(nameof(ucMobileUsage_cbRequireCreds), resourceCulture);

        internal static string ucMobileUsage_lblMobileUsage => ResourceManager.GetString(nameof(ucMobileUsage_lblMobileUsage), resourceCulture);

        /// <summary>
        /// Upper-case names with underscores are keys too: nameof yields
        /// UPDATE_TRANSACTION_STATUS_FAILED verbatim as the string passed to GetString.
        /// </summary>
        internal static string UPDATE_TRANSACTION_STATUS_FAILED => ResourceManager.GetString(nameof(UPDATE_TRANSACTION_STATUS_FAILED), resourceCulture);

        internal static string UpdateDeviceUserDefinedNameError => ResourceManager.GetString(nameof(UpdateDeviceUserDefinedNameError), resourceCulture);

        /// <summary>
        /// These properties are internal static, so only code in this assembly can read them, and
        /// no instance of the class is needed.
        /// </summary>
        internal static string UserAddFailed => ResourceManager.GetString(nameof(UserAddFailed), resourceCulture);

        internal static string UserAddSucceeded => ResourceManager.GetString(nameof(UserAddSucceeded), resourceCulture);

        internal static string UserDeleteConfirmationMessage => ResourceManager.GetString(nameof(UserDeleteConfirmationMessage), resourceCulture);

        internal static string UserGroupDeleteFailed => ResourceManager.GetString(nameof(UserGroupDeleteFailed), resourceCulture);

        internal static string UserGroupDeleteSucceeded => ResourceManager.GetString(nameof(UserGroupDeleteSucceeded), resourceCulture);

        internal static string UserGroupUpdateFailed => ResourceManager.GetString(nameof(UserGroupUpdateFailed), resourceCulture);

        internal static string UserGroupUpdateSucceeded => ResourceManager.GetString(nameof(UserGroupUpdateSucceeded), resourceCulture);

        /// <summary>
        /// UsersDeletedSuccessfully and UsersDeleteFailed are plural names distinct from the
        /// singular User entries, so they read different resource entries.
        /// </summary>
        internal static string UsersDeletedSuccessfully => ResourceManager.GetString(nameof(UsersDeletedSuccessfully), resourceCulture);

        internal static string UsersDeleteFailed => ResourceManager.GetString(nameof(UsersDeleteFailed), resourceCulture);

        internal static string UserSendLoginEmailFailed => ResourceManager.GetString(nameof(UserSendLoginEmailFailed), resourceCulture);

        internal static string UserSendLoginEmailSucceeded => ResourceManager.GetString(nameof(UserSendLoginEmailSucceeded), resourceCulture);

        internal static string UserUpdateFailed => ResourceManager.GetString(nameof(UserUpdateFailed), resourceCulture);

        internal static string UserUpdateSucceeded => ResourceManager.GetString(nameof(UserUpdateSucceeded), resourceCulture);

        /// <summary>
        /// The UTI_TRANSACTION_ entries are looked up exactly as spelled, prefix included; any new
        /// property added here reads its text from the resource entry with the identical name.
        /// </summary>
        internal static string UTI_TRANSACTION_APPROVAL_CODE_NOT_SPECIFIED => ResourceManager.GetString(nameof(UTI_TRANSACTION_APPROVAL_CODE_NOT_SPECIFIED), resourceCulture);

        internal static string UTI_TRANSACTION_APPROVAL_MISMATCH => ResourceManager.GetString(nameof(UTI_TRANSACTION_APPROVAL_MISMATCH), resourceCulture);

        internal static string UTI_TRANSACTION_REFERENCE_DUPLICATE => ResourceManager.GetString(nameof(UTI_TRANSACTION_REFERENCE_DUPLICATE), resourceCulture);

        internal static string UTI_TRANSACTION_REFERENCE_NOT_FOUND => ResourceManager.GetString(nameof(UTI_TRANSACTION_REFERENCE_NOT_FOUND), resourceCulture);

        internal static string UTI_TRANSACTION_REFERENCE_NOT_SPECIFIED => ResourceManager.GetString(nameof(UTI_TRANSACTION_REFERENCE_NOT_SPECIFIED), resourceCulture);

        /// <summary>
        /// The xmlDeviceImporter entries keep a lowercase first letter and their spelling as
        /// written, and both are part of the key, so the matching resource entries must carry the
        /// same form.
        /// </summary>
        internal static string xmlDeviceImporterCounterValueNotFound => ResourceManager.GetString(nameof(xmlDeviceImporterCounterValueNotFound), resourceCulture);

        internal static string xmlDeviceImporterInvalidDigestMethod => ResourceManager.GetString(nameof(xmlDeviceImporterInvalidDigestMethod), resourceCulture);

        internal static string xmlDeviceImporterInvalidEncryptionMethod => ResourceManager.GetString(nameof(xmlDeviceImporterInvalidEncryptionMethod), resourceCulture);

        internal static string xmlDeviceImporterInvalidItem => ResourceManager.GetString(nameof(xmlDeviceImporterInvalidItem), resourceCulture);

        internal static string xmlDeviceImporterInvalidPBEIteration => ResourceManager.GetString(nameof(xmlDeviceImporterInvalidPBEIteration), resourceCulture);

        internal static string xmlDeviceImporterInvalidXMLContainer => ResourceManager.GetString(nameof(xmlDeviceImporterInvalidXMLContainer), resourceCulture);

        internal static string xmlDeviceImporterMustOpen => ResourceManager.GetString(nameof(xmlDeviceImporterMustOpen), resourceCulture);

        /// <summary>
        /// This property and the next one are matched by their exact identifiers, so their resource
        /// entries must use the identical spelling for the lookup to find them.
        /// </summary>
        internal static string xmlDeviceImporterSecretTagCannotbeDevcrypted => ResourceManager.GetString(nameof(xmlDeviceImporterSecretTagCannotbeDevcrypted), resourceCulture);

        internal static string xmlDeviceImporterSecretTagDisgestInvalid => ResourceManager.GetString(nameof(xmlDeviceImporterSecretTagDisgestInvalid), resourceCulture);

        internal static string xmlDeviceImporterSecretValueNotFound => ResourceManager.GetString(nameof(xmlDeviceImporterSecretValueNotFound), resourceCulture);

        internal static string xmlDeviceImporterTagEmpty => ResourceManager.GetString(nameof(xmlDeviceImporterTagEmpty), resourceCulture);

        internal static string xmlDeviceImporterTagInvalid => ResourceManager.GetString(nameof(xmlDeviceImporterTagInvalid), resourceCulture);

        internal static string xmlDeviceImporterTagInvalidAlgorithm => ResourceManager.GetString(nameof(xmlDeviceImporterTagInvalidAlgorithm), resourceCulture);

        internal static string xmlDeviceImporterTagInvalidCounter => ResourceManager.GetString(nameof(xmlDeviceImporterTagInvalidCounter), resourceCulture);

        internal static string xmlDeviceImporterTagInvalidMissingChildTag => ResourceManager.GetString(nameof(xmlDeviceImporterTagInvalidMissingChildTag), resourceCulture);

        internal static string xmlDeviceImporterTagInvalidMissingName => ResourceManager.GetString(nameof(xmlDeviceImporterTagInvalidMissingName), resourceCulture);

        internal static string xmlDeviceImporterTagMissing => ResourceManager.GetString(nameof(xmlDeviceImporterTagMissing), resourceCulture);

        /// <summary>
        /// The two truncation keys differ only in their last words; each maps to its own entry, and
        /// neither getter checks or formats the text it returns.
        /// </summary>
        internal static string xmlDeviceImporterTruncationTagInvalidLength => ResourceManager.GetString(nameof(xmlDeviceImporterTruncationTagInvalidLength), resourceCulture);

        internal static string xmlDeviceImporterTruncationTagNotNumeric => ResourceManager.GetString(nameof(xmlDeviceImporterTruncationTagNotNumeric), resourceCulture);
    }
}
