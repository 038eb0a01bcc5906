/*
 * Gathers library-wide values in one static class: a release string, the service API version, and
 * upper limits for call-control verbs such as Play, Say, Record and Dial. They are public static
 * fields, not constants, so they are read at runtime, and nothing here enforces them. For example,
 * a MaxRecordLength of 7200 seconds is two hours.
 */
namespace ElnoLia.TwilioServer
{
	/// <summary>
	/// Common shared constant values
	/// 
	/// We keep these in the C# logic for easy references
	/// in other code
	/// </summary>
	public static class Common
	{
		/// <summary>
		/// Release string of this library, kept separate from ApiVersion.
		/// </summary>
		public static string Version = "0.2.1";

		/// <summary>
		/// This version of the TwilioClient class
		/// was written to use the following API version
		/// </summary>
		public static string ApiVersion = "2008-08-01";

		/// <summary>
		/// Maximum number of times a <Play> Verb a call may play
		/// </summary>
		public static int MaxPlayLoop = 1000;

		/// <summary>
		/// Maximum number of seconds allowed to pass without dialing in <Gather> Verb
		/// </summary>
		public static int MaxRecordTimeout = 60;

		/// <summary>
		/// Maximum maximum length in seconds for recording in <Record> Verb
		/// </summary>
		public static int MaxRecordLength = 7200;

		/// <summary>
		/// Maximum length of time to await an answer for <Dial> Verb
		/// </summary>
		public static int MaxDialTimeout = 120;

		/// <summary>
		/// MAximum amount of time allowed for call on <Dial> verb
		/// </summary>
		public static int MaxDialTime = 86400;

		/// <summary>
		/// Maximum number of times to execute <Say> Verb
		/// </summary>
		public static int MaxSayLoop = 1000;

	}
}
