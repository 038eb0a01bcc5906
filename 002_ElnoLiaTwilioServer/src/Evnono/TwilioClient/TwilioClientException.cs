/*
 * Exception for client-side failures. Besides the usual message and inner exception, it can carry
 * the service's parsed error and the XML document involved.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Evnono.TwilioClient
{
	[Serializable]
	public class TwilioClientException : Exception
	{
		#region CLass constructors
		/// <summary>
		/// Create a new instance of TwilioClientException
		/// </summary>
		public TwilioClientException()
		{

		}

		public TwilioClientException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// With no message given, the base class's default message is used, and the service's error
		/// can only be reached through RestException.
		/// </summary>
		public TwilioClientException(TwilioRestError re)
			: base()
		{
			RestException = re;
		}

		public TwilioClientException(string message, TwilioRestError re)
			: base(message)
		{
			RestException = re;
		}

		public TwilioClientException(string message, TwilioRestError re, System.Xml.XmlDocument xdoc)
			: base(message)
		{
			RestException = re;
			PostedObject = xdoc;
		}

		public TwilioClientException(string message, Exception inner)
			: base(message, inner)
		{
		}
		#endregion
		/// <summary>
		/// The runtime uses this constructor to rebuild the exception during deserialization; it
		/// restores what the base class stored.
		/// </summary>
		protected TwilioClientException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		[XmlElement]
		public TwilioRestError RestException {
			get;
			set;
		}

		[XmlElement]
		public System.Xml.XmlDocument PostedObject {
			get;
			set;
		}

	}
}
