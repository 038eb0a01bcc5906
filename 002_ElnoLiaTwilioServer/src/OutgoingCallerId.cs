/*
 * Models one verified caller ID from the OutgoingCallerId elements: a phone number, a friendly
 * name and a numeric validation code.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// Account OutgoingCallerId information
	/// </summary>
	[Serializable]
	public class OutgoingCallerId : BaseFriendlyNameInfo
	{
		#region Class constructors
		public OutgoingCallerId()
		{
		}

		public OutgoingCallerId(string sid)
			: base(sid)
		{
		}

		public OutgoingCallerId(string sid, string friendlyName)
			: base(sid, friendlyName)
		{
		}
		#endregion

		#region Element properties
		/// <summary>
		/// Phone Number
		/// </summary>
		[XmlElement]
		public string PhoneNumber {
			get; 
			set; 
		}
	
		/// <summary>
		/// Read as an int; because of DefaultValue(0) it is left out of the written XML when it is
		/// 0.
		/// </summary>
		[XmlElement]
		[DefaultValue(0)]
		public int ValidationCode { 
			get; 
			set; 
		}
		#endregion
	}
}
