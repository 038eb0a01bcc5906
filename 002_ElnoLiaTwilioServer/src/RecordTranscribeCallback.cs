using System;

namespace ElnoLia.TwilioServer
{
    public class RecordTranscribeCallback : RecordAttribute
    {
        string _value;

        /// <summary>
        /// Assumes you have already set a transcribe="true" or transcribe="1" attribute on this object separately otherwise the transcribeCallback will not do anything.
        /// </summary>
        public RecordTranscribeCallback() :
            this(string.Empty)
        {
            // default value
        }

        /// <summary>
        /// The URL Twilio should request when the transcription is complete. Only works if the transcribe attribute is set to true or 1.
        /// </summary>
        /// <param name="TranscribeCallbackURL"></param>
        public RecordTranscribeCallback(string TranscribeCallbackURL)
        {
            _value = TranscribeCallbackURL;
        }

        protected override string Attribute
        {
            get { return "transcribeCallback"; }
        }

        protected override string Value
        {
            get { return _value == null ? string.Empty : _value.ToString(); }
        }
    }
}
