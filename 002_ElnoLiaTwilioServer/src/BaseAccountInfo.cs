/*
 * Adds the owning account's Sid, read from the AccountSid element, to the Sid and date fields of
 * BaseInfo for the resource types that derive from it.
 */
using System;
using System.Xml.Serialization;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// Base class for obectes that have both Sids and account Sids
	/// </summary>
	[Serializable]
	public abstract class BaseAccountInfo : BaseInfo
	{
		#region Class constructors
		protected BaseAccountInfo()
			: base()
		{
		}

		protected BaseAccountInfo(string sid)
			: base(sid)
		{
		}

		#endregion

		[XmlElement]
		public string AccountSid {
			get;
			set;
		}
	}

}
