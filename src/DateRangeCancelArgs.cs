/*
 * Carries a start and end date with the Cancel flag inherited from CancelEventArgs.
 */
using System;

// object to pass a date range.
internal sealed class DateRangeCancelArgs :
	System.ComponentModel.CancelEventArgs
{
	System.DateTime start;
	System.DateTime end;

	public DateRangeCancelArgs(System.DateTime startDate, System.DateTime endDate)
	{
		this.start = startDate;
		this.end = endDate;
	}

	public System.DateTime GetStartDate()
	{
		return this.start;
	}
	public System.DateTime GetEndDate()
	{
		return this.end;
	}

	/// <summary>
	/// Only the end date can change; the start stays as constructed.
	/// </summary>
	public void SetEndDate(System.DateTime dt)
	{
		this.end = dt;
	}
}
