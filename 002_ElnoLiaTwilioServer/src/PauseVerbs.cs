/*
 * Describes the Pause verb, whose only content is a length attribute of whole values from 1 to 60,
 * with 1 as the default. Pause accepts no body text, no children and no appended verbs.
 */
using System;
using System.Collections.Generic;

namespace ElnoLia.TwilioServer {
  public abstract class PauseAttribute : VerbAttribute {
    protected PauseAttribute() { }
  }

  public class PauseLength : PauseAttribute {

    private int _value;

    public PauseLength() : this(1) { }

    public PauseLength(int Length) {
      // Both ends are inclusive: 60 is accepted, while 0 and 61 throw.
      if ((Length <= 0) || (Length > 60)) {
        throw new TwilioException("Pause Length invalid value " + Length.ToString());
      }
      _value = Length;
    }

    protected override string Attribute {
      get { return "length"; }
    }

    protected override string Value {
      get { return _value.ToString(); }
    }
  }


  public partial class Pause : Verb {

    /// <summary>
    /// Wraps the length in a one-element attribute array, so an out-of-range length throws from
    /// PauseLength before the Pause exists.
    /// </summary>
    public Pause(int Length) : this(new PauseAttribute[] { new PauseLength(Length) }) { }

    public Pause(params PauseAttribute[] Attributes) {
      _PauseAttributes = Attributes;
    }

    private PauseAttribute[] _PauseAttributes;

    protected override string Tag {
      get { return "Pause"; }
    }

    protected override string _body {
      get { return null; }
      set {
        if (!string.IsNullOrEmpty(value)) {
          throw new TwilioException("Body parameter is not defined for Pause node");
        }
      }
    }

    protected override List<Verb> _children {
      get { return null; }
      set { throw new TwilioException("Pause node does not support nested child nodes"); }
    }

    protected override VerbAttribute[] _attributes {
      get {
        return _PauseAttributes;
      }
      set { _PauseAttributes = value as PauseAttribute[]; }
    }

    /// <summary>
    /// Returns null without calling the base, so nothing nests inside a Pause.
    /// </summary>
    public override Verb Append(Verb verb) {
      return null;
    }
  }
}
