using System;
using System.Collections.Generic;

namespace ElnoLia.TwilioServer
{
    public class Record : Verb
    {
        RecordAttribute[] _recordAttributes;

        /// <summary>
        /// record without any attributes
        /// </summary>
        public Record() :
            this(null)
        { }

        /// <summary>
        /// Overall class for the 'record' command.
        /// </summary>
        /// <param name="Details">Array of RecordAttribute objects...</param>
        public Record(params RecordAttribute[] Details)
        {
            if (Details == null || Details.Length == 0)
                return;

            _attributes = Details;
        }

        protected override string Tag
        {
            get { return "Record"; }
        }
        protected override string _body { get; set; }
        protected override List<Verb> _children { get; set; }
        protected override VerbAttribute[] _attributes
        {
            get
            {
                return _recordAttributes;
            }
            set
            {
                _recordAttributes = value as RecordAttribute[];
            }
        }

        // override to NOP since verb.Append is used by Response
        public override Verb Append(Verb verb)
        {
            return null;
        }
    }
}
