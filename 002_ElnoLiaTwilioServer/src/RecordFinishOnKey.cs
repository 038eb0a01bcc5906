using System;

namespace ElnoLia.TwilioServer
{
    public class RecordFinishOnKey : RecordAttribute
    {
        string _value;
        string _validValues = "1234567890*#";

        /// <summary>
        /// Uses the default FinishOnKey='1234567890*#' value
        /// </summary>
        public RecordFinishOnKey()
        {
            _value = _validValues;
        }
        /// <summary>
        /// Create with a FinishOnKey value.
        /// </summary>
        /// <param name="FinishOnKey">Must be one or more digits between 0–9, and/or the # and * characters.</param>
        /// <exception cref="TwilioException"></exception>
        public RecordFinishOnKey(string FinishOnKey)
        {
            if (string.IsNullOrEmpty(FinishOnKey))
            {
                _value = _validValues;
                return;
            }

            for (int ivalue = 0; ivalue < FinishOnKey.Length; ivalue++)
            {
                var ikey = FinishOnKey.Substring(ivalue, 1);
                if (_validValues.IndexOf(ikey) < 0)
                {
                    throw new TwilioException(string.Format("Record FinishOnKey invalid value '{0}'", ikey));
                }
            }

            _value = FinishOnKey;
        }

        protected override string Attribute
        {
            get { return "finishOnKey"; }
        }

        protected override string Value
        {
            get { return _value; }
        }
    }
}
