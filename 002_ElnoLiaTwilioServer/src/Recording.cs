/*
 * Models one call recording from the Recording elements: its Sid, owning account, the call it came
 * from and its length in seconds.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// A recording of a phone call
	/// </summary>
	[Serializable]
	public class Recording : BaseAccountInfo
	{
		#region Class constructors
		public Recording()
		{
		}

		public Recording(string sid)
			: base(sid)
		{
		}
		#endregion

		#region Element properties
		/// <summary>
		/// Call Sid
		/// </summary>
		[XmlElement]
		public string CallSid {
			get;
			set;
		}
	
		/// <summary>
		/// Duration, in seconds, of recording
		/// </summary>
		[XmlElement]
		[DefaultValue(0)]
		public int Duration { 
			// A Duration of 0 is left out of the written XML because of DefaultValue.
			get; 
			set; 
		}
		#endregion
	}
}
