/*
 * Models one transcription from the Transcription elements: its status, the recording it came
 * from, its duration, text and price.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// Transcription of a recording
	/// </summary>
	[Serializable]
	public class Transcription : BaseAccountInfo
	{
		#region Class constructors
		public Transcription()
		{
		}

		public Transcription(string sid)
			: base(sid)
		{
		}
		#endregion

		#region Element properties

		/// <summary>
		/// Transcription status (stati - 0=in-progress, 1=completed, 2=unavailable, 3=failed)
		/// </summary>
		[XmlElement]
		public string Status {
			// Held as text because the XML carries words such as completed, not the numeric codes.
			get;
			set;
		}
	
		/// <summary>
		/// Recording Sid
		/// </summary>
		[XmlElement]
		public string RecordingSid {
			get;
			set;
		}
	
		/// <summary>
		/// Transcription duration (in seconds) 
		/// </summary>
		[XmlElement]
		[DefaultValue(0)]
		public int Duration {
			// In seconds; left out of the written XML when it is 0.
			get;
			set;
		}
	
		/// <summary>
		/// Transcription text
		/// </summary>
		[XmlElement]
		public string TranscriptionText {
			// Free text from the service, stored exactly as received.
			get;
			set;
		}
	
		/// <summary>
		/// Transcription price
		/// </summary>
		[XmlElement]
		[DefaultValue(0d)]
		public double Price {
			get;
			set;
		}
		#endregion
	}
}
