using System;

namespace ElnoLia.TwilioServer
{
    public class RecordTranscribe : RecordAttribute
    {
        bool _value;

        /// <summary>
        /// Uses the default transcribe=False value
        /// </summary>
        public RecordTranscribe()
        {
            _value = false; // default
        }

        /// <summary>
        /// Creates a new transcribe item.
        /// </summary>
        /// <param name="Transcribe">If true, transcribes the audio recording and sends the transcription to the URL specified in the transcribeCallback attribute.</param>
        public RecordTranscribe(bool Transcribe)
        {
            _value = Transcribe;
        }

        protected override string Attribute
        {
            get { return "transcribe"; }
        }

        protected override string Value
        {
            get
            {
                return _value == false ? "false" : "true";
            }
        }
    }
}
