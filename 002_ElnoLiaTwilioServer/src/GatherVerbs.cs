/*
 * Describes the Gather verb, which collects keypresses, with checked attributes for the callback
 * address and method, the wait timeout, the key that ends input, and the digit count. Constructors
 * check ranges and throw TwilioException on bad input. Gather takes no body text or children of
 * its own, but Append accepts Say, Play and Pause.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElnoLia.TwilioServer {
  public abstract class GatherAttribute : VerbAttribute {
    protected GatherAttribute() { }
  }

  public class GatherAction : GatherAttribute {

    public GatherAction(string Action) : this(Action, false) { }
    private string _value = "";

    public GatherAction(string Action, bool OverrideValidation) {
      // Null maps to an empty action. Any other string is checked as an absolute, well-formed Uri
      // unless validation is overridden; an empty string is not special-cased and reaches the Uri
      // constructor, which throws UriFormatException.
      if (Action == null) {
        Action = "";
      }
      else {
        if ((!OverrideValidation) && (!new Uri(Action).IsWellFormedOriginalString())) {
          throw new TwilioException("Gather Action seems to be invalid '" + Action + "'");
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

  public class GatherMethod : GatherAttribute {

    private HttpMethod _value;

    public GatherMethod() {
      _value = HttpMethod.Post;
    }

    public GatherMethod(HttpMethod Method) {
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
            throw new TwilioException("Gather method unknown attribute " + _value.ToString());
        }
      }
    }
  }

  public class GatherTimeout : GatherAttribute {

    private int _value;

    public GatherTimeout() {
      // Five is used when no timeout is given.
      _value = 5;
    }

    public GatherTimeout(int Timeout) {
      // Accepts 1 through 120 inclusive; 0, negatives and 121 are rejected.
      if ((Timeout <= 0) || (Timeout > 120)) {
        throw new TwilioException("Gather timeout invalid value " + Timeout.ToString());
      }
      else {
        _value = Timeout;
      }
    }

    protected override string Attribute {
      get { return "timeout"; }
    }

    protected override string Value {
      get { return _value.ToString(); }
    }
  }

  public class GatherFinishOnKey : GatherAttribute {

    private string _value;
    /// <summary>
    /// Keys a caller may choose: the ten digits, star and pound.
    /// </summary>
    private string _validValues = "1234567890*#";

    public GatherFinishOnKey() {
      _value = "#";
    }

    public GatherFinishOnKey(string FinishOnKey) {
      if (string.IsNullOrEmpty(FinishOnKey)) {
        _value = "";
      }
      else {
        // Only the first character counts, so *# gives * and 12 gives 1. An empty or null argument
        // means no finish key at all.
        var key = FinishOnKey.Substring(0, 1);
        if (_validValues.IndexOf(key) < 0) {
          throw new TwilioException("Gather FinishOnKey invalid value '" + key + "'");
        }
        else {
          _value = key;
        }
      }
    }

    /// <summary>
    /// Maps the enum choice to either no key or the default pound key.
    /// </summary>
    public GatherFinishOnKey(GatherFinishKeyType FinishType) {

      switch (FinishType) {
        case GatherFinishKeyType.NoFinishKey:
          _value = "";
          break;
        case GatherFinishKeyType.DefaultFinishKey:
          _value = "#";
          break;
      }
    }

    protected override string Attribute {
      get { return "finishOnKey"; }
    }

    protected override string Value {
      get { return _value; }
    }
  }

  public class GatherNumDigits : GatherAttribute {

    private int _value;

    public GatherNumDigits() {
      // The default equals the upper bound of the accepted range.
      _value = 100000;
    }

    public GatherNumDigits(int Digits) {
      // Accepts 1 through 100000 inclusive.
      if ((Digits <= 0) || (Digits > 100000)) {
        throw new TwilioException("Gather NumDigits invalid value " + Digits.ToString());
      }
      else {
        _value = Digits;
      }
    }

    protected override string Attribute {
      get { return "numDigits"; }
    }

    protected override string Value {
      get { return _value.ToString(); }
    }
  }

  public partial class Gather : Verb {

    private GatherAttribute[] _gatherAttributes;

    public Gather() : this(null) { }

    public Gather(params GatherAttribute[] Attributes) {
      _gatherAttributes = Attributes;
    }

    protected override string Tag {
      get { return "Gather"; }
    }

    /// <summary>
    /// Reads as null. Setting null or empty is a no-op, while any text throws.
    /// </summary>
    protected override string _body {
      get { return null; }
      set {
        if (!string.IsNullOrEmpty(value)) {
          throw new TwilioException("Gather verb does not support data values");
        }
      }
    }

    protected override List<Verb> _children {
      get { return null; }
      set { throw new TwilioException("Gather verb does not support nested child nodes"); }
    }

    protected override VerbAttribute[] _attributes {
      get {
        return _gatherAttributes;
      }
      set { _gatherAttributes = value as GatherAttribute[]; }
    }

    /// <summary>
    /// Only Say, Play and Pause are handed to the base Append. Anything else is dropped and null is
    /// returned, so the result shows whether the verb was added.
    /// </summary>
    public override Verb Append(Verb verb) {
      if (verb is Say || verb is Play || verb is Pause) {
        return base.Append(verb);
      }
      return null;
    }
  }
}
