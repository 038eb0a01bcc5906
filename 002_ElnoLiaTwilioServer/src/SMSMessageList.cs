using System;
using System.Xml.Serialization;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// List of SMS messages
	/// </summary>
	/// <example>
	/// <response page="0" numpages="1" pagesize="3" total="3" start="0" end="2">
	/// <SMSMessages>
	/// <SMSMessage>
	/// <Sid>SM9f0d29b331ce5c0909495750e6baf856</Sid>
	/// <AccountSid>ACXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX</AccountSid>
	/// <From>5555550101</From>
	/// <To>4151234567</To>
	/// <Body>geconhtesnh</Body>
	/// <Status>queued</Status>
	/// <DateSent>Wed, 03 Jun 2009 04 21 48 GMT</DateSent>
	/// <Flags>1</Flags>
	/// <DateCreated>Wed, 03 Jun 2009 04 21 48 GMT</DateCreated>
	/// <DateUpdated>Wed, 03 Jun 2009 04 21 48 GMT</DateUpdated>
	/// <StatusCallback>http://nobody.gov</StatusCallback>
	/// </SMSMessage>
	/// <SMSMessage>
	/// <Sid>SM96c8196c3addec42bd0e69fe85c80639</Sid>
	/// <AccountSid>ACXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX</AccountSid>
	/// <From>5555550102</From>
	/// <To>4151234567</To>
	/// <Body>91819821</Body>
	/// <Status>queued</Status>
	/// <DateSent>Wed, 03 Jun 2009 04 21 38 GMT</DateSent>
	/// <Flags>1</Flags>
	/// <DateCreated>Wed, 03 Jun 2009 04 21 38 GMT</DateCreated>
	/// <DateUpdated>Wed, 03 Jun 2009 04 21 38 GMT</DateUpdated>
	/// <StatusCallback>http://nobody.gov</StatusCallback>
	/// </SMSMessage>
	/// <SMSMessage>
	/// <Sid>SM164fed1ab62a92bc8585400a24e32765</Sid>
	/// <AccountSid>ACXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX</AccountSid>
	/// <From>5555550102</From>
	/// <To>4151234567</To>
	/// <Body>fjalkdjfaio</Body>
	/// <Status>queued</Status>
	/// <DateSent>Wed, 03 Jun 2009 04 21 24 GMT</DateSent>
	/// <Flags>1</Flags>
	/// <DateCreated>Wed, 03 Jun 2009 04 21 24 GMT</DateCreated>
	/// <DateUpdated>Wed, 03 Jun 2009 04 21 24 GMT</DateUpdated>
	/// <StatusCallback>http://nobody.gov</StatusCallback>
	/// </SMSMessage>
	/// </SMSMessages>
	/// </response>
	/// </example>
	[Serializable]
	[XmlRoot("SMSMessages")]
	public class SMSMessageList : PagedList<SMSMessage>
	{
	}
}
