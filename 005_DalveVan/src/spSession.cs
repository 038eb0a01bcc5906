/*
 * Holds per-session state for a partner user: session token, partner id, time zone and display
 * formats derived from the culture. Initialize has to run after CurrentUser is assigned. It stamps
 * the login and disable dates, fills empty user fields with placeholder values, and resolves the
 * session time zone through GetCurrentPartnerUserTimeZone, copying that zone to the user when the
 * user has none. DateFormat and TimeFormat read the current thread's UI culture on each access.
 */
using System;
using DalveVan.Crypto;
using DalveVan.Database;
using System.Runtime.CompilerServices;
using DalveVan.Extensions;

namespace DalveVan
{
    [Serializable]
    public class spSession
    {
        public Database.TablePartnerUser CurrentUser { get; set; }

        /// <summary>
        /// Widens single-letter month and day tokens so values are zero-padded, e.g. "M/d/yyyy"
        /// becomes "MM/dd/yyyy"; a pattern that already contains MM or dd is left alone for that
        /// part.
        /// </summary>
        public string DateFormat
        {
            get
            {
                var result = System.Threading.Thread.CurrentThread.CurrentUICulture.DateTimeFormat.ShortDatePattern;
            
                if(!result.Contains("MM"))
                {
                    result = result.Replace("M", "MM");
                }

                if(!result.Contains("dd"))
                {
                    result = result.Replace("d", "dd");
                }
                return result;
            }
        }

        private string _sessionToken = string.Empty;
        public string SessionToken
        {
            get
            {
                return _sessionToken;
            }
            set
            {
                _sessionToken = value;
            }
        }
        

        /// <summary>
        /// Doubles hour tokens only when the doubled form is absent: "h:mm:ss tt" becomes "hh:mm:ss
        /// tt", while "HH:mm:ss" stays unchanged because neither Replace finds anything to widen.
        /// </summary>
        public string TimeFormat
        {
            get
            {

                var result = System.Threading.Thread.CurrentThread.CurrentUICulture.DateTimeFormat.LongTimePattern;
                
                if (!result.Contains("hh"))
                {
                    result = result.Replace("h", "hh");
                }
                if (!result.Contains("HH"))
                {
                    result = result.Replace("H", "HH");
                }
                return result;
            }


            
        }

        /// <summary>
        /// Wraps both patterns in a composite format item, e.g. "{0:MM/dd/yyyy hh:mm:ss tt}" under
        /// en-US.
        /// </summary>
        public string DateTimeGridColumnDataFormat
        {
            get
            {
                return "{0:" + this.DateFormat + " " + this.TimeFormat + "}";
            }
        }

        public string DomainName { get; set; } = string.Empty;

        public int DirAuthType { get; set; }

        public static String SESSION_CONST = "spSession";

        public bool HostedInstall { get; set; } = true;

        public string IpAddress { get; set; } = string.Empty;

        public KeyManagement KeyManager { get; set; }

        public bool OtpValidated { get; set;  }

        public int PartnerId { get; set; } = -1; 

        public bool PasswordChangeRequired { get; set; }

        public string TimeZone { get; set; } = string.Empty;

        /// <summary>
        /// Returns the user's own time zone when it is set, otherwise the partner's from
        /// Util.GetPartnerTimeZone; any exception, including one from a null partnerUser, leaves
        /// the "Eastern Standard Time" default.
        /// </summary>
        public string GetCurrentPartnerUserTimeZone(Connection conn, TablePartnerUser partnerUser)
        {
            string result = "Eastern Standard Time";

            try
            {
                if (!StringExtensions.IsNullOrEmpty(partnerUser.TimeZone))
                {
                    return partnerUser.TimeZone;
                }

                result = Util.GetPartnerTimeZone(conn, partnerUser.PartnerId);

            }
            catch (Exception ex)
            {
            }

            return result;
        }

        public void Initialize(Connection conn)
        {
            // After the next line, now holds the time one month ahead; it is reused as the disable
            // date and as the default password expiration.
            DateTime now = DateTime.Now;
            now = now.AddMonths(1);

            DateTime past = DateTime.Now;
            past = past.AddMonths(-1);

            // A null CurrentUser throws here, before any field has been changed.
            CurrentUser.LastLoginDate = DateTime.Now;

            CurrentUser.DisabledDate = now;

            if (!CurrentUser.TimeZoneOffset.HasValue)
            {
                CurrentUser.TimeZoneOffset = 0;
            }

            if (!CurrentUser.PasswordExpirationDate.HasValue)
            {
                CurrentUser.PasswordExpirationDate = now;
            }

            if (CurrentUser.PasswordRecoveryToken.IsNullOrEmpty())
            { 
                CurrentUser.PasswordRecoveryToken = "none";
            }

            if (!CurrentUser.PasswordRecoveryTokenExpirationDate.HasValue)
            {
                CurrentUser.PasswordRecoveryTokenExpirationDate = past;
            }

            if (!CurrentUser.GroupId.HasValue)
            {
                CurrentUser.GroupId = -1;
            }

            if(!CurrentUser.UseSMSEmail.HasValue)
            {
                CurrentUser.UseSMSEmail = 0;
            }

            if(CurrentUser.Email.IsNullOrEmpty())
            {
                CurrentUser.Email = "email";
            }

            if(CurrentUser.PushToken.IsNullOrEmpty())
            {
                CurrentUser.PushToken = "none";
            }

            if (CurrentUser.PushTokenType.IsNullOrEmpty())
            {
                CurrentUser.PushTokenType = "?";
            }

            // Has to run before the fallback below: with an empty user TimeZone the lookup returns
            // the partner's zone, which is then copied onto the user.
            TimeZone = GetCurrentPartnerUserTimeZone(conn, CurrentUser);

            if (CurrentUser.TimeZone.IsNullOrEmpty())
            {
                CurrentUser.TimeZone = TimeZone;
            }

            if(CurrentUser.SMSEmail.IsNullOrEmpty())
            {
                CurrentUser.SMSEmail = "sms";
            }

            if(CurrentUser.IV.IsNullOrEmpty())
            {
                CurrentUser.IV = "iv";
            }

            if(CurrentUser.Salt.IsNullOrEmpty())
            {
                CurrentUser.Salt = "salt";
            }

            if(CurrentUser.CellPhone.IsNullOrEmpty())
            {
                CurrentUser.CellPhone = "cell";
            }

            if(CurrentUser.FirstName.IsNullOrEmpty())
            {
                CurrentUser.FirstName = "first";
            }

            if(CurrentUser.LastName.IsNullOrEmpty())
            {
                CurrentUser.LastName = "last";
            }

        }

    }

}
