/*
 * Describes the Play verb, whose body is the audio address, and its loop attribute. PlayLoop
 * accepts zero through Common.MaxPlayLoop inclusive and throws TwilioException outside that range.
 */
using System;
using System.Collections.Generic;

namespace ElnoLia.TwilioServer {
  public abstract class PlayAttribute : VerbAttribute {
    protected PlayAttribute() { }
  }

  public class PlayLoop : PlayAttribute {

    private int _value;

    public PlayLoop(int Loop) {
      if ((Loop < 0) || (Loop > Common.MaxPlayLoop)) {
        throw new TwilioException("Play loop invalid value " + Loop.ToString());
      }
      _value = Loop;
    }

    protected override string Attribute {
      get { return "loop"; }
    }

    protected override string Value {
      get { return _value.ToString(); }
    }
  }

  public class Play : Verb {

    /// <summary>
    /// An empty audio address is passed when none is given.
    /// </summary>
    public Play() : this("") { }

    public Play(string AudioURL) : base(AudioURL, null) { }

    public Play(string AudioURL, params PlayAttribute[] Attributes) {
      _body = AudioURL;
      _playAttributes = Attributes;
    }

    private PlayAttribute[] _playAttributes;

    protected override string Tag {
      get { return "Play"; }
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
        return _playAttributes;
      }
      set { _playAttributes = value as PlayAttribute[]; }
    }

    /// <summary>
    /// Play takes no nested verbs; Append returns null without calling the base.
    /// </summary>
    public override Verb Append(Verb verb) {
      return null;
    }
  }
}
