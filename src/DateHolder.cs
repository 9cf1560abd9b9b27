/*
 * Wraps a DateTime in a class so holders can share one changeable date.
 */
using System;

internal sealed class DateHolder
{
	public DateTime Value;

	public DateHolder(DateTime value)
	{
		Value = value;
	}
}
