/*
 * Holds the text-message pieces: status words, a reader for inbound message fields, and the
 * attribute and verb classes that describe an outgoing Sms reply. SmsRequestValues.Load picks
 * either the query string or the form as its source and copies each named field into a new object.
 * Each SmsAttribute subclass pairs a fixed attribute name with a value string. An Sms verb holds
 * its message text as the body plus an array of these attributes, which AddAttribute can grow one
 * at a time after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System.Web;

namespace ElnoLia.TwilioServer {
  #region < SMS Values for Status >
  /// <summary>
  /// The enum gives the statuses as names, and the properties give the lowercase text form of each.
  /// </summary>
  public static class SmsStatus {

    public enum Values {
      Sending,
      Failed,
      Received,
      Sent,
      Invalid
    }

    public static string Sending {
      get { return "sending"; }
    }

    public static string Failed {
      get { return "failed"; }
    }

    public static string Received {
      get { return "received"; }
    }

    public static string Sent {
      get { return "sent"; }
    }

    public static string Invalid {
      get { return "invalid"; }
    }

  }
  #endregion

  #region < SMS Request POST Parms from Twilio >
  /*! <remarks>
  From http://www.twilio.com/docs/api/2003-09-15/twiml/sms/twilio_request
  This message comes from Twilio at the number it was received
  http://www.twilio.com/docs/api/2003-09-15/twiml/sms/twilio_response
  For inbound messages, the Twilio Request will contain the following parameters in an HTTP POST
  SmsSid required
    A 34 character unique identifier for the message. May be used to later retrieve this message from the REST API.
  AccountSid required
    The 34 character id of the Account this message is associated with.
  From required
    The phone number that sent this message.
  To required
    The phone number that received this message.
  Body required
    The text body of the message. Up to 160 characters long.
  FromCity optional
    The city of the Sender.
  FromState optional
    The state or province of the Sender.
  FromZip optional
    The postal code of the Sender.
  FromCountry optional
    The country of the Sender.
  ToCity optional
    The city of the recipient.
  ToState optional
    The state or province of the recipient.
  ToZip optional
    The postal code of the recipient.
  ToCountry optional
    The country of the recipient.
  </remarks> */
  #endregion

  public class SmsRequestValues {

    #region < SMS Request Properties >

    public string SmsSid { get; set; }

    public string SmsMessageSid { get; set; }

    public string AccountSid { get; set; }

    public string From { get; set; }

    public string To { get; set; }

    public string Body { get; set; }

    public string FromCity { get; set; }

    public string FromState { get; set; }

    public string FromZip { get; set; }

    public string FromCountry { get; set; }

    public string ToCity { get; set; }

    public string ToState { get; set; }

    public string ToZip { get; set; }

    public string ToCountry { get; set; }

    #endregion

    #region < SMS Load Methods >


    /// <summary>
    /// Copies each field by key. The collection indexer yields null for an absent key, so optional
    /// location fields that were not sent stay null instead of causing a failure.
    /// </summary>
    public static SmsRequestValues Load(NameValueCollection Source) {

      return new SmsRequestValues {
        AccountSid = Source["AccountSid"],
        Body = Source["Body"],
        From = Source["From"],
        FromCity = Source["FromCity"],
        FromCountry = Source["FromCountry"],
        FromState = Source["FromState"],
        FromZip = Source["FromZip"],
        SmsSid = Source["SmsSid"],
        SmsMessageSid = Source["SmsMessageSid"],
        To = Source["To"],
        ToCity = Source["ToCity"],
        ToCountry = Source["ToCountry"],
        ToState = Source["ToState"],
        ToZip = Source["ToZip"]
      };

    }

    public static SmsRequestValues Load(System.Web.HttpRequest Request) {

      NameValueCollection TwilioValues = null;

      // A non-empty SmsSid in the query string means every field is taken from the query string;
      // otherwise the form body is used. Fields are never mixed from both collections.
      if (!string.IsNullOrEmpty(Request.QueryString["SmsSid"])) {
        TwilioValues = Request.QueryString;
      }
      else {
        TwilioValues = Request.Form;
      }

      return Load(TwilioValues);
    }

    #endregion

  }

  public abstract class SmsAttribute : VerbAttribute {

    protected SmsAttribute() { }

  }

  public class SmsMethod : SmsAttribute {

    private HttpMethod _value;

    public SmsMethod() {
      _value = HttpMethod.Post;
    }

    public SmsMethod(HttpMethod Method) {
      _value = Method;
    }

    protected override string Attribute {
      get { return "method"; }
    }

    protected override string Value {
      get {
        // Only Get and Post map to text. Any other HttpMethod value is accepted by the constructor
        // but throws here, when Value is read.
        switch (_value) {
          case HttpMethod.Get:
            return "GET";
          case HttpMethod.Post:
            return "POST";
          default:
            throw new TwilioException("Sms method unknown attribute " + _value.ToString());
        }
      }
    }
  }

  public class SmsTo : SmsAttribute {
    private string _value;

    public SmsTo(string PhoneNumber) {
      _value = PhoneNumber;
    }

    protected override string Attribute {
      get { return "to"; }
    }

    protected override string Value {
      get {
        // A null number becomes an empty string, so the attribute text is never null.
        return (_value != null) ? _value.ToString() : "";
      }
    }
  }

  public class SmsFrom : SmsAttribute {
    private string _value;

    public SmsFrom(string PhoneNumber) {
      _value = PhoneNumber;
    }

    protected override string Attribute {
      get { return "from"; }
    }

    protected override string Value {
      get {
        // Same null-to-empty rule as SmsTo.
        return (_value != null) ? _value.ToString() : "";
      }
    }
  }

  public class SmsAction : SmsAttribute {
    public SmsAction(string Action) : this(Action, false) { }
    private string _value = "";

    public SmsAction(string Action, bool OverrideValidation) {
      // Null or empty input is rejected outright. Unless OverrideValidation is set, the text must
      // parse as an absolute Uri, whose constructor throws UriFormatException for a relative path.
      // It must also be well formed as typed, so an absolute address containing an unescaped space
      // fails with TwilioException.
      if (string.IsNullOrEmpty(Action)) {
        throw new TwilioException("SMS Action must be specified");
      }
      else if ((!OverrideValidation) && (!new Uri(Action).IsWellFormedOriginalString())) {
        throw new TwilioException("SMS Action seems to be invalid '" + Action + "'");
      }
      _value = Action;
    }

    protected override string Attribute {
      get { return "action"; }
    }

    protected override string Value {
      get { return _value; }
    }
  }

  public class SmsStatusCallback : SmsAttribute {
    public SmsStatusCallback(string URL) : this(URL, false) { }
    private string _value = "";

    public SmsStatusCallback(string URL, bool OverrideValidation) {
      // Same rule as SmsAction: empty input always throws, and with validation on, a relative path
      // throws from the Uri constructor before the well-formed check runs.
      if (string.IsNullOrEmpty(URL)) {
        throw new TwilioException("SmsStatusCallback must be specified");
      }
      else if ((!OverrideValidation) && (!new Uri(URL).IsWellFormedOriginalString())) {
        throw new TwilioException("Dial Action seems to be invalid '" + URL + "'");
      }
      _value = URL;
    }

    protected override string Attribute {
      get { return "statusCallback"; }
    }

    protected override string Value {
      get { return _value; }
    }
  }

  public class Sms : Verb {
    /// <summary>
    /// Empty message and no attributes; the attribute array stays null until AddAttribute creates
    /// it.
    /// </summary>
    public Sms() : this("", null) { }

    public Sms(string Message) : this(Message, null) { }

    /// <summary>
    /// Reads and writes the same _body the constructors set, so changing Message after construction
    /// changes the verb's body.
    /// </summary>
    public string Message {
      get { return _body; }
      set { _body = value; }
    }

    /// <summary>
    /// Backing array for _attributes; it is null when no attributes were passed.
    /// </summary>
    private SmsAttribute[] _smsAttributes;

    public Sms(string Message, params SmsAttribute[] Attributes) {
      _body = Message;
      _smsAttributes = Attributes;
    }

    protected override string Tag {
      get { return "Sms"; }
    }

    protected override string _body {
      get;
      set;
    }

    protected override List<Verb> _children {
      get;
      set;
    }

    protected override VerbAttribute[] _attributes {
      get {
        return _smsAttributes;
      }
      // Only arrays typed as SmsAttribute[] survive the as cast; any other VerbAttribute[] is
      // stored as null.
      set { _smsAttributes = value as SmsAttribute[]; }
    }

    /// <summary>
    /// Grows the array by one. With two existing attributes, the clone has length 2, Array.Resize
    /// copies it into a length-3 array, and the new attribute fills index 2. Because Resize
    /// allocates a new array, the array first handed to the constructor is left unchanged. A null
    /// start builds a one-element array instead.
    /// </summary>
    public void AddAttribute(SmsAttribute attribute) {
      if (_attributes == null) {
        _attributes = new[] { attribute };
        return;
      }
      var tempAttributes = (SmsAttribute[])_attributes.Clone();
      Array.Resize(ref tempAttributes, tempAttributes.Length + 1);
      _attributes = tempAttributes;
      _attributes[_attributes.Length - 1] = attribute;
    }
  }
}
