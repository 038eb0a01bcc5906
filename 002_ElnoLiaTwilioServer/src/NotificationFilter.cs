/*
 * Holds the criteria for listing notifications: a log level and a date range whose two bounds each
 * carry a comparison operator. The range is kept as nullable DateTime values and exposed as
 * yyyy-MM-dd strings for the query, with an empty string for a bound that is not set.
 */
using System;
using System.Collections.Generic;

namespace ElnoLia.TwilioServer
{
	/// <summary>
	///	Defines a filter for Twilio "List Notifications" API method
	///	
	///	Filterable parameters:
	///	
	///	Log					[Optional] - the notification log level you are interested in (0=ERROR, 1=WARNING)
	///	MessageDateStart	[Optional] - message date start [range] - returns all notifications inc & after this date
	///	MessageDateEnd		[Optional] - message date end [range] - returns all notifications inc & before this date
	///	
	///	Filter logic:
	///	
	///	Will return notifications that meet all specified filter criteria. Hence, if you pass a Log
	///	and MessageDateStart, it will return all messages that match both a Log level
	///	and MessageDate > the MessageDateStart
	///	
	///	As addition, MessageDateStart and MessageDateEnd, Log level and filter logic have been added
	/// </summary>
	public class NotificationFilter
	{
		#region Class variables
		/// <summary>
		/// Backing field for Log; it stays null until a non-null value is assigned.
		/// </summary>
		private int? _log;
		#endregion
		#region Class constructors
		public NotificationFilter()
		{
			Initialize();
		}

		private void Initialize()
		{
			// The bounds are inclusive unless a caller sets other operators.
			MessageDateStart = null;
			MessageDateEnd = null;
			MessageDateStartOperator = LogicalOperator.EqualityOperator.GreaterOrEqual;
			MessageDateEndOperator = LogicalOperator.EqualityOperator.LessOrEqual;
		}

		#endregion

		#region Filter properties
		/// <summary>
		/// Filter for notification log level (0=ERROR, 1=WARNING)
		/// </summary>
		public int? Log {
			get { return _log; }
			set
			{
				// Assigning null changes nothing, so an earlier level is kept. The values 0 and 1
				// are stored as given, while -1 is replaced by int.MaxValue, which is 2147483647.
				if (value != null)
				{
					if (value >= 0)
					{
						_log = value;
					}
					else
					{ // if the value passed is invalid, use maxint to ensure all records are returned
						_log = int.MaxValue;
					}
				}
			}
		}

		/// <summary>
		/// Start date for message date range
		/// </summary>
		public DateTime? MessageDateStart { get; set; }

		/// <summary>
		/// End date for message date range
		/// </summary>
		public DateTime? MessageDateEnd { get; set; }

		/// <summary>
		/// Start date operator
		/// </summary>
		public LogicalOperator.EqualityOperator MessageDateStartOperator { get; set; }

		/// <summary>
		/// End date operator
		/// </summary>
		public LogicalOperator.EqualityOperator MessageDateEndOperator { get; set; }

		/// <summary>
		/// Start date for filter
		/// </summary>
		public string MessageStartDate
		{
			// A MessageDateStart of 2009-05-10 18:00 gives "2009-05-10"; null gives "".
			get { return MessageDateStart.ToYYYYMMDD(); }
		}
		/// <summary>
		/// End date for filter
		/// </summary>
		public string MessageEndDate
		{
			get { return MessageDateEnd.ToYYYYMMDD(); }
		}
		#endregion

	}
}
