/*
 * Root of the resource hierarchy. It holds the Sid and the created and updated timestamps exactly
 * as the XML gives them, plus a list of post arguments that XML serialization ignores.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// Base object class for Twilio Rest Server objects
	/// </summary>
	/// <remarks>
	/// This class may seem little but it is really intent for
	/// strong typing of all objects returned by Twilio Client. </remarks>
	[Serializable]
	public abstract class BaseInfo
	{
		protected BaseInfo()
		{
			// The parameterless constructor allocates this list; XmlSerializer runs that
			// constructor and the Sid constructor chains to it, so PostArguments always starts as
			// an empty list kept sorted by key.
			PostArguments = new SortedList<string, string>();
		}

		protected BaseInfo(string sid) : this()
		{
			Sid = sid;
		}

		#region Element properties
		/// <summary>
		/// Unique identifier assigned by Twilio REST server
		/// </summary>
		[XmlElement]
		public string Sid {
			get;
			set;
		}

		[XmlElement("DateCreated")]
		public string ServiceDateCreated { 
			get; 
			set; 
		}

		[XmlElement("DateUpdated")]
		public string ServiceDateUpdated { 
			get;
			set; 
		}
		#endregion

		/// <summary>
		/// Used to pass parameters as post params to web client
		/// </summary>
		[XmlIgnore]
		public SortedList<string, string> PostArguments { 
			get; 
			set; 
		}
	}
}
