/*
 * Models one account notification as read from the XML list: the call it concerns, log level,
 * error code and message, plus details of the HTTP request the service made and the response it
 * received. All request and response details stay as the raw strings from the XML, so a
 * ResponseBody of NULL in the data is a four-letter string, not a null reference.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// Account notification
	/// </summary>
	[Serializable]
	public class Notification : BaseAccountInfo
	{
		#region Class constructors
		public Notification()
		{
		}

		public Notification(string sid)
			: base(sid)
		{
		}
		#endregion

		#region Element properties
		/// <summary>
		/// Call Sid associated with this notification
		/// </summary>
		[XmlElement]
		public string CallSid {
			get;
			set;
		}
	
		/// <summary>
		/// Notification log level (0=ERROR, 1=WARNING)
		/// </summary>
		[XmlElement]
		public int Log {
			// Log has no DefaultValue, so it is always written, even at 0; ErrorCode below is left
			// out of the written XML when it is 0.
			get;
			set;
		}

		/// <summary>
		/// Application error code
		/// </summary>
		[XmlElement]
		[DefaultValue(0)]
		public int ErrorCode { 
			get; 
			set; 
		}

		/// <summary>
		/// More information about what happened and a reference
		/// </summary>
		[XmlElement]
		public string MoreInfo { 
			get; 
			set; 
		}

		/// <summary>
		/// Human readable message body
		/// </summary>
		[XmlElement]
		public string MessageText { 
			get; 
			set; 
		}

		/// <summary>
		/// Timestamp of get notification event
		/// </summary>
		[XmlElement]
		public string MessageDate { 
			// Kept as the service's text, for example "Mon, 10 May 2009 19 42 32 PDT", and not
			// parsed into a DateTime.
			get; 
			set; 
		}

		/// <summary>
		/// HTTP method used when we make a request - (GET or POST)
		/// </summary>
		[XmlElement]
		public string RequestMethod { 
			get; 
			set; 
		}

		/// <summary>
		/// URL for resource that is referenced in the application
		/// </summary>
		[XmlElement]
		public string RequestURL { 
			get; 
			set; 
		}

		/// <summary>
		/// HTTP GET/POST request variables - (Default), POST for GET requests and POST variables for POST requests
		/// </summary>
		[XmlElement]
		public string RequestVariables { 
			get; 
			set; 
		}

		/// <summary>
		/// HTTP response header
		/// </summary>
		[XmlElement]
		public string ResponseHeaders { 
			get; 
			set; 
		}

		/// <summary>
		/// HTTP response body, if returned
		/// </summary>
		[XmlElement]
		public string ResponseBody { 
			get; 
			set; 
		}
		#endregion
	}
}
