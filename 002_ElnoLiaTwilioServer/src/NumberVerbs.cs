/*
 * Describes the Number verb with attributes for digits to send and an address. Neither attribute
 * checks its input, and Number keeps its text as the body with the attribute array as passed.
 */
using System;
using System.Collections.Generic;

namespace ElnoLia.TwilioServer {
  public abstract class NumberAttribute : VerbAttribute {
    protected NumberAttribute() { }
  }

  public class NumberSendDigits : NumberAttribute {
    private string _value = "";

    /// <summary>
    /// Stored unchecked; a null argument leaves Value null rather than empty.
    /// </summary>
    public NumberSendDigits(string Digits) {
      _value = Digits;
    }

    protected override string Attribute {
      get { return "sendDigits"; }
    }

    protected override string Value {
      get { return _value; }
    }
  }

  public class NumberUrl : NumberAttribute {

    private string _value = "";

    /// <summary>
    /// Also stored unchecked, unlike the address attributes of other verbs, which parse their input
    /// as a Uri.
    /// </summary>
    public NumberUrl(string URL) {
      _value = URL;
    }

    protected override string Attribute {
      get { return "url"; }
    }

    protected override string Value {
      get { return _value; }
    }
  }

  public class Number : Verb {

    public Number() : base("", null) { }

    private NumberAttribute[] _numberAttributes;

    public Number(string Body, params NumberAttribute[] Attributes) {
      _body = Body;
      _numberAttributes = Attributes;
    }

    protected override string Tag {
      get { return "Number"; }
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
        return _numberAttributes;
      }
      set { _numberAttributes = value as NumberAttribute[]; }
    }

    /// <summary>
    /// Append returns null and never calls the base, so a Number accepts no nested verb.
    /// </summary>
    public override Verb Append(Verb verb) {
      return null;
    }
  }
}
