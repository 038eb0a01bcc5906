/*
 * Holds the criteria for listing calls: the called and caller numbers, a status, and two date
 * ranges, one on the start time and one on the end time. Each of the four bounds is a nullable
 * DateTime with its own comparison operator. Each also has a string property that renders it as
 * yyyy-MM-dd, or as an empty string when it is not set. The string properties pair by name with
 * the bounds, so CallStartDateStart goes with CallStartTimeStart, while the operators use the
 * CallStartDate and CallEndDate names.
 */
using System;
using System.Collections.Generic;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	///	Defines a filter for Twilio "List Calls" API method
	///	
	///	Filterable parameters:
	///	
	///	Called			[Optional] - the called phone number you are interested in
	///	Caller			[Optional] - the caller phone number you are interested in
	///	Status			[Optional] - the call status you are interested in
	///	CallStartTime	[Optional] - the call date you are interested in (Time portion is not examined)
	///	CallEndTime		[Optional] - the call end date you are interested in (Time portion is not examined)
	///	
	///	All the above filterable parameters may be passed either individually or as a combination
	///	
	///	Filter logic:
	///	
	///	Will return messages that meet all specified filter criteria. Hence, if you pass a Called
	///	and a CallStartTime, it will return all messages that match both a specific called phone
	///	number and a specific call start time
	///	
	///	As addition, CallStartDateStart, CallStartDateEnd, CallEndDateStart, CallEndDateEnd and filter logic have been added
	/// </summary>
	public class PhoneCallFilter
	{
		#region Class constructors
		public PhoneCallFilter()
		{
			Initialize();
		}

		private void Initialize()
		{
			// Only CallStartTimeStart is reset here. The other bounds and Status are null by
			// default anyway, and all four operators stay Equal.
			CallStartTimeStart = null;
		}

		#endregion

		#region Filter properties
		/// <summary>
		/// Filter for called phone number
		/// </summary>
		public string Called { 
			get; 
			set; 
		}

		/// <summary>
		/// Filter for originating phone number
		/// </summary>
		public string Caller { 
			get; 
			set; 
		}

		/// <summary>
		/// Filter for call status (0=incoming, 1=failed, 2=busy, 3=no-answer, 4=completed, or 5=cancelled)
		/// </summary>
		public int? Status { 
			// Null means there is no status criterion; 0 to 5 are the codes listed above, and
			// nothing here checks the range.
			get; 
			set; 
		}
		
		/// <summary>
		/// Start date for call start date range
		/// </summary>
		public DateTime? CallStartTimeStart { 
			get; 
			set; 
		}

		/// <summary>
		///  End date for call start date range
		/// </summary>
		public DateTime? CallStartTimeEnd { 
			get; 
			set; 
		}

		/// <summary>
		/// Start date for call end date range
		/// </summary>
		public DateTime? CallEndTimeStart { 
			get; 
			set; 
		}

		/// <summary>
		/// End date for call end date range
		/// </summary>
		public DateTime? CallEndTimeEnd { 
			get; 
			set; 
		}

		/// <summary>
		/// Call start operator
		/// </summary>
		public LogicalOperator.EqualityOperator CallStartDateStartOperator { get; set; }

		/// <summary>
		/// Call end operator
		/// </summary>
		public LogicalOperator.EqualityOperator CallStartDateEndOperator { get; set; }

		/// <summary>
		/// Start call end operator
		/// </summary>
		public LogicalOperator.EqualityOperator CallEndDateStartOperator { get; set; }

		/// <summary>
		/// End call end operator
		/// </summary>
		public LogicalOperator.EqualityOperator CallEndDateEndOperator { get; set; }

		/// <summary>
		/// Start date for call start date filter
		/// </summary>
		public string CallStartDateStart
		{
			// For example, a CallStartTimeStart of 2009-04-20 08:00 with
			// CallStartDateStartOperator set to GreaterOrEqual gives "2009-04-20" here and ">="
			// from LogicalOperator.OperatorValue.
			get { return CallStartTimeStart.ToYYYYMMDD(); }
		}

		/// <summary>
		/// End date for call start date filter
		/// </summary>
		public string CallStartDateEnd
		{
			get { return CallStartTimeEnd.ToYYYYMMDD(); }
		}

		/// <summary>
		/// Start date for call end date filter
		/// </summary>
		public string CallEndDateStart
		{
			get { return CallEndTimeStart.ToYYYYMMDD(); }
		}

		/// <summary>
		/// End date for call end date filter
		/// </summary>
		public string CallEndDateEnd
		{
			// An unset bound gives "", the same as every other bound.
			get { return CallEndTimeEnd.ToYYYYMMDD(); }
		}

		#endregion

	}
}
