using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace ElnoLia.TwilioServer
{
    public class Response : Verb
    {
        bool isSms;

        public Response() :
            this(false) // default to TwiML
        { }

        public Response(bool isSms)
        {
            this.isSms = isSms;
            AddAttribute("version", Common.ApiVersion);
        }

        protected override List<string> AllowedNestedVerbNames
        {
            get
            {
                // cannot have <Gather> or <Say> in here by definition because the response would continue after first SMS response when writing response from here on
                if (isSms)
                {
                    return new List<string>() { "Redirect", "Sms" };
                }
                else
                {
                    return new List<string>() { "Dial", "Gather", "Hangup", "Pause", "Play", "Record", "Redirect", "Say", "Sms" };
                }
            }
        }

        /// <summary>
        /// Writes the complete response into the response.
        /// </summary>
        public void Render()
        {
            Write(null, true);
        }

        /// <summary>
        /// Keep in keeping with standard Response class that has a 'Respond' function. This points to 'Render'.
        /// </summary>
        public void Respond()
        {
            Write(null, true);
        }
        protected override string Tag
        {
            get { return "Response"; }
        }

        protected override string _body { get; set; }
        protected override List<Verb> _children { get; set; }
        protected override VerbAttribute[] _attributes { get; set; }

        // ------------------------------------------------------------------
        // Versions for simple fluent sequentialised building where the return
        // verb is a response to allow for unlimited verbs to be nested
        // -----------------------------------------------------------------

        /// <summary>
        /// Adds a simple <Dial> element
        /// </summary>
        /// <param name="PhoneNumber">string variable</param>
        public Verb AddDial(string PhoneNumber)
        {
            return Append(new Dial(PhoneNumber, null));
        }

        /// <summary>
        /// Adds a <Dial> element with attributes
        /// </summary>
        /// <param name="PhoneNumber"></param>
        /// <param name="Details"></param>
        public Verb AddDial(string PhoneNumber, params DialAttribute[] Details)
        {
            return Append(new Dial(PhoneNumber, Details));
        }

        /// <summary>
        /// Adds a <Gather> element with attributes
        /// </summary>
        /// <param name="Details"></param>
        /// <returns></returns>
        public Verb AddGather(params GatherAttribute[] Details)
        {
            return Append(new Gather(Details));
        }

        /// <summary>
        /// Adds a <Hangup> element
        /// </summary>
        public Verb AddHangup()
        {
            return Append(new Hangup());
        }
        public Verb Hangup()
        {
            return Append(new Hangup());
        }

        /// <summary>
        /// Adds a <Pause> element with a value for the length attribute
        /// </summary>
        /// <param name="Seconds"></param>
        public Verb AddPause(int Seconds)
        {
            return Append(new Pause(Seconds));
        }

        /// <summary>
        /// Adds a <Pause> element with attributes
        /// </summary>
        /// <param name="Details"></param>
        public Verb AddPause(params PauseAttribute[] Details)
        {
            return Append(new Pause(Details));
        }

        /// <summary>
        /// Adds a simple <Play> element with a string value for the file to play
        /// </summary>
        /// <param name="Audio"></param>
        public Verb AddPlay(string Audio)
        {
            return Append(new Play(Audio));
        }

        /// <summary>
        /// Adds a <Play> element with a string value for the file to play and the attributes
        /// </summary>
        /// <param name="Audio"></param>
        /// <param name="Details"></param>
        public Verb AddPlay(string Audio, params PlayAttribute[] Details)
        {
            return Append(new Play(Audio, Details));
        }

        /// <summary>
        /// Adds a <Record> element and attributes
        /// </summary>
        /// <param name="Details"></param>
        public Verb AddRecord(params RecordAttribute[] Details)
        {
            return Append(new Record(Details));
        }

        /// <summary>
        /// Adds a simple <Redirect> with the URI to redirect to
        /// </summary>
        /// <param name="URL"></param>
        public Verb AddRedirect(string URL)
        {
            return Append(new Redirect(URL, null));
        }
        public Verb Redirect(string URL)
        {
            return Append(new Redirect(URL, null));
        }

        /// <summary>
        /// Adds a <Redirect> with the URI and any attributes
        /// </summary>
        /// <param name="URL"></param>
        /// <param name="Details"></param>
        public Verb AddRedirect(string URL, params RedirectAttribute[] Details)
        {
            return Append(new Redirect(URL, Details));
        }

        /// <summary>
        /// Adds a <Say> element with that string to speak with optional attributes
        /// </summary>
        /// <param name="Phrase"></param>
        /// <param name="Details"></param>
        public Verb AddSay(string Phrase, params SayAttribute[] Details)
        {
            return Append(new Say(Phrase, Details));
        }

        /// <summary>
        /// Adds a simple <Say> element with a phrase to speak
        /// </summary>
        /// <param name="Phrase"></param>
        public Verb AddSay(string Phrase)
        {
            return Append(new Say(Phrase, null));
        }
        public Verb Say(string Phrase)
        {
            return Append(new Say(Phrase, null));
        }

        /// <summary>
        /// Adds a simple <Sms> TwiML Response
        /// </summary>
        /// <param name="Message">String message to send back</param>
        public Verb AddSms(string Message)
        {
            return Append(new Sms(Message));
        }


        /// <summary>
        /// Adds a <Sms> TwiML Response containing the messages and customised attributes
        /// </summary>
        /// <param name="Message"></param>
        /// <param name="Details"></param>
        public Verb AddSms(string Message, params SmsAttribute[] Details)
        {
            var newVerb = new Sms(Message, Details);
            return Append(newVerb);
        }
    }
}
