/*
 * Models one phone number owned by an account, as read from the IncomingPhoneNumber elements: the
 * number, the URL the service calls for it, and the HTTP method to use.
 */
using System;
using System.Xml.Serialization;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// Account phone number information
	/// </summary>
	[Serializable]
	public class IncomingPhoneNumber : BaseFriendlyNameInfo
	{
		#region Class constructors
		public IncomingPhoneNumber()
		{
		}

		public IncomingPhoneNumber(string sid)
			: base(sid)
		{
		}

		public IncomingPhoneNumber(string sid, string friendlyName)
			: base(sid, friendlyName)
		{
		}
		#endregion

		#region Element properties
		/// <summary>
		/// Phone number
		/// </summary>
		[XmlElement]
		public string PhoneNumber {
			get; 
			set; 
		}
	
		/// <summary>
		/// URL to connect to for VoiceXML/XCML execution
		/// </summary>
		[XmlElement]
		public string Url { 
			get; 
			set; 
		}

		/// <summary>
		/// URL method (GET (default) or POST)
		/// </summary>
		[XmlElement]
		public string Method { 
			// Kept as the raw text from the XML, for example "POST"; nothing here checks it
			// against GET or POST.
			get; 
			set; 
		}
		#endregion
	}
}
