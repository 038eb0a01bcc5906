using System;
using System.Xml.Serialization;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// A Collection of Recording
	/// </summary>
	/// <example>
	/// <response page="0" numpages="1" pagesize="3" total="3" start="0" end="2">
	/// <Recordings>
	/// <Recording>
	/// <Sid>REdba96c5e46da2c4d9576370c54e018b6</Sid>
	/// <AccountSid>ACXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX</AccountSid>
	/// <CallSid>CA2bd549995a2b05fbaac23e58defc44bd</CallSid>
	/// <Duration>31</Duration>
	/// <DateCreated>Wed, 03 Jun 2009 03 32 00 GMT</DateCreated>
	/// <DateUpdated>Wed, 03 Jun 2009 04 28 29 GMT</DateUpdated>
	/// </Recording>
	/// <Recording>
	/// <Sid>RE889fe8277c4e8cc31b0df281a1bee870</Sid>
	/// <AccountSid>ACXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX</AccountSid>
	/// <CallSid>CAdb9bd225f36a244bb40769c9187333f2</CallSid>
	/// <Duration>4</Duration>
	/// <DateCreated>Mon, 10 May 2009 19 43 27 GMT</DateCreated>
	/// <DateUpdated>Wed, 03 Jun 2009 04 28 29 GMT</DateUpdated>
	/// </Recording>
	/// <Recording>
	/// <Sid>RE9a2045f3f30b15d8a35271e65de637b6</Sid>
	/// <AccountSid>ACXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX</AccountSid>
	/// <CallSid>CA14f236416c573517beae102898d70302</CallSid>
	/// <Duration>6</Duration>
	/// <DateCreated>Mon, 10 May 2009 19 42 14 GMT</DateCreated>
	/// <DateUpdated>Wed, 03 Jun 2009 04 28 29 GMT</DateUpdated>
	/// </Recording>
	/// </Recordings>
	/// </response>
	/// </example>
	[Serializable]
	[XmlRoot("Recordings")]
	public class RecordingList : PagedList<Recording>
	{
	}
}
