/*
 * Adds a FriendlyName element on top of BaseAccountInfo for resources that carry a human-readable
 * name.
 */
using System;
using System.Xml.Serialization;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// Base class for objects that have both Sids, account Sids, and friendly names
	/// </summary>
	[Serializable]
	public abstract class BaseFriendlyNameInfo : BaseAccountInfo
	{
		protected BaseFriendlyNameInfo()
			: base()
		{
		}

		protected BaseFriendlyNameInfo(string sid)
			: base(sid)
		{
		}

		protected BaseFriendlyNameInfo(string sid, string friendlyName)
			: base(sid)
		{
			// Set after the Sid constructor chain has run, so the base constructors have already
			// allocated PostArguments.
			FriendlyName = friendlyName;
		}
		#region Element properties

		/// <summary>
		/// A human-readable name
		/// </summary>
		[XmlElement]
		public string FriendlyName {
			get; 
			set; 
		}
		#endregion
	}
}
