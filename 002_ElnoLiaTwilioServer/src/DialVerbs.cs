/*
 * Describes the Dial verb and its outcomes: status words, and attribute classes for the callback
 * address and method, ring timeout, hang up on star, time limit, caller ID and recording. Dial
 * either carries digits as its body or holds child verbs, limited to Number and Conference.
 * AddNumber and AddConference make sure a Dial holds either numbers or one conference, never both,
 * and they build the child before passing it through Append.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElnoLia.TwilioServer {
  #region < Dial Values for Status >
  /// <summary>
  /// The text for NoAnswer is hyphenated, so it cannot be formed by lowercasing the enum name.
  /// </summary>
  public static class DialStatus {

    public enum Values {
      Answered,
      Busy,
      NoAnswer,
      Failed
    }

    public static string Answered {
      get { return "answered"; }
    }

    public static string Busy {
      get { return "busy"; }
    }

    public static string NoAnswer {
      get { return "no-answer"; }
    }

    public static string Failed {
      get { return "failed"; }
    }

  }
  #endregion

  public abstract class DialAttribute : VerbAttribute {
    protected DialAttribute() { }
  }

  public class DialAction : DialAttribute {
    public DialAction(string Action) : this(Action, false) { }
    private string _value = "";

    public DialAction(string Action, bool OverrideValidation) {
      // Unlike the Gather and Record actions, an empty Dial action throws. With validation on, a
      // relative address throws UriFormatException from the Uri constructor.
      if (string.IsNullOrEmpty(Action)) {
        throw new TwilioException("Dial Action must be specified");
      }
      else if ((!OverrideValidation) && (!new Uri(Action).IsWellFormedOriginalString())) {
        throw new TwilioException("Dial Action seems to be invalid '" + Action + "'");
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

  public class DialMethod : DialAttribute {

    private HttpMethod _value;

    public DialMethod() {
      _value = HttpMethod.Post;
    }

    public DialMethod(HttpMethod Method) {
      _value = Method;
    }

    protected override string Attribute {
      get { return "method"; }
    }

    protected override string Value {
      get {
        switch (_value) {
          case HttpMethod.Get:
            return "GET";
          case HttpMethod.Post:
            return "POST";
          default:
            throw new TwilioException("Dial method unknown attribute " + _value.ToString());
        }
      }
    }
  }

  public class DialTimeout : DialAttribute {

    private int _value;

    public DialTimeout() {
      // Thirty is used when no timeout is given.
      _value = 30;
    }

    public DialTimeout(int Timeout) {
      // Zero through Common.MaxDialTimeout are accepted, both ends included; only negatives and
      // values above the maximum throw.
      if ((Timeout < 0) || (Timeout > Common.MaxDialTimeout)) {
        throw new TwilioException(String.Format("Dial timeout invalid value '{0}'", Timeout));
      }
      _value = Timeout;
    }

    protected override string Attribute {
      get { return "timeout"; }
    }

    protected override string Value {
      get { return _value.ToString(); }
    }
  }

  public class DialHangupOnStar : DialAttribute {

    private bool _value;

    public DialHangupOnStar() {
      _value = false;
    }

    public DialHangupOnStar(bool HangupOnStar) {
      _value = HangupOnStar;
    }

    protected override string Attribute {
      get { return "hangupOnStar"; }
    }

    protected override string Value {
      get { if (!_value) { return "false"; } else { return "true"; } }
    }

  }

  public class DialTimeLimit : DialAttribute {

    private int _value;

    public DialTimeLimit() {
      _value = 14400;
    }

    public DialTimeLimit(int TimeLimit) {
      // Same inclusive range rule as DialTimeout, bounded by Common.MaxDialTime.
      if ((TimeLimit < 0) || (TimeLimit > Common.MaxDialTime)) {
        throw new TwilioException(String.Format("Dial TimeLimit invalid value '{0}'", TimeLimit));
      }
      _value = TimeLimit;
    }

    protected override string Attribute {
      get { return "timeLimit"; }
    }

    protected override string Value {
      get { return _value.ToString(); }
    }
  }

  public class DialCallerID : DialAttribute {
    private string _value;

    public DialCallerID(string CallerID) {
      _value = CallerID;
    }

    protected override string Attribute {
      get { return "callerId"; }
    }

    protected override string Value {
      // A null caller ID is written as an empty string.
      get { return (_value != null) ? _value.ToString() : ""; }
    }
  }

  public class DialRecord : DialAttribute {

    private bool _value;

    public DialRecord() {
      _value = false;
    }

    public DialRecord(bool RecordCall) {
      _value = RecordCall;
    }

    protected override string Attribute {
      get { return "record"; }
    }

    protected override string Value {
      get { if (!_value) { return "false"; } else { return "true"; } }
    }
  }

  public class Dial : Verb {

    private DialAttribute[] _dialAttributes;

    /// <summary>
    /// Builds a new list on every read, so callers cannot change the allowed set.
    /// </summary>
    protected override List<string> AllowedNestedVerbNames {
      get { return (new List<string>() { "Number", "Conference" }); }
    }

    public Dial() : this("", null) { }

    public Dial(string Digits) : this(Digits, null) { }

    public Dial(string Digits, params DialAttribute[] Attributes) {
      _body = Digits;
      _dialAttributes = Attributes;
    }

    /// <summary>
    /// The Number becomes the first child directly, without passing through Append.
    /// </summary>
    public Dial(Number Number, params DialAttribute[] Attributes) {
      _children = new List<Verb>();
      _children.Add(Number);
      _dialAttributes = Attributes;
    }

    /// <summary>
    /// Same direct placement for a Conference child.
    /// </summary>
    public Dial(Conference Conference, params DialAttribute[] Attributes) {
      _children = new List<Verb>();
      _children.Add(Conference);
      _dialAttributes = Attributes;
    }

    protected override string Tag {
      get { return "Dial"; }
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
        return _dialAttributes;
      }
      set { _dialAttributes = value as DialAttribute[]; }
    }

    public override Verb Append(Verb verb) {
      // Only Number and Conference reach the base Append; any other verb is dropped with a null
      // return.
      if ((verb is Number) || (verb is Conference)) {
        return base.Append(verb);
      }
      return null;
    }

    public Verb AddNumber(string Digits, params NumberAttribute[] Attributes) {
      // Numbers may join other numbers but not a Dial that already has a Conference child. A Dial
      // built from a digit string has no children, so this check passes.
      if ((_children != null) && _children.OfType<Conference>().Any()) {
        throw new TwilioException("Dial cannot have both Number and Conference nodes");
      }
      else {
        return Append(new Number(Digits, Attributes));
      }
    }

    public Verb AddConference(string Room, params ConferenceAttribute[] Attributes) {
      // A conference is accepted only into a Dial with no children, so a Dial already holding one
      // Number or one Conference throws here.
      if ((_children == null) || (_children.Count == 0)) {
        return Append(new Conference(Room, Attributes));
      }
      throw new TwilioException("Conference must be only node within Dial");
    }

    public Verb AddConference(int Room, params ConferenceAttribute[] Attributes) {
      // The room number goes through its decimal text and then meets the same checks as a string
      // room.
      return AddConference(Room.ToString(), Attributes);
    }
  }
}
