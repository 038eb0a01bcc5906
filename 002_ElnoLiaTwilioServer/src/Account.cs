/*
 * Models one account as read from the service's XML: status code, status text and auth token, with
 * the Sid, account Sid, dates and friendly name coming from the base classes. StatusCode derives
 * an enum from Status and has no setter, so XML serialization leaves it out. Save passes the
 * instance to the client's SetAccount.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// Account informaton
	/// </summary>
	[Serializable]
	public class Account : BaseFriendlyNameInfo
	{
		#region Class constructors

		public Account()
		{
		}

		public Account(string sid)
			: base(sid)
		{
		}

		public Account(string sid, string friendlyName)
			: base(sid, friendlyName)
		{
		}
		#endregion

		#region Element properties

		/// <summary>
		/// Account status (0=trial, 1=unknown, 2=active, 3=closed, 4=suspended)
		/// </summary>
		[XmlElement]
		[DefaultValue(0)]
		public int Status { 
			get; 
			set; 
		}

		/// <summary>
		/// Account status code
		/// </summary>
		public AccountStatusCodes StatusCode { 
			get
			{
				// Only 2 and 4 are mapped; every other value, including the 0 in the sample list,
				// reads as Unknown.
				switch (Status)
				{
					case (int)AccountStatusCodes.Active:
						return AccountStatusCodes.Active;
					case (int)AccountStatusCodes.Suspended:
						return AccountStatusCodes.Suspended;
					default:
						return AccountStatusCodes.Unknown;
				}
			} 
		}

		/// <summary>
		/// Acount status text
		/// </summary>
		[XmlElement]
		public string StatusText { 
			get; 
			set; 
		}

		/// <summary>
		/// Account authorization token
		/// </summary>
		[XmlElement]
		public string AuthToken {
			get;
			set;
		}
		#endregion

		#region Class methods
		public void Save(TwilioRestClient client)
		{
			client.SetAccount(this);
		}
		#endregion
	}
}
