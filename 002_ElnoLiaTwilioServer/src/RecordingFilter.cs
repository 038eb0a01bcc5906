/*
 * Holds the criteria for listing recordings: a call Sid and a creation-date range whose two bounds
 * carry their own comparison operators. The bounds are nullable DateTime values, exposed as
 * yyyy-MM-dd strings for the query and as empty strings when they are not set.
 */
using System;
using System.Collections.Generic;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	///	Defines a filter for Twilio "List Recordings" API method
	///	
	///	Filterable parameters:
	///	
	///	CallSid				[Optional] - the call you are interested in
	///	DateCreatedStart	[Optional] - start date of the of the range you are interested in
	///	DateCreatedEnd		[Optional] - end date of the of the range you are interested in
	///	
	///	Filter logic:
	///	
	///	Will return messages that meet all specified filter criteria. Hence, if you pass a Status
	///	and a MessageDate, it will return all messages that match both a specific status and a
	///	specific date
	///	
	///	As addition, DateCreatedFilterOperator and filter logic have been added
	/// </summary>
	public class RecordingFilter
	{
		#region Class variables
		/// <summary>
		/// Backing field for CallSid; null means there is no call criterion.
		/// </summary>
		private string _callSid;

		#endregion
		#region Class constructors
		public RecordingFilter()
		{
			Initialize();
		}

		/// <summary>
		/// Resets only the date bounds; both operators keep their default of Equal.
		/// </summary>
		private void Initialize()
		{
			DateCreatedStart = null;
			DateCreatedEnd = null;
		}

		#endregion

		#region Filter properties
		/// <summary>
		/// Filter on call Sid
		/// </summary>
		public string CallSid {
			get{ return _callSid; }
			set { _callSid = value; }
		}

		/// <summary>
		/// Start date for recording date range
		/// </summary>
		public DateTime? DateCreatedStart { get; set; }

		/// <summary>
		/// End date for recording date range
		/// </summary>
		public DateTime? DateCreatedEnd { get; set; }

		/// <summary>
		/// Start date operator
		/// </summary>
		public LogicalOperator.EqualityOperator DateCreatedStartOperator { get; set; }

		/// <summary>
		/// End date operator
		/// </summary>
		public LogicalOperator.EqualityOperator DateCreatedEndOperator { get; set; }

		public string DateCreatedStartDate
		{
			// A DateCreatedStart of 2009-06-03 03:32 gives "2009-06-03", so the time part is
			// dropped.
			get { return DateCreatedStart.ToYYYYMMDD(); }
		}

		public string DateCreatedEndDate
		{
			get { return DateCreatedEnd.ToYYYYMMDD(); }
		}
		#endregion

	}
}
