namespace DalveVan.Enums
{
    /// <summary>
    /// Names the AuthServerApi jobs give the stored device types; each takes the DeviceTypesEnum
    /// code of the same kind of device. EmailChevy, SyleLioCRDevice and MobileSso have no code
    /// there and get codes of their own.
    /// </summary>
    public enum DeviceTypeEnum
    {
        R_Series = (int)DeviceTypesEnum.FOB,
        Desktop = (int)DeviceTypesEnum.Desktop,
        Synchronizer = (int)DeviceTypesEnum.Desktop,
        HardwareToken = (int)DeviceTypesEnum.HardToken,
        RB_Series = (int)DeviceTypesEnum.ElectronicCard,
        SmartCard = (int)DeviceTypesEnum.SmartCard,
        HardwareTokenSmartCard = (int)DeviceTypesEnum.SmartCard,
        R_TableToken = (int)DeviceTypesEnum.MatrixCard,
        ReactiveTexting = (int)DeviceTypesEnum.CellPhoneSMS,
        AndroidMobileAuth = (int)DeviceTypesEnum.GoogleAuthenticator,
        AndroidDevice = (int)DeviceTypesEnum.GoogleAuthenticator,
        MobileDevice = (int)DeviceTypesEnum.SyleLioAuthenticatorMobile,
        SyleLioMobileDevice = (int)DeviceTypesEnum.SyleLioAuthenticatorMobile,
        SureVVmobileID = (int)DeviceTypesEnum.SyleLioAuthenticatorMobile,
        ActiveTexting = (int)DeviceTypesEnum.CellPhoneVoice,
        FIDO2 = (int)DeviceTypesEnum.FIDO,
        NymiAndroidMobileAuth = (int)DeviceTypesEnum.NymiBand,
        SearchQ1 = (int)DeviceTypesEnum.Treo,
        EmailChevy = 100,
        SyleLioCRDevice = 101,
        MobileSso = 102
    }
}
