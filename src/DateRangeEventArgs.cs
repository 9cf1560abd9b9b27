/*
 * Carries a start and end date as event data; neither has a setter, and their order is not
 * checked.
 */
using System;

// object to pass a date range
internal sealed class DateRangeEventArgs :
	System.EventArgs
{
	System.DateTime start;
	System.DateTime end;

	public DateRangeEventArgs(System.DateTime startDate, System.DateTime endDate)
	{
		this.start = startDate;
		this.end = endDate;
	}

	public System.DateTime GetStart()
	{
		return this.start;
	}
	public System.DateTime GetEnd()
	{
		return this.end;
	}		
}
