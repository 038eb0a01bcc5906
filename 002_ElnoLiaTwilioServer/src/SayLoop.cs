/*
 * Holds a Say verb's loop count, checked once in the constructor and returned as decimal text.
 */
using System;

namespace ElnoLia.TwilioServer
{
    public class SayLoop : SayAttribute
    {
        int _value;
        public SayLoop(int Times)
        {
            // Zero passes, while negatives or counts above Common.MaxSayLoop throw
            // TwilioException.
            if (Times < 0 || Times > Common.MaxSayLoop)
            {
                throw new TwilioException(string.Format("Say Loop invalid value '{0}'", Times));
            }
            _value = Times;
        }

        protected override string Attribute
        {
            get { return "loop"; }
        }

        protected override string Value
        {
            get { return _value.ToString(); }
        }
    }
}
