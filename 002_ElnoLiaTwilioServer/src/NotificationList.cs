using System;
using System.Xml.Serialization;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// List of notifications
	/// </summary>
	/// <example>
	/// <response page="0" numpages="1" pagesize="3" total="3" start="0" end="2">
	/// <Notifications>
	/// <Notification>
	/// <Sid>NO88f588c5df5e6ce01392413af7b1d27d</Sid>
	/// <AccountSid>ACXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX</AccountSid>
	/// <CallSid>CAcb22459a8397c7fc504a243b1e0fbced</CallSid>
	/// <Log>0</Log>
	/// <ErrorCode>11200</ErrorCode>
	/// <MoreInfo></MoreInfo>
	/// <MessageText>HTTP retrieval failure</MessageText>
	/// <MessageDate>Mon, 10 May 2009 19 42 32 PDT</MessageDate>
	/// <RequestMethod>POST</RequestMethod>
	/// <RequestURL>http://www.echoserver.org/fail.http</RequestURL>
	/// <RequestVariables></RequestVariables>
	/// <ResponseHeaders></ResponseHeaders>
	/// <ResponseBody>NULL</ResponseBody>
	/// <DateCreated>Mon, 10 May 2009 19 42 32 PDT</DateCreated>
	/// <DateUpdated>Wed, 03 Jun 2009 04 07 32 GMT</DateUpdated>
	/// </Notification>
	/// <Notification>
	/// <Sid>NO065e4f39b8dcd03a7358254175e6de6f</Sid>
	/// <AccountSid>ACXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX</AccountSid>
	/// <CallSid>CA92fcf092c0dac597a895ea6ba31e563a</CallSid>
	/// <Log>0</Log>
	/// <ErrorCode>11200</ErrorCode>
	/// <MoreInfo></MoreInfo>
	/// <MessageText>HTTP retrieval failure</MessageText>
	/// <MessageDate>Thu, 07 May 2009 19 05 47 PDT</MessageDate>
	/// <RequestMethod>POST</RequestMethod>
	/// <RequestURL>http://twimlets.com/message</RequestURL>
	/// <RequestVariables></RequestVariables>
	/// <ResponseHeaders></ResponseHeaders>
	/// <ResponseBody>NULL</ResponseBody>
	/// <DateCreated>Thu, 07 May 2009 19 05 47 PDT</DateCreated>
	/// <DateUpdated>Wed, 03 Jun 2009 04 07 32 GMT</DateUpdated>
	/// </Notification>
	/// <Notification>
	/// <Sid>NO36c4f7d8f3ba8ae9806580b60ad8bb73</Sid>
	/// <AccountSid>ACXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX</AccountSid>
	/// <CallSid>CA92fcf092c0dac597a895ea6ba31e563a</CallSid>
	/// <Log>0</Log>
	/// <ErrorCode>11200</ErrorCode>
	/// <MoreInfo></MoreInfo>
	/// <MessageText>HTTP retrieval failure</MessageText>
	/// <MessageDate>Thu, 07 May 2009 19 05 40 PDT</MessageDate>
	/// <RequestMethod>POST</RequestMethod>
	/// <RequestURL>http://twimlets.com/holdmusic</RequestURL>
	/// <RequestVariables></RequestVariables>
	/// <ResponseHeaders></ResponseHeaders>
	/// <ResponseBody>NULL</ResponseBody>
	/// <DateCreated>Thu, 07 May 2009 19 05 40 PDT</DateCreated>
	/// <DateUpdated>Wed, 03 Jun 2009 04 07 32 GMT</DateUpdated>
	/// </Notification>
	/// </Notifications>
	/// </response>
	/// </example>
	[Serializable]
	[XmlRoot("Notifications")]
	public class NotificationList : PagedList<Notification>
	{
	}
}
