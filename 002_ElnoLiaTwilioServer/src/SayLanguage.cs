/*
 * Emits the language attribute of a Say verb, turning a Language value into a two-letter code each
 * time Value is read.
 */
using System;

namespace ElnoLia.TwilioServer
{
    public class SayLanguage : SayAttribute
    {
        Language _value;
        public SayLanguage(Language Language)
        {
            _value = Language;
        }

        protected override string Attribute
        {
            get { return "language"; }
        }

        protected override string Value
        {
            get
            {
                switch (_value)
                {
                    case Language.English:
                        return "en";
                    case Language.Spanish:
                        return "es";
                    case Language.French:
                        return "fr";
                    case Language.German:
                        return "de";
                    // An undefined value such as (Language)9 passes the constructor unchecked and
                    // only throws here, when Value is read.
                    default:
                        throw new TwilioException("Say Language unknown attribute " + _value.ToString());
                }
            }
        }
    }
}
