/*
 * Defines the attribute classes for a recording: the address that receives the result, the HTTP
 * method used for it, and the timeout. Each constructor checks its input and throws
 * TwilioException on a bad value, following the same patterns as the other verbs' attributes.
 */
using System;

namespace ElnoLia.TwilioServer {
  #region < Record Verb Attributes >

  public abstract class RecordAttribute : VerbAttribute {
    protected RecordAttribute() { }
  }

  public class RecordAction : RecordAttribute {
    public RecordAction(string Action) : this(Action, false) { }
    private string _value = "";

    public RecordAction(string Action, bool OverrideValidation) {
      // Null or empty input leaves the action as an empty string and skips address checks
      // entirely. Only non-empty text must form an absolute, well-formed Uri, and only when
      // validation is not overridden.
      if (string.IsNullOrEmpty(Action)) {
        Action = "";
      }
      else {
        if ((!OverrideValidation) && (!new Uri(Action).IsWellFormedOriginalString())) {
          throw new TwilioException("Record Action seems to be invalid '" + Action + "'");
        }
        else {
          _value = Action;
        }
      }
    }

    protected override string Attribute {
      get { return "action"; }
    }

    protected override string Value {
      get { return _value; }
    }
  }

  public class RecordMethod : RecordAttribute {
    private HttpMethod _value;

    public RecordMethod() {
      _value = HttpMethod.Post;
    }

    public RecordMethod(HttpMethod Method) {
      _value = Method;
    }

    protected override string Attribute {
      get { return "method"; }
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
            throw new TwilioException("Record method unknown attribute " + _value.ToString());
        }
      }
    }
  }

  public class RecordTimeout : RecordAttribute {

    private int _value;

    public RecordTimeout() {
      // Five is used when no timeout is given.
      _value = 5;
    }

    public RecordTimeout(int Timeout) {
      // Accepts 1 through Common.MaxRecordTimeout; zero is rejected here, while DialTimeout
      // accepts it.
      if ((Timeout <= 0) || (Timeout > Common.MaxRecordTimeout)) {
        throw new TwilioException(String.Format("Recording silence timeout invalid value '{0}'", Timeout));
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

  #endregion

}
