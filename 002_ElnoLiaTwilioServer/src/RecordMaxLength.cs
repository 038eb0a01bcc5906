using System;

namespace ElnoLia.TwilioServer
{
    public class RecordMaxLength : RecordAttribute
    {
        int _value;

        /// <summary>
        /// Uses the default MaxLength=3600 value
        /// </summary>
        public RecordMaxLength()
        {
            _value = 3600; // default value allowed by Twilio
        }
        /// <summary>
        /// Creates a new record with a custom MaxLength value
        /// </summary>
        /// <param name="MaxLength">Maximum length of recording in seconds. Must be greater than zero and not above the allowed maximum.</param>
        /// <exception cref="TwilioException"></exception>
        public RecordMaxLength(int MaxLength)
        {
            if (MaxLength <= 0 || MaxLength > Common.MaxRecordLength)
            {
                throw new TwilioException(string.Format("Record MaxLength invalid value '{0}'", MaxLength));
            }

            _value = MaxLength;
        }

        protected override string Attribute
        {
            get { return "maxLength"; }
        }

        protected override string Value
        {
            get { return _value.ToString(); }
        }
    }

}
