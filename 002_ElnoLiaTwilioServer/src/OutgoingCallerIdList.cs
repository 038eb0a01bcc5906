using System;
using System.Xml.Serialization;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// A list of OutgoingCallerId
	/// </summary>
	/// <example>
	/// <response page="0" numpages="1" pagesize="1" total="1" start="0" end="0">
	/// <OutgoingCallerIds>
	/// <OutgoingCallerId>
	/// <Sid>PNc0ea2a7451c3bc783bcaf838e93468da</Sid>
	/// <AccountSid>ACXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX</AccountSid>
	/// <FriendlyName>application-sample</FriendlyName>
	/// <PhoneNumber>4155551212</PhoneNumber>
	/// <DateCreated>Wed, 03 Jun 2009 04 24 25 GMT</DateCreated>
	/// <DateUpdated>Wed, 03 Jun 2009 04 25 51 GMT</DateUpdated>
	/// <ValidationCode>703508</ValidationCode>
	/// </OutgoingCallerId>
	/// </OutgoingCallerIds>
	/// </response>
	/// </example>
	[Serializable]
	[XmlRoot("OutgoingCallerIds")]
	public class OutgoingCallerIdList : PagedList<OutgoingCallerId>
	{
	}
}
