using System;
using System.Xml.Serialization;


namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// List of IncomingPhoneNumber
	/// </summary>
	/// <example>
	/// <response page="0" numpages="1" pagesize="3" total="3" start="0" end="2">
	/// <IncomingPhoneNumbers>
	/// <IncomingPhoneNumber>
	/// <Sid>PN4067ab854a071868d2b714cae472a8dc</Sid>
	/// <AccountSid>ACXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX</AccountSid>
	/// <FriendlyName>can haz world</FriendlyName>
	/// <PhoneNumber>4151234567</PhoneNumber>
	/// <DateCreated>Mon, 16 Jun 2008 18 01 09 PDT</DateCreated>
	/// <DateUpdated>Wed, 03 Jun 2009 04 02 27 GMT</DateUpdated>
	/// <Url>http://nobody.gov</Url>
	/// <Method>POST</Method>
	/// </IncomingPhoneNumber>
	/// <IncomingPhoneNumber>
	/// <Sid>PN0338ebb663e9560d6f7455b0489f0d3f</Sid>
	/// <AccountSid>ACXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX</AccountSid>
	/// <FriendlyName>foo</FriendlyName>
	/// <PhoneNumber>4161234567</PhoneNumber>
	/// <DateCreated>Mon, 16 Jun 2008 18 01 09 PDT</DateCreated>
	/// <DateUpdated>Wed, 03 Jun 2009 04 02 27 GMT</DateUpdated>
	/// <Url>http://nobody.gov</Url>
	/// <Method>POST</Method>
	/// </IncomingPhoneNumber>
	/// <IncomingPhoneNumber>
	/// <Sid>PN062c1bf70185364bcb36dc6746b56e17</Sid>
	/// <AccountSid>ACXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX</AccountSid>
	/// <FriendlyName></FriendlyName>
	/// <PhoneNumber>4161234567</PhoneNumber>
	/// <DateCreated>Mon, 16 Jun 2008 18 01 09 PDT</DateCreated>
	/// <DateUpdated>Wed, 03 Jun 2009 04 02 27 GMT</DateUpdated>
	/// <Url>http://nobody.gov</Url>
	/// <Method>POST</Method>
	/// </IncomingPhoneNumber>
	/// </IncomingPhoneNumbers>
	/// </response>
	/// </example>
	[Serializable]
	[XmlRoot("IncomingPhoneNumbers")]
	public class IncomingPhoneNumberList : PagedList<IncomingPhoneNumber>
	{
	}
}
