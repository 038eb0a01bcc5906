using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Security;

namespace ElnoLia.TwilioServer
{
    public abstract class Verb
    {
        #region Abstract and Virtual
        /// <summary>
        /// Used to produce the body between the open and close tags
        /// </summary>
        protected abstract string _body { get; set; }
        protected abstract List<Verb> _children { get; set; }
        protected abstract VerbAttribute[] _attributes { get; set; }
        protected abstract string Tag { get; } // Used by the code to know the name of this class, e.g. Response, Sms, etc.

        /// <summary>
        /// Returns the body between the tags
        /// </summary>
        public virtual string Body
        {
            get
            {
                return _body;
            }
        }
        /// <summary>
        /// Returns a List of the child Verb objects
        /// </summary>
        public virtual List<Verb> Children
        {
            get
            {
                return _children;
            }
        }
        /// <summary>
        /// Returns an array of the VerbAttribute objects
        /// </summary>
        public virtual VerbAttribute[] Attributes
        {
            get
            {
                return _attributes;
            }
        }
        /// <summary>
        /// Returns a formatted string containing the XML generated... see also XmlUnformatted
        /// </summary>
        public string Xml
        {
            get
            {
                return ReformattedXML(_xmlBlock.ToString(), System.Xml.Formatting.Indented);
            }
        }
        /// <summary>
        /// Returns an unformatted string containing the XML generated... see also Xml
        /// </summary>
        public string XmlUnformatted
        {
            get
            {
                return ReformattedXML(_xmlBlock.ToString(), System.Xml.Formatting.None);
            }
        }

        /// <summary>
        /// Takes an XML string and writes it out again with the given formatting. If the string cannot be parsed it is returned unchanged.
        /// </summary>
        /// <param name="xml">Input XML string to be re-formatted</param>
        /// <param name="Format">Whether to indent the xml.</param>
        /// <returns></returns>
        private string ReformattedXML(string xml, System.Xml.Formatting Format)
        {
            MemoryStream reportStream = new MemoryStream();
            XmlTextWriter reportsWriter = new XmlTextWriter(reportStream, Encoding.Unicode);

            XmlDocument xmlDoc = new XmlDocument();

            try
            {
                xmlDoc.LoadXml(xml);

                reportsWriter.Formatting = Format;
                xmlDoc.WriteContentTo(reportsWriter);
                reportsWriter.Flush();
                reportStream.Seek(0, SeekOrigin.Begin);

                StreamReader sr = new StreamReader(reportStream);
                return sr.ReadToEnd();
            }
            catch (Exception)
            {
                return xml;
            }
        }
        protected virtual List<string> AllowedNestedVerbNames
        {
            get
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Empty verb... used if the Verb itself requires nothing.
        /// </summary>
        public Verb() :
            this(String.Empty, null)
        { }

        /// <summary>
        /// Used to create the verb with a list of attributes, but has an empty body
        /// </summary>
        /// <param name="Attributes"></param>
        public Verb(params VerbAttribute[] Attributes) :
            this(String.Empty, Attributes)
        { }

        protected StringBuilder _xmlAttributes = new StringBuilder();
        protected StringBuilder _xmlBlock = new StringBuilder();

        /// <summary>
        /// Used to create the verb with a string body, and optionally some attributes.
        /// </summary>
        /// <param name="Body"></param>
        /// <param name="Attributes"></param>
        public Verb(string Body, params VerbAttribute[] Attributes)
        {
            _body = string.IsNullOrEmpty(Body) ? string.Empty : Body;
            _attributes = Attributes;
        }

        /// <summary>
        /// Takes an existing verb and returns the XML version of that verb... Used for the Response class generation.
        /// </summary>
        protected virtual void Write(Verb Parent, bool WriteSelf)
        {
            if (Parent == null)
            {
                _xmlBlock.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            }

            if (WriteSelf)
            {
                _xmlBlock.Append("<" + Tag);
                _xmlBlock.Append(_xmlAttributes.ToString());
                if (Attributes != null)
                {
                    foreach (VerbAttribute attr in Attributes)
                    {
                        _xmlBlock.Append(attr.Html);
                    }
                }

                if ((_children != null && _children.Count > 0) || !string.IsNullOrEmpty(_body))
                {
                    if (_children != null && _children.Count > 0)
                    {
                        _xmlBlock.AppendLine(">");
                        // must have child elements...
                        foreach (Verb child in _children)
                        {
                            child.Write(this, true);
                            _xmlBlock.AppendLine(child.Xml);
                        }
                        _xmlBlock.AppendLine("</" + Tag + ">");
                    }
                    else
                    {
                        _xmlBlock.Append(">");
                        _xmlBlock.Append(SecurityElement.Escape(_body));
                        _xmlBlock.Append("</" + Tag + ">");
                    }
                }
                else
                {
                    _xmlBlock.Append(" />");
                }
            }
            else
            {
                // not writing self, only the children
                if (this._children != null)
                {
                    foreach (Verb child in this._children)
                    {
                        child.Write(this, true);
                        _xmlBlock.AppendLine(child.Xml);
                    }
                }
            }
        }

        public virtual void AddAttribute(string Key, string Value)
        {
            _xmlAttributes.Append(" " + Key + "=\"" + SecurityElement.Escape(Value) + "\"");
        }

        public virtual void Set(string Key, string Value)
        {
            _xmlAttributes.Append(" " + Key + "=\"" + SecurityElement.Escape(Value) + "\"");
        }

        public virtual void AddAttribute(VerbAttribute attribute)
        {
            if (_attributes == null)
            {
                _attributes = new VerbAttribute[1];
            }
            else
            {
                VerbAttribute[] newAttributes = (VerbAttribute[])_attributes.Clone();
                Array.Resize(ref newAttributes, newAttributes.Length + 1);
                _attributes = newAttributes;
            }
            _attributes[_attributes.Length - 1] = attribute;
        }

        public virtual Verb Append(Verb verb)
        {
            string name = this.GetType().Name;

            if (this.AllowedNestedVerbNames == null || this.AllowedNestedVerbNames.Count == 0)
            {
                throw new TwilioException(name + " does not allow nested verbs");
            }

            if (verb == null)
            {
                throw new TwilioException("Verb to append to " + name + " is null");
            }

            if (!this.AllowedNestedVerbNames.Contains(verb.GetType().Name))
            {
                throw new TwilioException(string.Format("{0} is not allowed within {1}", verb.GetType().Name, name));
            }

            if (this._children == null)
            {
                this._children = new List<Verb>();
            }

            this._children.Add(verb);

            return verb;
        }

        protected string Encode(string Original)
        {
            return "";
        }
    }
}
