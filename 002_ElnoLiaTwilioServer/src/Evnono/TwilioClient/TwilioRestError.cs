/*
 * Maps the RestException element of an error response to four text fields: message, status, code
 * and a more-info reference.
 */
using System;
using System.Xml.Serialization;

namespace Evnono.TwilioClient
{
	/// <summary>
	/// Twilio Client Xml error class. Note - Must have a class namespace when serializing
	/// </summary>
	[Serializable]
	[XmlRoot("RestException")]
	public class TwilioRestError
	{
		[XmlElement]
		public string Message { get; set; }

		/// <summary>
		/// Status and Code stay strings, so numeric values arrive unparsed.
		/// </summary>
		[XmlElement]
		public string Status { get; set; }

		[XmlElement]
		public string Code { get; set; }

		[XmlElement]
		public string MoreInfo { get; set; }
	}
}
