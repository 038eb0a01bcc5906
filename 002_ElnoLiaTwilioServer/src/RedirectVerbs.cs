/*
 * Describes the Redirect verb, whose only attribute class here sets the HTTP method, defaulting to
 * POST. Redirect keeps a body string, refuses nested children by throwing, and ignores Append, so
 * nothing can be nested under it.
 */
using System;
using System.Collections.Generic;

namespace ElnoLia.TwilioServer {
  public abstract class RedirectAttribute : VerbAttribute {
    protected RedirectAttribute() { }
  }

  public class RedirectMethod : RedirectAttribute {

    private HttpMethod _value;

    public RedirectMethod() {
      _value = HttpMethod.Post;
    }

    public RedirectMethod(HttpMethod Method) {
      _value = Method;
    }

    protected override string Attribute {
      get { return "method"; }
    }

    protected override string Value {
      get {
        // GET and POST are the only values that can be written; any other enum value throws when
        // Value is read.
        switch (_value) {
          case HttpMethod.Get:
            return "GET";
          case HttpMethod.Post:
            return "POST";
          default:
            throw new TwilioException(String.Format("Redirect method unknown attribute '{0}'", _value.ToString()));
        }
      }
    }
  }

  public partial class Redirect : Verb {

    public Redirect() : this("", null) { }

    public Redirect(string URL, params RedirectAttribute[] Attributes) {
      _body = URL;
      _RedirectAttributes = Attributes;
    }

    private RedirectAttribute[] _RedirectAttributes;

    protected override string Tag {
      get { return "Redirect"; }
    }

    protected override string _body {
      get;
      set;
    }

    protected override List<Verb> _children {
      get { return null; }
      // Setting children throws, while the getter always reports null.
      set { throw new TwilioException("Redirect verb does not support nested child nodes"); }
    }

    protected override VerbAttribute[] _attributes {
      get {
        return _RedirectAttributes;
      }
      set { _RedirectAttributes = value as RedirectAttribute[]; }
    }

    /// <summary>
    /// Returns null without calling the base, so nothing is appended.
    /// </summary>
    public override Verb Append(Verb verb) {
      return null;
    }
  }
}
