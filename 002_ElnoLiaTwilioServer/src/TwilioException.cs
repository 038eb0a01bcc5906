/*
 * Library-specific exception type over ApplicationException, with the three usual constructors and
 * no extra data.
 */
using System;

namespace ElnoLia.TwilioServer
{
	public class TwilioException : ApplicationException
	{
		public TwilioException() { }

		public TwilioException(string message) : base(message) { }

		public TwilioException(string message, Exception inner)
			: base(message, inner) { }
	}
}
