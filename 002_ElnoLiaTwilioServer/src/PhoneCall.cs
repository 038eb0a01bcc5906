/*
 * Models one call as read from the Call elements of the list: the numbers involved, status,
 * timing, duration, price, flags and annotation. XmlType names the type Call so the list items
 * match. The StartTime and EndTime elements map to CallStartTime and CallEndTime, which keeps them
 * apart from the inherited date fields.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// Phone call
	/// </summary>
	[Serializable]
	[XmlType(TypeName="Call")]
	public class PhoneCall : BaseAccountInfo
	{
		#region Class constructors
		public PhoneCall()
		{
		}

		public PhoneCall(string sid)
			: base(sid)
		{
		}
		#endregion

		#region Element properties

		/// <summary>
		/// Call segment Sid
		/// </summary>
		[XmlElement]
		public string CallSegmentSid {
			get;
			set;
		}
	
		/// <summary>
		/// Called phone number
		/// </summary>
		[XmlElement]
		public string Called {
			get;
			set;
		}
	
		/// <summary>
		/// Caller phone number
		/// </summary>
		[XmlElement]
		public string Caller {
			get;
			set;
		}
	
		/// <summary>
		/// Phone number Sid
		/// </summary>
		[XmlElement]
		public string PhoneNumberSid {
			get;
			set;
		}
	
		/// <summary>
		/// Call status (0=incoming, 1=failed, 2=busy, 3=no-answer, 4=completed, 5=cancelled)
		/// </summary>
		[XmlElement]
		[DefaultValue(0)]
		public int Status {
			get;
			set;
		}

		/// <summary>
		/// Time call began
		/// </summary>
		[XmlElement("StartTime")]
		public string CallStartTime {
			// Kept as the service's text, for example "Mon, 20 Apr 2009 14 34 30 HST", and not
			// parsed.
			get; 
			set; 
		}

		/// <summary>
		/// Time call ended
		/// </summary>
		[XmlElement("EndTime")]
		public string CallEndTime {
			get; 
			set; 
		}

		/// <summary>
		/// Call duration, in seconds
		/// </summary>
		[XmlElement]
		[DefaultValue(0)]
		public int Duration { 
			get; 
			set; 
		}

		/// <summary>
		/// Call price
		/// </summary>
		[XmlElement]
		[DefaultValue(0d)]
		public double Price { 
			// Parsed as a double, so "0.00" in the XML becomes 0, which is then left out when
			// written because of DefaultValue(0d).
			get; 
			set; 
		}

		/// <summary>
		/// Call flags (1=outgoing, 2=reason)
		/// </summary>
		[XmlElement]
		[DefaultValue(0)]
		public int Flags { 
			get; 
			set; 
		}

		/// <summary>
		/// Call annotation
		/// </summary>
		[XmlElement]
		public string Annotation {
			get;
			set;
		}
		#endregion
	}
}
