using System.Xml.Serialization;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// List of Account
	/// </summary>
	/// <example>
	/// <response page="0" numpages="1" pagesize="3" total="3" start="0" end="2">
	/// <Accounts>
	/// <Account type="trial">
	/// <Sid>Sample Account</Sid>
	/// <DateCreated>Wed, 03 Jun 2009 04 05 25 GMT</DateCreated>
	/// <DateUpdated>Wed, 03 Jun 2009 04 09 05 GMT</DateUpdated>
	/// <Status>0</Status>a
	/// <SID>ACXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX</SID>
	/// <FriendlyName>Sample Account</FriendlyName>
	/// <AuthToken>your_auth_token</AuthToken>
	/// </Account>
	/// <Account type="trial">
	/// <Sid>Second Account</Sid>
	/// <DateCreated>Tue, 10 Feb 2009 20 00 39 GMT</DateCreated>
	/// <DateUpdated>Wed, 03 Jun 2009 04 09 05 GMT</DateUpdated>
	/// <Status>0</Status>
	/// <SID>ACXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX</SID>
	/// <FriendlyName>Second Account</FriendlyName>
	/// <AuthToken>your_auth_token</AuthToken>
	/// </Account>
	/// <Account type="trial">
	/// <Sid>foobar</Sid>
	/// <DateCreated>Fri, 24 Aug 2007 00 00 00 GMT</DateCreated>
	/// <DateUpdated>Wed, 03 Jun 2009 04 09 05 GMT</DateUpdated>
	/// <Status>0</Status>
	/// <SID>ACXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX</SID>
	/// <FriendlyName>foobar</FriendlyName>
	/// <AuthToken>your_auth_token</AuthToken>
	/// </Account>
	/// </Accounts>
	/// </response>
	/// </example>
	public class AccountList : PagedList<Account>
	{
	}
}
