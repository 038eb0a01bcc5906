/*
 * Describes the Conference verb and its attributes: muting, entry beep, starting the room on entry
 * and ending it on exit, and the wait address with its HTTP method. Boolean attributes are written
 * as lowercase true or false, and each class's parameterless constructor fixes its default.
 * Conference takes the room name as its body, stores the attribute array as given, and cannot hold
 * children.
 */
using System;
using System.Collections.Generic;

namespace ElnoLia.TwilioServer {
  public abstract class ConferenceAttribute : VerbAttribute {
    protected ConferenceAttribute() { }
  }

  public class ConferenceMuted : ConferenceAttribute {
    private bool _value;

    public ConferenceMuted() {
      _value = false;
    }

    public ConferenceMuted(bool Muted) {
      _value = Muted;
    }

    protected override string Attribute {
      get { return "muted"; }
    }

    protected override string Value {
      // Written out by hand because bool.ToString gives True and False with capitals.
      get { if (!_value) { return "false"; } else { return "true"; } }
    }
  }

  public class ConferenceBeep : ConferenceAttribute {
    private bool _value;

    /// <summary>
    /// Beep defaults to true, while muted defaults to false.
    /// </summary>
    public ConferenceBeep() {
      _value = true;
    }

    public ConferenceBeep(bool Beep) {
      _value = Beep;
    }

    protected override string Attribute {
      get { return "beep"; }
    }

    protected override string Value {
      get { if (!_value) { return "false"; } else { return "true"; } }
    }
  }

  /// <summary>
  /// Defaults to true when built without arguments; EndOnExit below defaults to false.
  /// </summary>
  public class ConferenceStartOnEnter : ConferenceAttribute {
    private bool _value;

    public ConferenceStartOnEnter() {
      _value = true;
    }

    public ConferenceStartOnEnter(bool StartOnEnter) {
      _value = StartOnEnter;
    }

    protected override string Attribute {
      get { return "startConferenceOnEnter"; }
    }

    protected override string Value {
      get { if (!_value) { return "false"; } else { return "true"; } }
    }
  }

  public class ConferenceEndOnExit : ConferenceAttribute {
    private bool _value;

    public ConferenceEndOnExit() {
      _value = false;
    }

    public ConferenceEndOnExit(bool EndOnExit) {
      _value = EndOnExit;
    }

    protected override string Attribute {
      get { return "endConferenceOnExit"; }
    }

    protected override string Value {
      get { if (!_value) { return "false"; } else { return "true"; } }
    }
  }

  public class ConferenceWaitURL : ConferenceAttribute {
    private string _value;

    public ConferenceWaitURL() {
      _value = null;
    }

    public ConferenceWaitURL(string WaitURL) : this(WaitURL, false) { }

    /// <summary>
    /// Null or empty input throws. With validation on, the text must be an absolute, well-formed
    /// Uri, as for the other address attributes.
    /// </summary>
    public ConferenceWaitURL(string WaitURL, bool OverrideValidation) {
      if (string.IsNullOrEmpty(WaitURL)) {
        throw new TwilioException("Conference WaitURL must be specified");
      }
      else if ((!OverrideValidation) && (!new Uri(WaitURL).IsWellFormedOriginalString())) {
        throw new TwilioException("Conference WaitURL seems to be invalid '" + WaitURL + "'");
      }
      else {
        _value = WaitURL;
      }
    }

    protected override string Attribute {
      get { return "waitURL"; }
    }

    protected override string Value {
      // A null value is written as an empty string.
      get { return (_value != null) ? _value.ToString() : ""; }
    }
  }

  public class ConferenceWaitMethod : ConferenceAttribute {
    private HttpMethod _value;

    public ConferenceWaitMethod() {
      _value = HttpMethod.Post;
    }

    public ConferenceWaitMethod(HttpMethod WaitMethod) {
      _value = WaitMethod;
    }

    protected override string Attribute {
      get { return "waitMethod"; }
    }

    protected override string Value {
      get {
        // Only GET and POST are written; any other enum value throws when Value is read.
        switch (_value) {
          case HttpMethod.Get:
            return "GET";
          case HttpMethod.Post:
            return "POST";
          default:
            throw new TwilioException("Conference WaitMethod unknown attribute " + _value.ToString());
        }
      }
    }
  }

  public class Conference : Verb {
    public Conference() : this(null, null) { }

    /// <summary>
    /// An int room becomes its decimal text, so room 42 becomes body 42.
    /// </summary>
    public Conference(int Room, params ConferenceAttribute[] Attributes) : this(Room.ToString(), Attributes) { }

    public Conference(string Room, params ConferenceAttribute[] Attributes) {
      // Null or empty room names fall back to Default, so the parameterless constructor gives a
      // room called Default.
      _body = string.IsNullOrEmpty(Room) ? "Default" : Room;
      // Stored as given; a null params array leaves no attributes.
      _attributes = Attributes;
    }

    protected override string _body {
      get;
      set;
    }

    protected override List<Verb> _children {
      get { return null; }
      // Children cannot be set, and the getter always returns null.
      set { throw new TwilioException("Conference verb does not support nested child nodes"); }
    }

    protected override VerbAttribute[] _attributes {
      get;
      set;
    }

    protected override string Tag {
      get { return "Conference"; }
    }
  }
}
