using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// List class that support Twilio rest returns
	/// </summary>
	/// <remarks>
	/// We inherit the list class so that we can maintain these
	/// values outside the list in this class which is
	/// returned by XML serialization
	/// </remarks>
	[Serializable]
	public class PagedList<T> : List<T>
	{
		/// <summary>
		/// Page being returned in set
		/// </summary>
		[XmlAttribute("page")]
		public int Page { get; set; }

		/// <summary>
		/// Number of pages returned in this query
		/// </summary>
		[XmlAttribute("numpages")]
		public int PageCount { get; set; }

		/// <summary>
		/// Number of object in a page
		/// </summary>
		[XmlAttribute("pagesize")]
		public int PageSize { get; set; }

		/// <summary>
		/// Total number of objects avalible on server
		/// </summary>
		[XmlAttribute("total")]
		public int ItemCount { get; set; }

		/// <summary>
		/// Index of first object in the list returned
		/// </summary>
		[XmlAttribute("start")]
		public int StartIndex { get; set; }

		/// <summary>
		/// Index of last object in the list returned
		/// </summary>
		[XmlAttribute("end")]
		public int EndIndex { get; set; }
	}
}
