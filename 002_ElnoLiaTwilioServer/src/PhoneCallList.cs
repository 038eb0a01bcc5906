using System;
using System.Xml.Serialization;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// List of PhoneCall
	/// </summary>
	/// <example>
	/// <response page="0" numpages="1" pagesize="3" total="3" start="0" end="2">
	/// <Calls>
	/// <Call>
	/// <Sid>CA4bf263363d189f4d9fc0ace26a0ab5c2</Sid>
	/// <AccountSid>ACXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX</AccountSid>
	/// <CallSegmentSid></CallSegmentSid>
	/// <Called>5555550104</Called>
	/// <Caller>5555550103</Caller>
	/// <PhoneNumberSid>PN4067ab854a071868d2b714cae472a8dc</PhoneNumberSid>
	/// <Status>0</Status>
	/// <DateCreated>Mon, 20 Apr 2009 14 34 30 HST</DateCreated>
	/// <DateUpdated>Mon, 20 Apr 2009 14 34 38 HST</DateUpdated>
	/// <StartTime>Mon, 20 Apr 2009 14 34 30 HST</StartTime>
	/// <EndTime>Mon, 20 Apr 2009 14 34 38 HST</EndTime>
	/// <Duration>8</Duration>
	/// <Price>0.00</Price>
	/// <Flags>1</Flags>
	/// <Annotation></Annotation>
	/// </Call>
	/// <Call>
	/// <Sid>CA0605b02c6f2d9892d451e9d71ebb3884</Sid>
	/// <AccountSid>ACXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX</AccountSid>
	/// <CallSegmentSid></CallSegmentSid>
	/// <Called>5555550105</Called>
	/// <Caller>5555550103</Caller>
	/// <PhoneNumberSid>PN4067ab854a071868d2b714cae472a8dc</PhoneNumberSid>
	/// <Status>0</Status>
	/// <DateCreated>Mon, 20 Apr 2009 14 31 49 HST</DateCreated>
	/// <DateUpdated>Mon, 20 Apr 2009 14 32 12 HST</DateUpdated>
	/// <StartTime>Mon, 20 Apr 2009 14 31 49 HST</StartTime>
	/// <EndTime>Mon, 20 Apr 2009 14 32 12 HST</EndTime>
	/// <Duration>23</Duration>
	/// <Price>0.00</Price>
	/// <Flags>1</Flags>
	/// <Annotation></Annotation>
	/// </Call>
	/// <Call>
	/// <Sid>CA7406fa023917c381c00076db3bca3a89</Sid>
	/// <AccountSid>ACXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX</AccountSid>
	/// <CallSegmentSid></CallSegmentSid>
	/// <Called>5555550105</Called>
	/// <Caller>5555550103</Caller>
	/// <PhoneNumberSid>PN4067ab854a071868d2b714cae472a8dc</PhoneNumberSid>
	/// <Status>0</Status>
	/// <DateCreated>Thu, 16 Apr 2009 14 51 08 HST</DateCreated>
	/// <DateUpdated>Thu, 16 Apr 2009 14 51 09 HST</DateUpdated>
	/// <StartTime>Thu, 16 Apr 2009 14 51 08 HST</StartTime>
	/// <EndTime>Thu, 16 Apr 2009 14 51 09 HST</EndTime>
	/// <Duration>1</Duration>
	/// <Price>0.00</Price>
	/// <Flags>1</Flags>
	/// <Annotation></Annotation>
	/// </Call>
	/// </Calls>
	/// </response>
	/// </example>
	[Serializable]
	[XmlRoot("Calls")]
	public class PhoneCallList : PagedList<PhoneCall>
	{
	}
}
