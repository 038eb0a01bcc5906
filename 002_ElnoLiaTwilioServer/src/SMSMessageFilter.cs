/*
 * Holds the criteria for listing text messages: recipient, sender, and a date range whose two
 * bounds each carry their own comparison operator. The bounds are kept as nullable DateTime values
 * and exposed again as yyyy-MM-dd strings for building the query.
 */
using System;
using System.Collections.Generic;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	///	Defines a filter for Twilio "List SMSMessages" API method
	///	
	///	Filterable parameters:
	///	
	///	To			[Optional] - the destination phone number you are interested in
	///	From		[Optional] - the originating phone number you are interested in
	///	MessageDate	[Optional] - the date you are interested in (Time portion is not examined)
	///	
	///	Filter logic:
	///	
	///	Will return messages that meet all specified filter criteria. Hence, if you pass a To and
	///	a MessageDate, it will return all messages that match both a specific destination phone
	///	number and a specific date
	///	
	///	As addition, MessageDateStart, MessageDateEnd and FlagsEqual have been added
	/// </summary>
	public class SMSMessageFilter
	{
		#region Class constructors
		public SMSMessageFilter()
		{
			// Initialize only nulls the date bounds, which nullable properties already are by
			// default; both operators stay at Equal.
			Initialize();
		}

		private void Initialize()
		{
			MessageDateStart = null;
			MessageDateEnd = null;
		}

		#endregion

		#region Filter properties
		/// <summary>
		/// Filter for destination phone number
		/// </summary>
		public string To { 
			get; 
			set; 
		}

		/// <summary>
		/// Filter for originating phone number
		/// </summary>
		public string From
		{
			get;
			set;
		}

		/// <summary>
		/// Start date for message date filter
		/// </summary>
		public DateTime? MessageDateStart {
			get;
			set;
		}

		/// <summary>
		/// End date for message date filter
		/// </summary>
		public DateTime? MessageDateEnd {
			get;
			set;
		}

		/// <summary>
		/// Start date operator
		/// </summary>
		public LogicalOperator.EqualityOperator MessageDateStartOperator { get; set; }

		/// <summary>
		/// End date operator
		/// </summary>
		public LogicalOperator.EqualityOperator MessageDateEndOperator { get; set; }

		public string MessageStartDate{
			// Empty when no start date is set, so an unset bound can be told apart from a set one;
			// 2009-06-03 09:15 becomes "2009-06-03".
			get { return MessageDateStart.ToYYYYMMDD(); }
		}

		public string MessageEndDate{
			// The end bound is formatted the same way.
			get { return MessageDateEnd.ToYYYYMMDD(); }
		}

		#endregion

	}
}
