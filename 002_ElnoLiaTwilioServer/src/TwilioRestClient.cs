/*
 * Wraps an XML-over-HTTP REST API for accounts, outgoing caller IDs, calls, recordings,
 * notifications and SMS messages under ApiBaseUrl/VERSION/Accounts/{sid}. The public methods that
 * take an account SID, directly or through an overload, validate arguments, run CheckAuthToken,
 * build a path, store the SID in AccountSid and create an HttpWebRequest with Basic credentials.
 * CompleteRequest sends the request and passes a successful response to ReadResponse. ReadResponse
 * loads an XmlDocument and hands it to a lambda that fills a local captured by the caller.
 * AccountSid is shared state: those calls overwrite it, and the parameterless overloads, PlaceCall
 * and SendSMS read it. HandleException turns WebException into ServiceException.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;


namespace ElnoLia.TwilioServer
{
    /// <summary>
    /// Credentials and endpoint are public settable properties read each time a request is built,
    /// so changing them affects only requests created afterwards.
    /// </summary>
    public class TwilioRestClient
    {
        /// <summary>
        /// Becomes the first path segment after ApiBaseUrl in every request URL: ApiBaseUrl + "/" +
        /// VERSION + a path such as "/Accounts/AC1/Calls".
        /// </summary>
        public const string VERSION = "2010-04-01";

        /// <summary>
        /// ACCOUNTS ends with a slash so the account SID follows it directly; the other fragments
        /// begin with a slash so they follow the SID.
        /// </summary>
        const string ACCOUNTS = "/Accounts/";
        const string OUTGOING_CALLER_IDS = "/OutgoingCallerIds";
        const string CALLS = "/Calls";
        const string SEGMENTS = "/Segments";
        const string RECORDINGS = "/Recordings";
        const string NOTIFICATIONS = "/Notifications";
        const string SMS_MESSAGES = "/SMS/Messages";

        /// <summary>
        /// Messages for the ArgumentNullException thrown when a required argument is null or empty;
        /// ERR_NO_CALLERID and ERR_NO_NUMBER_TO_CALL are used by SendSMS for its From and To
        /// numbers.
        /// </summary>
        const string ERR_NO_NOTIFICATION_SID = "Notification SID is missing";
        const string ERR_NO_SMS_MESSAGE_SID = "SMS Message SID is missing";
        const string ERR_NO_RECORDING_SID = "Recording SID is missing";
        const string ERR_NO_ACCOUNT_SID = "Account SID is missing";
        const string ERR_NO_CALLERID_SID = "CallerID SID is missing";
        const string ERR_NO_CALL_SID = "Call SID is missing";
        const string ERR_NO_CALL_SEGMENT_SID = "Call Segment SID is missing";
        const string ERR_NO_FRIENDLY_NAME = "FriendlyName is missing";
        const string ERR_NO_ACCOUNT = "Account data is missing";
        const string ERR_NO_CALLERID = "Phone number to call From is missing";
        const string ERR_NO_NUMBER_TO_CALL = "Phone number to call To is missing";
        const string ERR_NO_SMS_BODY = "SMS text body is missing";

        /// <summary>
        /// Leaves AccountSid and AuthToken empty, so every method that calls CheckAuthToken throws
        /// RequiredFieldMissingException until AuthToken is assigned.
        /// </summary>
        public TwilioRestClient() : this("","") { }

        public TwilioRestClient(string accountSid, string authToken)
        {
            this.BaseUrl = "http://twilio.com/";
            // No trailing slash here, because every request builder inserts "/" between ApiBaseUrl
            // and VERSION.
            this.ApiBaseUrl = "https://api.twilio.com";
            this.AuthToken = authToken;
            this.AccountSid = accountSid;
        }

        public string BaseUrl { get; set; }
        public string ApiBaseUrl { get; set; }
        /// <summary>
        /// AuthToken is the password half of the Basic credentials built by AddAuthentication;
        /// AccountSid is the user half and also the account used by overloads without a SID
        /// argument.
        /// </summary>
        public string AuthToken { get; set; }
        public string AccountSid { get; set; }

        /// <summary>
        /// Only the token is checked here; an empty AccountSid is caught by each method's own
        /// argument check, which runs first.
        /// </summary>
        private void CheckAuthToken()
        {
            if (String.IsNullOrEmpty(this.AuthToken))
            {
                throw new RequiredFieldMissingException("AuthToken is not set");
            }
        }

        #region Account Native Methods

        /// <summary>
        /// Parameterless overloads like this one pass the stored AccountSid, so they throw
        /// ArgumentNullException until a SID has been set by the constructor, the property or an
        /// earlier call with an explicit SID.
        /// </summary>
        public Account GetAccount()
        {
            return GetAccount(this.AccountSid);
        }

        /// <summary>
        /// Returns the information about the account you are authenticated with
        /// </summary>
        /// <param name="accountSid">Account sid, required</param>
        public Account GetAccount(string accountSid)
        {
            // The SID is checked before the token, so a call missing both reports the missing SID.
            if (String.IsNullOrEmpty(accountSid))
            {
                throw new ArgumentNullException(nameof(accountSid), ERR_NO_ACCOUNT_SID);
            }

            this.CheckAuthToken();

            Account account = null;

            String path = ACCOUNTS + accountSid;

            // Stored before the request is built because AddAuthentication reads AccountSid for
            // the credentials; the stored value also becomes the default for later parameterless
            // calls.
            this.AccountSid = accountSid;
            var request = this.CreateGetRequest(path);

            // CompleteRequest runs this callback synchronously on success, so account is assigned
            // before the return below. It stays null if reading or deserializing the body fails,
            // because ReadResponse catches every exception.
            this.CompleteRequest(request, (response) =>
            {
                this.ReadResponse(response, (doc) =>
                {
                    account = (Account)ServiceUtility.DeserializeFromXmlDocument(doc, typeof(Account));
                });
            });

            return account;
        }

        public Account SetAccountFriendlyName(string newName)
        {
            return this.SetAccountFriendlyName(this.AccountSid, newName);
        }

        /// <summary>
        /// Builds a throwaway Account holding only the new name; SetAccount posts just that field,
        /// so nothing else on the account is changed by this call.
        /// </summary>
        public Account SetAccountFriendlyName(string accountSid, string newName)
        {
            Account account = new Account()
            {
                FriendlyName = newName
            };

            return this.SetAccount(accountSid, account);
        }

        public Account SetAccount(Account account)
        {
            return this.SetAccount(this.AccountSid, account);
        }

        public Account SetAccount(string accountSid, Account account)
        {
            if (String.IsNullOrEmpty(accountSid))
            {
                throw new ArgumentNullException(nameof(accountSid), ERR_NO_ACCOUNT_SID);
            }
            if (account == null)
            {
                throw new ArgumentNullException("Account", ERR_NO_ACCOUNT);
            }

            this.CheckAuthToken();

            Account newAccount = null;

            // Only FriendlyName is posted; any other Account properties passed in are not sent.
            var form = new NameValueCollection() { { "FriendlyName", account.FriendlyName } };

            String path = ACCOUNTS + accountSid;

            this.AccountSid = accountSid;
            var request = this.CreatePostRequest(path, form);

            this.CompleteRequest(request, (response) =>
             {

                 this.ReadResponse(response, (doc) =>
                 {
                     // Unlike the other reads, the result is built field by field through
                     // CreateAndMapAccount instead of ServiceUtility, so only the fields
                     // MapAccount extracts are filled.
                     newAccount = this.CreateAndMapAccount(doc);
                 });
             });

            return newAccount;
        }

        #endregion
        #region OutgoingCallerId Methods

        public OutgoingCallerIdList GetOutgoingCallerIds()
        {
            return this.GetOutgoingCallerIds(this.AccountSid);
        }

        public OutgoingCallerIdList GetOutgoingCallerIds(string accountSid)
        {
            return this.GetOutgoingCallerIds(accountSid, null);
        }

        /// <summary>
        /// Gets all the older numbers by filter
        /// </summary>
        /// <param name="OutgoingCallerId">CallerId filter, FriendlyName and PhoneNumber are optional, but not both</param>
        public OutgoingCallerIdList GetOutgoingCallerIds(OutgoingCallerId callerId)
        {
            return this.GetOutgoingCallerIds(this.AccountSid, callerId);
        }

        /// <summary>
        /// Gets all the older numbers by filter
        /// </summary>
        /// <param name="accountSid">Account Sid, required</param>
        /// <param name="OutgoingCallerId">CallerId filter, FriendlyName and PhoneNumber are optional, but not both</param>
        public OutgoingCallerIdList GetOutgoingCallerIds(string accountSid, OutgoingCallerId callerId)
        {
            // Same order as the other list reads: SID check, token check, optional filter, then a
            // GET whose filter fields travel in the query string.
            if (String.IsNullOrEmpty(accountSid))
            {
                throw new ArgumentNullException(nameof(accountSid), ERR_NO_ACCOUNT_SID);
            }

            this.CheckAuthToken();

            OutgoingCallerIdList callerIdList = null;

            var Form = new NameValueCollection();
            String path = ACCOUNTS + accountSid + OUTGOING_CALLER_IDS;


            // A null callerId means no filter, and the URL gets no query string, so the whole list
            // is requested.
            if (callerId != null)
            {
                // Both filters at once are rejected; either one alone, or neither, is allowed, so
                // the query carries at most one pair.
                if (!String.IsNullOrEmpty(callerId.PhoneNumber) && !String.IsNullOrEmpty(callerId.FriendlyName))
                {
                    throw new ArgumentException("Ambiguous filter in GetGoingCallerIds, PhoneNumber and FriendlyName cannot both be non-null");
                }
                // HttpUtility.UrlEncode turns a leading '+' in the number into %2b, so the query
                // reads ?PhoneNumber=%2b... .
                if (!String.IsNullOrEmpty(callerId.PhoneNumber))
                {
                    Form.Add("PhoneNumber", callerId.PhoneNumber);
                }

                if (!String.IsNullOrEmpty(callerId.FriendlyName))
                {
                    Form.Add("FriendlyName", callerId.FriendlyName);
                }
            }

            this.AccountSid = accountSid;
            // This is the NameValueCollection overload of CreateGetRequest, which joins each key
            // and value with "=".
            var request = this.CreateGetRequest(path, Form);

            this.CompleteRequest(request, (response) =>
            {

                this.ReadResponse(response, (doc) =>
                {
                    // callerIdList stays null when the body cannot be read or deserialized.
                    callerIdList = (OutgoingCallerIdList)ServiceUtility.DeserializeFromXmlDocument(doc, typeof(OutgoingCallerIdList));
                });
            });

            return callerIdList;
        }


        /// <summary>
        /// Adds a phone number as an OutgoingCallerId
        /// </summary>
        /// <param name="OutgoingCallerId">PhoneNumber required, FriendlyName and CallDelay optional</param>
        public OutgoingCallerId AddCallerId(OutgoingCallerId callerId)
        {
            return this.AddCallerId(this.AccountSid, callerId);
        }

        /// <summary>
        /// Adds a phone number as an OutgoingCallerId
        /// </summary>
        /// <param name="accountSid">Account Sid, required</param>
        /// <param name="OutgoingCallerId">PhoneNumber required, FriendlyName and CallDelay optional</param>
        public OutgoingCallerId AddCallerId(string accountSid, OutgoingCallerId callerId)
        {
            // Only the account SID is validated; callerId itself and its PhoneNumber are not
            // checked before use.
            if (String.IsNullOrEmpty(accountSid))
            {
                throw new ArgumentNullException(nameof(accountSid), ERR_NO_ACCOUNT_SID);
            }

            this.CheckAuthToken();

            OutgoingCallerId newId = null;

            String path = ACCOUNTS + accountSid + OUTGOING_CALLER_IDS;

            var form = new NameValueCollection();
            // PhoneNumber is posted even when empty; FriendlyName only when non-empty.
            form.Add("PhoneNumber", callerId.PhoneNumber);

            if (!String.IsNullOrEmpty(callerId.FriendlyName))
            {
                form.Add("FriendlyName", callerId.FriendlyName);
            }
            // CallDelay is taken from PostArguments under that exact key and posted only when the
            // key is present.
            if (callerId.PostArguments.Count > 0 && callerId.PostArguments.IndexOfKey("CallDelay") > -1)
            {
                form.Add("CallDelay", callerId.PostArguments["CallDelay"]);
            }

            this.AccountSid = accountSid;
            var request = this.CreatePostRequest(path, form);

            this.CompleteRequest(request, (response) =>
            {
                this.ReadResponse(response, (doc) =>
                {
                    newId = (OutgoingCallerId)ServiceUtility.DeserializeFromXmlDocument(doc, typeof(OutgoingCallerId));
                });
            });

            return newId;
        }


        /// <summary>
        /// Gets a OutgoingCallerId
        /// </summary>
        /// <param name="callerSid">Caller Sid, required</param>
        public OutgoingCallerId GetCallerId(string callerIdSid)
        {
            return this.GetCallerId(this.AccountSid, callerIdSid);
        }

        /// <summary>
        /// Gets a OutgoingCallerId
        /// </summary>
        /// <param name="accountSid">Account Sid, required</param>
        /// <param name="callerSid">Caller Sid, required</param>
        public OutgoingCallerId GetCallerId(string accountSid, string callerIdSid)
        {
            // Both SIDs are required; the account SID is checked first.
            if (String.IsNullOrEmpty(accountSid))
            {
                throw new ArgumentNullException(nameof(accountSid), ERR_NO_ACCOUNT_SID);

            }
            if (String.IsNullOrEmpty(callerIdSid))
            {
                throw new ArgumentNullException(nameof(callerIdSid), ERR_NO_CALLERID_SID);

            }

            this.CheckAuthToken();

            OutgoingCallerId newId = null;

            // The literal "/OutgoingCallerIds/" is OUTGOING_CALLER_IDS plus a trailing slash so
            // the caller-ID SID can follow.
            String path = ACCOUNTS + accountSid + "/OutgoingCallerIds/" + callerIdSid;

            this.AccountSid = accountSid;
            var request = this.CreateGetRequest(path);

            this.CompleteRequest(request, (response) =>
            {
                this.ReadResponse(response, (doc) =>
                {
                    newId = (OutgoingCallerId)ServiceUtility.DeserializeFromXmlDocument(doc, typeof(OutgoingCallerId));
                });
            });

            return newId;
        }

        /// <summary>
        /// Sets the friendly name of an OutgoingCallerId
        /// </summary>
        /// <param name="callerSid">OutgoingCallerId Sid, required</param>
        /// <param name="FriendlyName">FriendlyName, required</param>
        public OutgoingCallerId SetCallerId(string callerIdSid, string FriendlyName)
        {
            return this.SetCallerId(this.AccountSid, callerIdSid, FriendlyName);
        }

        /// <summary>
        /// Sets the friendly name of an OutgoingCallerId
        /// </summary>
        /// <param name="accountSid">Account Sid, required</param>
        /// <param name="callerSid">OutgoingCallerId Sid, required</param>
        /// <param name="FriendlyName">FriendlyName, required</param>
        public OutgoingCallerId SetCallerId(string accountSid, string callerIdSid, string FriendlyName)
        {
            if (String.IsNullOrEmpty(accountSid))
            {
                throw new ArgumentNullException(nameof(accountSid), ERR_NO_ACCOUNT_SID);
            }
            if (String.IsNullOrEmpty(callerIdSid))
            {
                throw new ArgumentNullException(nameof(callerIdSid), ERR_NO_CALLERID_SID);
            }
            // FriendlyName is the only field this method posts, so an empty value is rejected here
            // instead of being sent.
            if (String.IsNullOrEmpty(FriendlyName))
            {
                throw new ArgumentNullException(nameof(FriendlyName), ERR_NO_FRIENDLY_NAME);
            }

            this.CheckAuthToken();

            OutgoingCallerId newId = null;

            NameValueCollection form = new NameValueCollection();

            // POSTing to the single caller-ID resource updates it; the response holds the caller
            // ID as the server now has it.
            String path = ACCOUNTS + accountSid + "/OutgoingCallerIds/" + callerIdSid;

            form.Add("FriendlyName", FriendlyName);

            this.AccountSid = accountSid;
            var request = this.CreatePostRequest(path, form);

            this.CompleteRequest(request, (response) =>
            {

                this.ReadResponse(response, (doc) =>
                {
                    newId = (OutgoingCallerId)ServiceUtility.DeserializeFromXmlDocument(doc, typeof(OutgoingCallerId));
                });
            });

            return newId;
        }

        #endregion

        #region Calls
        public PhoneCallList GetPhoneCalls()
        {
            return this.GetPhoneCalls(this.AccountSid);
        }

        public PhoneCallList GetPhoneCalls(string accountSid)
        {
            return this.GetPhoneCalls(accountSid, null);
        }

        public PhoneCallList GetPhoneCalls(PhoneCallFilter filter)
        {
            return this.GetPhoneCalls(this.AccountSid, filter);
        }

        /// <summary>
        /// Builds a filtered GET on the account's Calls collection; a null filter requests all
        /// calls.
        /// </summary>
        public PhoneCallList GetPhoneCalls(string accountSid, PhoneCallFilter filter)
        {
            if (String.IsNullOrEmpty(accountSid))
            {
                throw new ArgumentNullException(nameof(accountSid), ERR_NO_ACCOUNT_SID);
            }

            this.CheckAuthToken();

            PhoneCallList call = null;

            String path = ACCOUNTS + accountSid + CALLS;

            // A NameOperatorValueCollection is used because the time filters need an operator
            // between name and value, which the NameValueCollection overload of CreateGetRequest
            // cannot express.
            NameOperatorValueCollection form = new NameOperatorValueCollection();

            if (filter != null)
            {
                if (!String.IsNullOrEmpty(filter.Called))
                {
                    form.Add("Called", filter.Called);
                }

                if (!String.IsNullOrEmpty(filter.Caller))
                {
                    form.Add("Caller", filter.Caller);
                }

                // Status is sent as the ToString text of its value.
                if (filter.Status != null)
                {
                    form.Add("Status", filter.Status.Value.ToString());
                }

                // Each of the four time bounds is added only when its CallStartTime or CallEndTime
                // property is set, each with its own operator, so a range on start time adds two
                // separate StartTime conditions.
                if (filter.CallStartTimeStart != null)
                {
                    form.Add(new NameOperatorValue("StartTime", filter.CallStartDateStartOperator, filter.CallStartDateStart));
                }

                if (filter.CallStartTimeEnd != null)
                {
                    form.Add(new NameOperatorValue("StartTime", filter.CallStartDateEndOperator, filter.CallStartDateEnd));
                }

                if (filter.CallEndTimeStart != null)
                {
                    form.Add(new NameOperatorValue("EndTime", filter.CallEndDateStartOperator, filter.CallEndDateStart));
                }

                if (filter.CallEndTimeEnd != null)
                {
                    form.Add(new NameOperatorValue("EndTime", filter.CallEndDateEndOperator, filter.CallEndDateEnd));
                }
            }

            // Set before the request is built so AddAuthentication signs with this SID.
            this.AccountSid = accountSid;
            var request = this.CreateGetRequest(path, form);

            this.CompleteRequest(request, (response) =>
            {
                this.ReadResponse(response, (doc) =>
                {
                    call = (PhoneCallList)ServiceUtility.DeserializeFromXmlDocument(doc, typeof(PhoneCallList));
                });
            });


            return call;
        }

        public PhoneCallList GetPhoneCallsForSid(string callSid)
        {
            return this.GetPhoneCallsForSid(this.AccountSid, callSid);
        }

        /// <summary>
        /// Both SIDs are required and checked in path order, account first.
        /// </summary>
        public PhoneCallList GetPhoneCallsForSid(string accountSid, string callSid)
        {
            if (String.IsNullOrEmpty(accountSid))
            {
                throw new ArgumentNullException(nameof(accountSid), ERR_NO_ACCOUNT_SID);
            }

            if (String.IsNullOrEmpty(callSid))
            {
                throw new ArgumentNullException(nameof(callSid), ERR_NO_CALL_SID);
            }

            this.CheckAuthToken();

            PhoneCallList call = null;

            // Requests the Segments collection under one call, so the result is a PhoneCallList of
            // segments rather than a single PhoneCall.
            String path = ACCOUNTS + accountSid + "/Calls/" + callSid + SEGMENTS;

            this.AccountSid = accountSid;
            var request = this.CreateGetRequest(path);

            this.CompleteRequest(request, (response) =>
            {

                this.ReadResponse(response, (doc) =>
                {
                    call = (PhoneCallList)ServiceUtility.DeserializeFromXmlDocument(doc, typeof(PhoneCallList));
                });

            });

            return call;
        }

        public PhoneCall GetPhoneCall(string callSid)
        {
            return this.GetPhoneCall(this.AccountSid, callSid);
        }

        public PhoneCall GetPhoneCall(string accountSid, string callSid)
        {
            if (String.IsNullOrEmpty(accountSid))
            {
                throw new ArgumentNullException(nameof(accountSid), ERR_NO_ACCOUNT_SID);
            }

            if (String.IsNullOrEmpty(callSid))
            {
                throw new ArgumentNullException(nameof(callSid), ERR_NO_CALL_SID);
            }

            this.CheckAuthToken();

            PhoneCall call = null;

            // The literal "/Calls/" is CALLS plus a trailing slash so the call SID can follow.
            String path = ACCOUNTS + accountSid + "/Calls/" + callSid;

            this.AccountSid = accountSid;
            var request = this.CreateGetRequest(path);

            this.CompleteRequest(request, (response) =>
            {

                this.ReadResponse(response, (doc) =>
                {
                    call = (PhoneCall)ServiceUtility.DeserializeFromXmlDocument(doc, typeof(PhoneCall));
                });
            });

            return call;
        }

        public PhoneCall GetPhoneCallSegment(string callSid, string callSegmentSid)
        {
            return this.GetPhoneCallSegment(this.AccountSid, callSid, callSegmentSid);
        }

        /// <summary>
        /// All three SIDs are required and are checked in the order they appear in the path.
        /// </summary>
        public PhoneCall GetPhoneCallSegment(string accountSid, string callSid, string callSegmentSid)
        {
            if (String.IsNullOrEmpty(accountSid))
            {
                throw new ArgumentNullException(nameof(accountSid), ERR_NO_ACCOUNT_SID);
            }

            if (String.IsNullOrEmpty(callSid))
            {
                throw new ArgumentNullException(nameof(callSid), ERR_NO_CALL_SID);
            }

            if (String.IsNullOrEmpty(callSegmentSid))
            {
                throw new ArgumentNullException(nameof(callSegmentSid), ERR_NO_CALL_SEGMENT_SID);
            }

            this.CheckAuthToken();

            PhoneCall call = null;

            // Addresses one segment under one call; the response deserializes to a single
            // PhoneCall.
            String path = ACCOUNTS + accountSid + "/Calls/" + callSid + "/Segments/" + callSegmentSid;

            this.AccountSid = accountSid;
            var request = this.CreateGetRequest(path);

            this.CompleteRequest(request, (response) =>
            {

                this.ReadResponse(response, (doc) =>
                {
                    call = (PhoneCall)ServiceUtility.DeserializeFromXmlDocument(doc, typeof(PhoneCall));
                });
            });

            return call;
        }

        public PhoneCall PlaceCall(string callerId, string numberToCall, string url)
        {
            PhoneCall call = new PhoneCall();
            call.Caller = callerId;
            call.Called = numberToCall;
            // Url always goes into PostArguments here, so PlaceCall(PhoneCall) will post it.
            call.PostArguments.Add("Url", url);

            return this.PlaceCall(call);
        }

        /// <summary>
        /// Adds Url to the caller's own PhoneCall, so the object passed in is modified.
        /// </summary>
        public PhoneCall PlaceCall(PhoneCall call, string url)
        {
            call.PostArguments.Add("Url", url);
            return PlaceCall(call);
        }

        /// <summary>
        /// Performs no argument or token checks of its own and does not set AccountSid; the path
        /// and the credentials both use whatever AccountSid currently holds.
        /// </summary>
        public PhoneCall PlaceCall(PhoneCall call)
        {
            PhoneCall newCall = null;

            String path = ACCOUNTS + this.AccountSid + CALLS;

            var form = new NameValueCollection();
            // Caller and Called are always posted, even when empty; Url only when PostArguments
            // holds it.
            form.Add("Caller", call.Caller);
            form.Add("Called", call.Called);

            if (call.PostArguments.Count > 0 && call.PostArguments.ContainsKey("Url"))
            {
                form.Add("Url", call.PostArguments["Url"]);
            }

            var request = this.CreatePostRequest(path, form);

            this.CompleteRequest(request, (response) =>
            {
                this.ReadResponse(response, (doc) =>
                {
                    newCall = (PhoneCall)ServiceUtility.DeserializeFromXmlDocument(doc, typeof(PhoneCall));
                });
            });

            return newCall;
        }

        #endregion
        #region Recordings

        public RecordingList GetRecordings()
        {
            return this.GetRecordings(AccountSid);
        }

        public RecordingList GetRecordings(string accountSid)
        {
            return this.GetRecordings(accountSid, null);
        }

        public RecordingList GetRecordings(RecordingFilter filter)
        {
            return this.GetRecordings(AccountSid, filter);
        }

        /// <summary>
        /// Filtered GET on the account's Recordings collection; a null filter requests all
        /// recordings.
        /// </summary>
        public RecordingList GetRecordings(string accountSid, RecordingFilter filter)
        {
            if (String.IsNullOrEmpty(accountSid))
            {
                throw new ArgumentNullException(nameof(accountSid), ERR_NO_ACCOUNT_SID);
            }

            this.CheckAuthToken();

            RecordingList recordings = null;

            string path = ACCOUNTS + accountSid + RECORDINGS;

            var form = new NameOperatorValueCollection();
            if (filter != null)
            {
                if (!String.IsNullOrEmpty(filter.CallSid))
                {
                    form.Add("CallSid", filter.CallSid);
                }

                // The DateCreated bounds follow the same scheme as the call time filters: each set
                // bound adds its own DateCreated condition with its operator.
                if (filter.DateCreatedStart != null)
                {
                    form.Add(new NameOperatorValue("DateCreated", filter.DateCreatedStartOperator, filter.DateCreatedStartDate));
                }
                if (filter.DateCreatedEnd != null)
                {
                    form.Add(new NameOperatorValue("DateCreated", filter.DateCreatedEndOperator, filter.DateCreatedEndDate));
                }
            }

            // Assigned before CreateGetRequest so the credentials use this SID.
            AccountSid = accountSid;
            var request = CreateGetRequest(path, form);

            CompleteRequest(request, (response) =>
            {
                this.ReadResponse(response, (doc) =>
                {
                    recordings = (RecordingList)ServiceUtility.DeserializeFromXmlDocument(doc, typeof(RecordingList));
                });
            });

            return recordings;
        }

        public Recording GetRecordingForSid(string recordingSid)
        {
            return GetRecordingForSid(this.AccountSid, recordingSid);
        }

        public Recording GetRecordingForSid(string accountSid, string recordingSid)
        {
            if (String.IsNullOrEmpty(accountSid))
            {
                throw new ArgumentNullException(nameof(accountSid), ERR_NO_ACCOUNT_SID);
            }
            if (String.IsNullOrEmpty(recordingSid))
            {
                throw new ArgumentNullException(nameof(recordingSid), ERR_NO_RECORDING_SID);
            }

            this.CheckAuthToken();

            Recording recording = null;

            // The literal "/Recordings/" is RECORDINGS plus a trailing slash so the recording SID
            // can follow.
            string path = ACCOUNTS + accountSid + "/Recordings/" + recordingSid;

            this.AccountSid = accountSid;
            var request = this.CreateGetRequest(path);

            this.CompleteRequest(request, (response) =>
            {
                this.ReadResponse(response, (doc) =>
                {
                    recording = (Recording)ServiceUtility.DeserializeFromXmlDocument(doc, typeof(Recording));
                });
            });

            return recording;
        }

        public bool DeleteRecordingForSid(string recordingSid)
        {
            return DeleteRecordingForSid(this.AccountSid, recordingSid);
        }

        public bool DeleteRecordingForSid(string accountSid, string recordingSid)
        {
            if (String.IsNullOrEmpty(accountSid))
            {
                throw new ArgumentNullException(nameof(accountSid), ERR_NO_ACCOUNT_SID);
            }

            if (String.IsNullOrEmpty(recordingSid))
            {
                throw new ArgumentNullException("recordingSid", ERR_NO_RECORDING_SID);
            }

            this.CheckAuthToken();

            string path = ACCOUNTS + accountSid + "/Recordings/" + recordingSid;

            this.AccountSid = accountSid;
            // The DELETE goes through CreateRequestWithParameters with an empty collection, so it
            // carries an empty form body with ContentLength 0.
            var request = this.CreateDeleteRequest(path);

            // A null callback means the response body is not read. Success requires 200, 201 or
            // 204 and anything else throws, so reaching the return means the server accepted the
            // delete.
            this.CompleteRequest(request, null);

            return true;
        }

        #endregion
        #region Notifications

        public NotificationList GetNotifications()
        {
            return GetNotifications(AccountSid);
        }

        public NotificationList GetNotifications(string accountSid)
        {
            return GetNotifications(accountSid, null);
        }

        public NotificationList GetNotifications(NotificationFilter filter)
        {
            return GetNotifications(AccountSid, filter);
        }


        /// <summary>
        /// Filtered GET on the account's Notifications collection; a null filter requests all
        /// notifications.
        /// </summary>
        public NotificationList GetNotifications(string accountSid, NotificationFilter filter)
        {
            if (String.IsNullOrEmpty(accountSid))
            {
                throw new ArgumentNullException(nameof(accountSid), ERR_NO_ACCOUNT_SID);
            }

            this.CheckAuthToken();

            NotificationList notifications = null;

            string path = ACCOUNTS + accountSid + NOTIFICATIONS;

            var form = new NameOperatorValueCollection();
            if (filter != null)
            {
                // Log is sent as the ToString text of its value; the MessageDate bounds use the
                // same operator scheme as the other filters.
                if (filter.Log != null)
                {
                    form.Add("Log", filter.Log.Value.ToString());
                }
                if (filter.MessageDateStart != null)
                {
                    form.Add(new NameOperatorValue("MessageDate", filter.MessageDateStartOperator, filter.MessageStartDate));
                }
                if (filter.MessageDateEnd != null)
                {
                    form.Add(new NameOperatorValue("MessageDate", filter.MessageDateEndOperator, filter.MessageEndDate));
                }
            }

            AccountSid = accountSid;
            var request = CreateGetRequest(path, form);

            CompleteRequest(request, (response) =>
            {
                this.ReadResponse(response, (doc) =>
                {
                    notifications = (NotificationList)ServiceUtility.DeserializeFromXmlDocument(doc, typeof(NotificationList));
                });
            });

            return notifications;
        }

        public Notification GetNotificationForSid(string notificationSid)
        {
            return GetNotificationForSid(this.AccountSid, notificationSid);
        }

        /// <summary>
        /// Both SIDs are required; the notification is addressed as a single resource under the
        /// account.
        /// </summary>
        public Notification GetNotificationForSid(string accountSid, string notificationSid)
        {
            if (String.IsNullOrEmpty(accountSid))
            {
                throw new ArgumentNullException(nameof(accountSid), ERR_NO_ACCOUNT_SID);
            }

            if (String.IsNullOrEmpty(notificationSid))
            {
                throw new ArgumentNullException(nameof(notificationSid), ERR_NO_NOTIFICATION_SID);
            }

            this.CheckAuthToken();

            Notification notification = null;

            string path = ACCOUNTS + accountSid + "/Notifications/" + notificationSid;

            this.AccountSid = accountSid;
            var request = this.CreateGetRequest(path);

            this.CompleteRequest(request, (response) =>
            {
                this.ReadResponse(response, (doc) =>
                {
                    notification = (Notification)ServiceUtility.DeserializeFromXmlDocument(doc, typeof(Notification));
                });
            });

            return notification;
        }

        #endregion
        #region SMS

        public SMSMessageList GetSmsMessages()
        {
            return this.GetSMSMessages(this.AccountSid);
        }

        public SMSMessageList GetSMSMessages(string accountSid)
        {
            return this.GetSMSMessages(accountSid, null);
        }

        public SMSMessageList GetSMSMessages(SMSMessageFilter filter)
        {
            return this.GetSMSMessages(this.AccountSid, filter);
        }

        /// <summary>
        /// Filtered GET on the account's SMS/Messages collection; To and From are exact-value
        /// filters and MessageDate bounds carry their own operators.
        /// </summary>
        public SMSMessageList GetSMSMessages(string accountSid, SMSMessageFilter filter)
        {
            if (String.IsNullOrEmpty(accountSid))
            {
                throw new ArgumentNullException(nameof(accountSid), ERR_NO_ACCOUNT_SID);
            }

            this.CheckAuthToken();

            SMSMessageList smsMessageList = null;

            String path = ACCOUNTS + accountSid + SMS_MESSAGES;

            NameOperatorValueCollection form = new NameOperatorValueCollection();
            if (filter != null)
            {
                if (!String.IsNullOrEmpty(filter.To))
                {
                    form.Add("To", filter.To);
                }

                if (!String.IsNullOrEmpty(filter.From))
                {
                    form.Add("From", filter.From);
                }

                if (filter.MessageDateStart != null)
                {
                    form.Add(new NameOperatorValue("MessageDate", filter.MessageDateStartOperator, filter.MessageStartDate));
                }
                if (filter.MessageDateEnd != null)
                {
                    form.Add(new NameOperatorValue("MessageDate", filter.MessageDateEndOperator, filter.MessageEndDate));
                }
            }

            this.AccountSid = accountSid;
            var request = this.CreateGetRequest(path, form);

            this.CompleteRequest(request, (response) =>
            {
                this.ReadResponse(response, (doc) =>
                {
                    smsMessageList = (SMSMessageList)ServiceUtility.DeserializeFromXmlDocument(doc, typeof(SMSMessageList));
                });
            });

            return smsMessageList;
        }


        public SMSMessage GetSMSMessageForSid(string messageSid)
        {
            return GetSMSMessageForSid(this.AccountSid, messageSid);
        }

        public SMSMessage GetSMSMessageForSid(string accountSid, string messageSid)
        {
            if (String.IsNullOrEmpty(accountSid))
            {
                throw new ArgumentNullException(nameof(accountSid),ERR_NO_ACCOUNT_SID);
            }

            if (String.IsNullOrEmpty(messageSid))
            {
                throw new ArgumentNullException(nameof(messageSid), ERR_NO_SMS_MESSAGE_SID);
            }

            this.CheckAuthToken();

            SMSMessage smsMessage = null;

            // The literal "/SMS/Messages/" is SMS_MESSAGES plus a trailing slash so the message
            // SID can follow.
            string path = ACCOUNTS + accountSid + "/SMS/Messages/" + messageSid;

            this.AccountSid = accountSid;
            var request = this.CreateGetRequest(path);

            this.CompleteRequest(request, (response) =>
            {
                this.ReadResponse(response, (doc) =>
                {
                    smsMessage = (SMSMessage)ServiceUtility.DeserializeFromXmlDocument(doc, typeof(SMSMessage));
                });
            });

            return smsMessage;
        }

        public SMSMessage SendSMS(string callerId, string numberToCall, string body, string callbackUrl)
        {
            // From, To and Body are required and checked in that order; only the callback may be
            // null.
            if (String.IsNullOrEmpty(callerId))
            {
                throw new ArgumentNullException(nameof(callerId),ERR_NO_CALLERID);
            }

            if (String.IsNullOrEmpty(numberToCall))
            {
                throw new ArgumentNullException(nameof(numberToCall),ERR_NO_NUMBER_TO_CALL);
            }

            if (String.IsNullOrEmpty(body))
            {
                throw new ArgumentNullException(nameof(body), ERR_NO_SMS_BODY);
            }


            SMSMessage message = new SMSMessage();
            message.From = callerId;
            message.To = numberToCall;
            message.Body = body;
            // A null callback becomes "", and SendSMS(SMSMessage) omits StatusCallback when it is
            // empty, so null and "" both post no callback.
            message.StatusCallback = callbackUrl == null ? "" : callbackUrl;

            return SendSMS(message);
        }

        public SMSMessage SendSMS(SMSMessage message, string callbackUrl)
        {
            // Overwrites StatusCallback on the caller's message, even when a value was already
            // set.
            message.StatusCallback = callbackUrl == null ? "" : callbackUrl;
            return SendSMS(message);
        }
        /// <summary>
        /// Like PlaceCall(PhoneCall), this checks neither the message nor the token and uses the
        /// stored AccountSid for both the path and the credentials.
        /// </summary>
        public SMSMessage SendSMS(SMSMessage message)
        {
            SMSMessage newMessage = null;

            String path = ACCOUNTS + this.AccountSid + SMS_MESSAGES;

            var form = new NameValueCollection();
            // From, To and Body are always posted, even when empty, when this overload is called
            // directly.
            form.Add("From", message.From);
            form.Add("To", message.To);
            form.Add("Body", message.Body);
            if (!String.IsNullOrEmpty(message.StatusCallback))
            {
                form.Add("StatusCallback", message.StatusCallback);
            }

            var request = this.CreatePostRequest(path, form);

            this.CompleteRequest(request, (response) =>
            {
                this.ReadResponse(response, (doc) =>
                {
                    newMessage = (SMSMessage)ServiceUtility.DeserializeFromXmlDocument(doc, typeof(SMSMessage));
                });
            });

            return newMessage;
        }

        #endregion

        #region Protected Helper Methods

        /// <summary>
        /// Fills the fields from child elements of node via ExtractInnerText. A missing element
        /// gives "" for text and dates and 0 for Status. Dates are parsed and stored back as
        /// strings in the current culture's DateTime format. AuthToken here is the value in the
        /// response and does not change this client's AuthToken.
        /// </summary>
        protected void MapAccount(Account account, XmlNode node)
        {
            account.AccountSid = ExtractInnerText(node, "Sid");
            account.FriendlyName = ExtractInnerText(node, "FriendlyName");
            account.Status = ExtractInt(node, "Status");
            account.StatusText = ExtractInnerText(node, "StatusText");
            account.ServiceDateCreated = ExtractDateTimeString(node, "DateCreated");
            account.ServiceDateUpdated = ExtractDateTimeString(node, "DateUpdated");
            account.AuthToken = ExtractInnerText(node, "AuthToken");
        }

        protected Account CreateAndMapAccount(XmlNode node)
        {
            Account account = new Account();
            MapAccount(account, node);
            return account;
        }

        /// <summary>
        /// bool.TryParse accepts "true" or "false" in any letter case; a missing element or any
        /// other text gives false.
        /// </summary>
        protected bool ExtractBoolean(XmlNode node, string path)
        {
            bool output = false;

            bool.TryParse(this.ExtractInnerText(node, path), out output);

            return output;
        }

        /// <summary>
        /// Missing, empty or non-numeric text, or a number outside int range, gives 0; for example
        /// "3" gives 3 and "3.5" gives 0.
        /// </summary>
        protected int ExtractInt(XmlNode node, string path)
        {
            string value = this.ExtractInnerText(node, path);
            if (!String.IsNullOrEmpty(value))
            {
                int returnValue = 0;
                int.TryParse(value, out returnValue);
                return returnValue;
            }
            return 0;
        }

        /// <summary>
        /// Tries TwilioResponse/Account/ first, relative to node, so a whole response document can
        /// be passed; then falls back to path relative to node itself, so an Account element can be
        /// passed. For the document and "Sid" the first query finds TwilioResponse/Account/Sid.
        /// Returns "" when neither query matches.
        /// </summary>
        protected string ExtractInnerText(XmlNode node, string path)
        {

            var selected=node.SelectSingleNode("TwilioResponse/Account/" + path);

            if(selected==null)
                selected = node.SelectSingleNode(path);

            if (selected != null)
            {
                return selected.InnerText;
            }
            
            return String.Empty;
        }

        /// <summary>
        /// A missing or empty element returns null instead of going through the string overload,
        /// which would otherwise return the current time.
        /// </summary>
        protected DateTime? ExtractDateTime(XmlNode node, string path)
        {
            string value = this.ExtractInnerText(node, path);
            if (!String.IsNullOrEmpty(value))
            {
                return this.ExtractDateTime(value);
            }
            return null;
        }

        /// <summary>
        /// Formats the parsed value with DateTime.ToString in the current culture; "" when the
        /// element is missing or empty.
        /// </summary>
        protected string ExtractDateTimeString(XmlNode node, string path)
        {
            DateTime? value = this.ExtractDateTime(node, path);
            if (value.HasValue)
            {
                return value.Value.ToString();
            }
            return "";
        }

        /// <summary>
        /// Removes every "UTC" substring and parses what is left with DateTime.Parse in the current
        /// culture. If parsing throws FormatException, the result is DateTime.Now.
        /// </summary>
        protected DateTime ExtractDateTime(String p)
        {
            p = p.Replace("UTC", String.Empty);
            DateTime dt = DateTime.Now;
            try
            {
                dt = DateTime.Parse(p);
            }catch (FormatException) 
            {
            }
            return dt;
        }


        /// <summary>
        /// Sends Basic credentials built from "AccountSid:AuthToken" in ASCII and Base64; for SID
        /// "AC1" and token "t" the header is "Basic QUMxOnQ=". Characters outside ASCII are encoded
        /// as '?'.
        /// </summary>
        void AddAuthentication(HttpWebRequest request)
        {
            string credentials = Convert.ToBase64String(Encoding.ASCII.GetBytes(String.Format("{0}:{1}", this.AccountSid, this.AuthToken)));
            request.Headers.Add("Authorization", "Basic " + credentials);
        }

        #region Request Methods

        HttpWebRequest CreateDeleteRequest(string function)
        {
            // An empty parameter collection makes CreateRequestWithParameters write an empty body.
            return CreateDeleteRequest(function, new NameValueCollection());
        }

        protected HttpWebRequest CreateDeleteRequest(string url, NameValueCollection parameters)
        {
            return this.CreateRequestWithParameters(url, "DELETE", parameters);
        }

        protected HttpWebRequest CreateGetRequest(string function)
        {
            var parameters = new NameValueCollection();

            return CreateGetRequest(function, parameters);
        }

        /// <summary>
        /// Appends each key once as key=value, both URL-encoded. NameValueCollection's indexer
        /// joins the values of a repeated key with commas, so they travel as one pair. Example:
        /// "/Accounts/AC1/OutgoingCallerIds" with PhoneNumber "+1" gives ApiBaseUrl +
        /// "/2010-04-01/Accounts/AC1/OutgoingCallerIds?PhoneNumber=%2b1".
        /// </summary>
        protected HttpWebRequest CreateGetRequest(string function, NameValueCollection parameters)
        {
            string url = ApiBaseUrl + "/" + VERSION + function;
            // The flag makes the first pair start with "?" and the rest with "&".
            bool first = true;
            foreach( string key in parameters.Keys)
            {
                url += (first ? "?" : "&") + HttpUtility.UrlEncode(key) + "=" + HttpUtility.UrlEncode(parameters[key]);
                first = false;
            }

            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;

            this.AddAuthentication(request);

            return request;
        }

        /// <summary>
        /// Unlike the NameValueCollection overload, the name is not URL-encoded and the separator
        /// comes from LogicalOperator.OperatorValue for the condition's Operator; only the value is
        /// encoded. Each element of AllValues becomes its own pair, so a name may appear more than
        /// once.
        /// </summary>
        protected HttpWebRequest CreateGetRequest(string function, NameOperatorValueCollection parameters)
        {
            String url = ApiBaseUrl + "/" + VERSION + function;

            bool first = true ;
            foreach (NameOperatorValue condition in parameters.AllValues)
            {
                url += (first ? "?" : "&") + condition.Name + LogicalOperator.OperatorValue(condition.Operator) + HttpUtility.UrlEncode(condition.Value);
                first = false;
            }

            HttpWebRequest request = HttpWebRequest.Create(url) as HttpWebRequest;

            this.AddAuthentication(request);

            return request;
        }

        protected HttpWebRequest CreatePostRequest(string function)
        {
            var parameters = new NameValueCollection();

            return CreateGetRequest(function, parameters);
        }

        protected HttpWebRequest CreatePostRequest(string function, NameValueCollection parameters)
        {
            return this.CreateRequestWithParameters(function, "POST", parameters);
        }

        protected HttpWebRequest CreatePutRequest(string function, NameValueCollection parameters)
        {
            return this.CreateRequestWithParameters(function, "PUT", parameters);
        }

        /// <summary>
        /// Parameters go into a form-urlencoded body instead of the URL. The body is written before
        /// this method returns, so the request is already partly sent, and the caller must next
        /// pass it to CompleteRequest to get the response.
        /// </summary>
        protected HttpWebRequest CreateRequestWithParameters(string function, String method, NameValueCollection parameters)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ApiBaseUrl + "/" + VERSION + function);

            request.Method = method;
            request.ContentType = "application/x-www-form-urlencoded";

            // Each pair is followed by "&", including the last. For example FriendlyName "My Acct"
            // gives "FriendlyName=My+Acct&", which is 21 bytes, so ContentLength is 21.
            StringBuilder sb = new StringBuilder();
            foreach (string key in parameters)
            {
                sb.Append(HttpUtility.UrlEncode(key) + "=" + HttpUtility.UrlEncode(parameters[key]) + "&");
            }

            // UrlEncode output is plain ASCII, so the UTF-8 byte count equals the character count.
            byte[] bytes = UTF8Encoding.UTF8.GetBytes(sb.ToString());
            // ContentLength and the Authorization header must be set before the request stream is
            // obtained, because HttpWebRequest does not allow changing them once the stream has
            // been requested.
            request.ContentLength = bytes.Length;

            this.AddAuthentication(request);

            // Begin, wait, then End makes getting the stream synchronous: this thread blocks until
            // the stream is available.
            IAsyncResult getStreamResult = request.BeginGetRequestStream(null, null);
            getStreamResult.AsyncWaitHandle.WaitOne();
            using (Stream stream = request.EndGetRequestStream(getStreamResult))
            {
                stream.Write(bytes, 0, bytes.Length);
                stream.Close();
            }

            return request;
        }


        #region Response Methods
        /// <summary>
        /// Callback shapes for CompleteRequest and ReadResponse; the lambdas passed in assign the
        /// calling method's result local.
        /// </summary>
        delegate void GetResponse(HttpWebResponse response);
        delegate void ReadDocument(XmlDocument doc);

        /// <summary>
        /// Sends the request synchronously. On 200, 201 or 204 it runs respond, if given, before
        /// the response is closed. Because HttpWebRequest reports 4xx and 5xx as WebException, the
        /// else branch is reached only by other non-error codes such as 202.
        /// </summary>
        private void CompleteRequest(HttpWebRequest request, GetResponse respond)
        {
            HttpWebResponse response = null;
            try
            {
                response = request.GetResponse() as HttpWebResponse;

                if ((response.StatusCode == HttpStatusCode.OK) || (response.StatusCode == HttpStatusCode.Created) || response.StatusCode == HttpStatusCode.NoContent)
                {
                    if (respond != null)
                        respond(response);
                }
                else
                {
                    // Not caught below, since the catch handles only WebException, so this
                    // ServiceException reaches the caller unchanged.
                    throw new ServiceException(ServiceError.BadRequest, "There was a problem with your request.");
                }
            }
            catch (WebException ex)
            {
                // HandleException throws on every path, so this method never returns normally
                // after a WebException.
                this.HandleException(ex);
            }
            finally
            {
                // Runs after respond has finished reading, on success and on failure alike, so the
                // connection is released in every case.
                if (response != null)
                {
                    response.Close();
                }
                response = null;
            }
        }

        /// <summary>
        /// Loads the whole body as XML and passes the document to read. Any exception, whether from
        /// malformed XML or from inside read, is caught and discarded, which leaves the caller's
        /// result at its initial null.
        /// </summary>
        private void ReadResponse(HttpWebResponse response, ReadDocument read)
        {
            try
            {
                using (var sr = new StreamReader(response.GetResponseStream()))
                {
                    var doc = new XmlDocument();
                    doc.Load(sr);

                    if (read != null)
                        read(doc);

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A non-null Response means the server answered. For ProtocolError the status is found by
        /// searching the exception message text in the order 400, 401, 403, 404, 500, and the first
        /// match picks the ServiceError; 401 and 403 both map to NotAuthorized.
        /// </summary>
        protected void HandleException(WebException exc)
        {
            if (exc.Response != null)
            {
                if (exc.Status == WebExceptionStatus.ProtocolError)
                {
                    if (exc.Message.IndexOf("400") >= 0)
                    {
                        throw new ServiceException(ServiceError.BadRequest, exc.Message);
                    }
                    else if (exc.Message.IndexOf("401") >= 0)
                    {
                        throw new ServiceException(ServiceError.NotAuthorized, exc.Message);
                    }
                    else if (exc.Message.IndexOf("403") >= 0)
                    {
                        throw new ServiceException(ServiceError.NotAuthorized, exc.Message);
                    }
                    else if (exc.Message.IndexOf("404") >= 0)
                    {
                        throw new ServiceException(ServiceError.NotFound, exc.Message);
                    }
                    else if (exc.Message.IndexOf("500") >= 0)
                    {
                        throw new ServiceException(ServiceError.ServerError, exc.Message);
                    }
                }

                // Any answered failure not matched above, including other status codes and
                // non-protocol statuses, gets a generic ServerError.
                throw new ServiceException(ServiceError.ServerError, "There was a problem connecting to Twilio.");

            }
            else
            {
                // With no response at all, as when the connection fails or times out, the original
                // WebException propagates.
                throw exc;
            }
        }

        /// <summary>
        /// Reads an error body as XML and returns the text of the first /response/message element,
        /// so the document root must be named response.
        /// </summary>
        protected string ExtractErrorMessage(WebResponse errorResponse)
        {
            var message = string.Empty;
            using (var sr = new StreamReader(errorResponse.GetResponseStream()))
            {
                var doc = new XmlDocument();
                doc.Load(sr);
                
                message = doc.SelectNodes("/response/message")[0].InnerText;
            }
            return message;
        }

        #endregion
        #endregion

        #endregion
    }
}
