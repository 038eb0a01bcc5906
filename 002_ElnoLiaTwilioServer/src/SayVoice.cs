/*
 * Emits the voice attribute of a Say verb, mapping Voice.Man and Voice.Woman to lowercase man and
 * woman when Value is read.
 */
using System;

namespace ElnoLia.TwilioServer
{
    public class SayVoice : SayAttribute
    {
        Voice _value;
        public SayVoice(Voice Voice)
        {
            _value = Voice;
        }

        protected override string Attribute
        {
            get { return "voice"; }
        }

        protected override string Value
        {
            get
            {
                switch (_value)
                {
                    case Voice.Man:
                        return "man";
                    case Voice.Woman:
                        return "woman";
                    // Any other value, such as (Voice)5, is accepted by the constructor and fails
                    // only here.
                    default:
                        throw new TwilioException("Say Voice unknown attribute " + _value.ToString());
                }
            }
        }
    }
}
