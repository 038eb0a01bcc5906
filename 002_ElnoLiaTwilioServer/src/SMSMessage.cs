/*
 * Represents one text message as read from the XML list: sender, recipient, body, status, send
 * date, flags and callback URL. The XmlType name matches the SMSMessage elements in the list. Body
 * is capped on every assignment, including during deserialization.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// SMS message 
	/// </summary>
	[Serializable]
	[XmlType(TypeName="SMSMessage")]
	public class SMSMessage : BaseAccountInfo
	{
		#region Class variables
		/// <summary>
		/// Starts empty, so Body returns "" and not null before anything is assigned.
		/// </summary>
		private string _body = "";
		#endregion
		#region Class constructors
		public SMSMessage()
		{
		}

		public SMSMessage(string sid)
			: base(sid)
		{
		}
		#endregion

		#region Element properties
		/// <summary>
		/// Originating phone number
		/// </summary>
		[XmlElement]
		public string From {
			get;
			set;
		}

		/// <summary>
		/// Destination phone number	
		/// </summary>
		[XmlElement]
		public string To {
			get;
			set;
		}

		/// <summary>
		/// Message body (160 characters maximum)
		/// </summary>
		[XmlElement]
		public string Body { 
			get { return _body; }
			set 
			{ 
				_body = value;
				// Text longer than 160 characters keeps only its first 160; a 200-character body
				// keeps characters 0 to 159.
				if (_body.Length > 160)
				{
					_body = _body.Remove(160);
				}
			}
		}

		/// <summary>
		/// SMS message status (queued, sending, sent, failed, or delivered)
		/// </summary>
		[XmlElement]
		public string Status {
			get;
			set;
		}

		/// <summary>
		/// The date the message was sent
		/// </summary>
		[XmlElement]
		public string DateSent {
			get;
			set;
		}

		/// <summary>
		/// Message flags (1=outbound, 2=logged)
		/// </summary>
		[XmlElement]
		[DefaultValue(0)]
		public int Flags { 
			// Because of DefaultValue(0), XmlSerializer leaves Flags out of the XML it writes when
			// the value is 0.
			get; 
			set; 
		}

		/// <summary>
		/// Message callback URL
		/// </summary>
		[XmlElement]
		public string StatusCallback { 
			get;
			set; 
		}
		#endregion
	}
}
