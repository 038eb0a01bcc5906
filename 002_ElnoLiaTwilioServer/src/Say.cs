using System;
using System.Collections.Generic;

namespace ElnoLia.TwilioServer
{
    public class Say : Verb
    {
        SayAttribute[] _sayAttributes;

        /// <summary>
        /// say without any options
        /// </summary>
        public Say() :
            this(string.Empty, null)
        { }

        /// <summary>
        /// Overall class for the 'say' command.
        /// </summary>
        /// <param name="Phrase">from string variable</param>
        /// <param name="Details">Array of SayAttribute objects...</param>
        public Say(string Phrase, params SayAttribute[] Details) : base(Phrase)
        {
            if (Details == null || Details.Length == 0)
                return;

            _attributes = Details;
        }

        protected override string Tag
        {
            get { return "Say"; }
        }

        protected override string _body { get; set; }
        protected override List<Verb> _children { get; set; }
        protected override VerbAttribute[] _attributes
        {
            get
            {
                return _sayAttributes;
            }
            set
            {
                _sayAttributes = value as SayAttribute[];
            }
        }

        // override to NOP since verb.Append is used by Response
        public override Verb Append(Verb verb)
        {
            return null;
        }
    }
}
