/*
 * Describes the Hangup verb, which carries nothing: no body, no children and no attributes. Its
 * setters throw when given text, children or an attribute array, and Append drops every verb by
 * returning null.
 */
using System.Collections.Generic;

namespace ElnoLia.TwilioServer {
  public class Hangup : Verb {

    public Hangup() { }

    protected override string Tag {
      get { return "Hangup"; }
    }

    protected override string _body {
      get { return null; }
      set {
        if (!string.IsNullOrEmpty(value)) {
          throw new TwilioException("Hangup verb does not support data values");
        }
      }
    }

    protected override List<Verb> _children {
      get { return null; }
      set { throw new TwilioException("Hangup verb does not support nested child nodes"); }
    }

    protected override VerbAttribute[] _attributes {
      get { return null; }
      set { if (value != null) { throw new TwilioException("Hangup verb does not support attributes"); } }
    }

    public override Verb Append(Verb verb) {
      return null;
    }
  }
}
