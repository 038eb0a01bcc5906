namespace DalveVan.Enums
{
    /// <summary>
    /// Gaps at 2 and 3 keep stored codes for later types in place; None is -1. HardToken and
    /// HardTokenSerial take those codes; FidoSecurityKeyRing and MobileApp name FIDO and the mobile app.
    /// </summary>
    public enum DeviceTypesEnum
    {
        None = -1,
        FOB = 0,
        Desktop = 1,
        ElectronicCard = 4,
        SmartCard = 5,
        MatrixCard = 6,
        CellPhoneSMS = 7,
        GoogleAuthenticator = 8,
        SyleLioAuthenticatorMobile = 9,
        CellPhoneVoice = 10,
        CellPhoneVoiceNoOTP = 11,
        FIDO = 12,
        NymiBand = 13,
        Treo = 14,
        HardToken = 2,
        HardTokenSerial = 3,
        FidoSecurityKeyRing = FIDO,
        MobileApp = SyleLioAuthenticatorMobile,
        FidoSecurityKeyRingCoreMobile = 15,
        FidoSecurityKeyRingDesktop = 16,
        Windows = 17,
        MacOS = 18
    }
}
