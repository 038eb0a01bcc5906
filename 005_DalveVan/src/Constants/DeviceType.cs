/*
 * Class-based enumeration of device types keyed by Id, with a None entry at Id -1. A group of
 * alias fields gives second names to existing instances rather than creating new ones, so each
 * alias and its target are the same object. Find searches All, and an explicit int conversion
 * exposes the Id.
 */
using System.Linq;

namespace DalveVan.Constants
{
    public sealed class DeviceType
    {
        // no-op factory implementation to enforce the enum semantics
        private DeviceType(int id, string name)
        {
            Id = id;
            Name = name;
        }
        public int Id { get; }
        public string Name { get; }


        public static readonly DeviceType CellPhoneSMS = new DeviceType(7, "Cell Phone SMS");

        public static readonly DeviceType CellPhoneVoice = new DeviceType(10, "Cell Phone Voice");

        public static readonly DeviceType CellPhoneVoiceNoOTP = new DeviceType(11, "Cell Phone Voice No OTP");

        public static readonly DeviceType Desktop = new DeviceType(1, "Desktop Token");

        public static readonly DeviceType ElectronicCard = new DeviceType(4, "Electronic Card");

         public static readonly DeviceType FIDO = new DeviceType(12, "Fido");

        public static readonly DeviceType FOB = new DeviceType(0, "FOB");
        public static readonly DeviceType GoogleAuthenticator = new DeviceType(8, "Google Authenticator Compliant");

        public static readonly DeviceType None = new DeviceType(-1, "None");

        public static readonly DeviceType NymiBand = new DeviceType(13, "Nymi Band");
        public static readonly DeviceType MatrixCard = new DeviceType(6, "Matrix Card");
        public static readonly DeviceType SmartCard = new DeviceType(5, "Smart Card");


        public static readonly DeviceType SyleLioAuthenticatorMobile = new DeviceType(9, "PelreZa Authenticator Token");
        public static readonly DeviceType Treo = new DeviceType(14, "Treo");
        
        // Names the AuthServerApi jobs use for the mobile authenticator and the app and voice types.
        public static readonly DeviceType MobileAuthenticatorId = SyleLioAuthenticatorMobile;
        /// <summary>
        /// Each alias must be declared after the instance it points to; placed above it, the alias
        /// would read that field before initialization and hold null.
        /// </summary>
        public static readonly DeviceType WebApnId = CellPhoneSMS;
        public static readonly DeviceType VoiceApnId = CellPhoneVoice;
        public static readonly DeviceType WebAppId = GoogleAuthenticator;
        public static readonly DeviceType VoiceAppId = CellPhoneVoiceNoOTP;

        /// <summary>
        /// Lets callers write (int)DeviceType.Treo to get 14; converting a null reference throws
        /// NullReferenceException because the body reads Id.
        /// </summary>
        public static explicit operator int(DeviceType deviceType) => deviceType.Id;

        /// <summary>
        /// Holds 14 instances with distinct Ids; the aliases are not listed separately because they
        /// are the same objects.
        /// </summary>
        public static readonly DeviceType[] All = { CellPhoneSMS, CellPhoneVoice, CellPhoneVoiceNoOTP, Desktop, ElectronicCard, FIDO, FOB, GoogleAuthenticator, None, NymiBand,
            MatrixCard, SmartCard, SyleLioAuthenticatorMobile, Treo };

        /// <summary>
        /// Find(-1) returns None, a real instance, while an Id with no entry, such as 2 or 3,
        /// returns null, so callers must handle both outcomes.
        /// </summary>
        public static DeviceType Find(int id)
        {
            return All.SingleOrDefault(deviceType => deviceType.Id == id);
        }
    }
}
