using System;
using System.Xml.Serialization;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// A collection of Transcription
	/// </summary>
	/// <example>
	/// <response page="0" numpages="1" pagesize="3" total="3" start="0" end="2">
	/// <Transcriptions>
	/// <Transcription>
	/// <Sid>TR2e0702b54b99ac54129dfd2bdb959618</Sid>
	/// <AccountSid>ACXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX</AccountSid>
	/// <Status>completed</Status>
	/// <RecordingSid>REdba96c5e46da2c4d9576370c54e018b6</RecordingSid>
	/// <Duration>31</Duration>
	/// <DateCreated>Mon, 20 Apr 2009 05 32 00 GMT</DateCreated>
	/// <DateUpdated>Mon, 20 Apr 2009 05 33 56 GMT</DateUpdated>
	/// <TranscriptionText>Here is short sample - and an apostrophe</TranscriptionText>
	/// <Price>40</Price>
	/// </Transcription>
	/// <Transcription>
	/// <Sid>TR79853e3e7799e014b629a1c3863b1f15</Sid>
	/// <AccountSid>ACXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX</AccountSid>
	/// <Status>completed</Status>
	/// <RecordingSid>RE889fe8277c4e8cc31b0df281a1bee870</RecordingSid>
	/// <Duration>4</Duration>
	/// <DateCreated>Mon, 10 May 2009 19 43 27 GMT</DateCreated>
	/// <DateUpdated>Mon, 10 May 2009 19 44 10 GMT</DateUpdated>
	/// <TranscriptionText>buzz off</TranscriptionText>
	/// <Price>40</Price>
	/// </Transcription>
	/// <Transcription>
	/// <Sid>TR07a3e5095e0b36266904a42f5031f05a</Sid>
	/// <AccountSid>ACXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX</AccountSid>
	/// <Status>completed</Status>
	/// <RecordingSid>RE9a2045f3f30b15d8a35271e65de637b6</RecordingSid>
	/// <Duration>6</Duration>
	/// <DateCreated>Mon, 10 May 2009 19 42 14 GMT</DateCreated>
	/// <DateUpdated>Mon, 10 May 2009 19 42 41 GMT</DateUpdated>
	/// <TranscriptionText>beep I can hear you</TranscriptionText>
	/// <Price>40</Price>
	/// </Transcription>
	/// </Transcriptions>
	/// </response>
	/// </example>
	[Serializable]
	[XmlRoot("Transcriptions")]
	public class TranscriptionList : PagedList<Transcription>
	{
	}
}
