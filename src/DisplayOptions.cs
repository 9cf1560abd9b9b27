/*
 * Holds display settings for one item: title, caption, colours, gradient, tag, values, an enabled
 * flag and a pair of dates. Setting the date also moves the visible start to the same value.
 * Setting the display date also sets the end date, stored one second earlier when it falls exactly
 * on a whole hour-zero minute. Equality compares title, date, display date, tag and hash code. The
 * copy constructor fills a new instance by reflection over a type named by a resource string.
 */
using System;
using System.Text;
using System.Drawing;

internal sealed class DisplayOptions
{
	private DateTime visibleStart;
	private DateTime date;
	private DateTime enddate;
	private DateTime displayDate;
	private object tag;
	private string label;
	private int [] values;
	private GradientSpec gradient;
	private bool enabled;
	internal int Rank;
	internal bool Highlighted;
	/// <summary>
	/// Colours start as white background, black foreground and blue accent until a setter replaces
	/// them.
	/// </summary>
	private Color backColor = Color.White;
	private Color foreColor = Color.Black;
	private Color accentColor = Color.Blue;
	/// <summary>
	/// The default title is looked up by key through ResourceStrings when the instance is created.
	/// </summary>
	private string title = ResourceStrings.GetString( 410356777 );
	private string caption = string.Empty;

	#region Public Construction

	public DisplayOptions()
	{
	}

	/// <summary>
	/// Copy constructor.
	/// </summary>
	/// <param name="li"></param>
	public DisplayOptions( DisplayOptions li )
	{
		// Each public property of the named type is read from li through its getter and written to
		// this instance through its setter, in the order GetProperties returns them.
		Type type = Type.GetType( ResourceStrings.GetString( 410356743 ) );
		System.Reflection.PropertyInfo[] properties = type.GetProperties();

		foreach( System.Reflection.PropertyInfo pi in properties )
		{
			System.Reflection.MethodInfo get = pi.GetGetMethod();
			System.Reflection.MethodInfo set = pi.GetSetMethod();

			object val = get.Invoke( li, null );
			object[] oa = new object[]{ val };

			set.Invoke( this, oa );
		}
	}

	#endregion

	#region Equality

	public override bool Equals( object obj )
	{
		DisplayOptions other = obj as DisplayOptions;
		if( other == null )
			return false;

		if( !GetTitle().Equals( other.GetTitle() ) )
			return false;

		if( !GetDate().Equals( other.GetDate() ) )
			return false;

		if( !GetDisplayDate().Equals( other.GetDisplayDate() ) )
			return false;

		// The tag is compared only when this instance has one, so a null tag here matches any tag
		// on other.
		if( GetTag() != null && !GetTag().Equals( other.GetTag() ) )
			return false;

		if( !GetHashCode().Equals( other.GetHashCode() ) )
			return false;

		return true;
	}

	/// <summary>
	/// Combines the title, date and display date, so instances that compare equal hash alike.
	/// </summary>
	public override int GetHashCode()
	{
		return ( title == null ? 0 : title.GetHashCode() ) ^ date.GetHashCode() ^ displayDate.GetHashCode();
	}

	#endregion

	#region Private Utility

	/// <summary>
	/// Formats the date to not cause endtime issues on the calendar.
	/// </summary>
	/// <param name="dt"></param>
	/// <returns></returns>
	private DateTime FormatDateForCalendar( DateTime dt )
	{
		// Zero ticks (the default DateTime) is left unchanged. Any other value at hour 0, minute 0
		// moves back one second, so midnight becomes 23:59:59 of the previous day. Seconds are not
		// checked, so 00:00:30 becomes 00:00:29.
		if( dt.Ticks != 0 && dt.Hour == 0 && dt.Minute == 0 )
			dt = dt.AddSeconds( -1 );

		return dt;
	}

	#endregion

	#region Members

	internal DateTime GetVisibleStart()
	{
		return visibleStart;
	}

	internal void SetVisibleStart( DateTime value )
	{
		visibleStart = value;
		RaiseVisibleStartChanged();
	}

	internal void RaiseVisibleStartChanged()
	{
	}

	public DateTime GetDate()
	{
		return date;
	}

	public void SetDate( DateTime value )
	{
		date = value;
		// Every date change also resets the visible start to that date.
		SetVisibleStart( date );
	}

	internal DateTime GetEndDate()
	{
		return enddate;
	}

	internal void SetEndDate( DateTime value )
	{
		// The end date is stored adjusted, so GetEndDate can be one second earlier than the value
		// passed in.
		enddate = FormatDateForCalendar( value );
		RaiseEndDateChanged();
	}

	internal void RaiseEndDateChanged()
	{
	}

	public DateTime GetDisplayDate()
	{
		return displayDate;
	}

	public void SetDisplayDate( DateTime value )
	{
		displayDate = value;
		// The display date is kept exactly as given, and only the derived end date is adjusted.
		SetEndDate( displayDate );
	}

	public Color GetBackColor()
	{
		return backColor;
	}

	public void SetBackColor( Color value )
	{
		backColor = value;
	}

	public Color GetForeColor()
	{
		return foreColor;
	}

	public void SetForeColor( Color value )
	{
		foreColor = value;
	}

	public Color GetAccentColor()
	{
		return accentColor;
	}

	public void SetAccentColor( Color value )
	{
		accentColor = value;
	}

	public string GetTitle()
	{
		return title;
	}

	public void SetTitle( string value )
	{
		title = value;
		RaiseTitleChanged();
	}

	public void RaiseTitleChanged()
	{
	}

	public string GetCaption()
	{
		return caption;
	}

	public void SetCaption( string value )
	{
		caption = value;
		RaiseCaptionChanged();
	}

	public void RaiseCaptionChanged()
	{
	}

	public object GetTag()
	{
		return tag;
	}

	public void SetTag( object value )
	{
		tag = value;
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel( string value )
	{
		label = value;
	}

	public int [] GetValues()
	{
		return values;
	}

	public void SetValues( int [] value )
	{
		values = value;
	}

	public GradientSpec GetGradient()
	{
		return gradient;
	}

	public void SetGradient( GradientSpec value )
	{
		gradient = value;
	}

	public bool GetEnabled()
	{
		return enabled;
	}

	public void SetEnabled( bool value )
	{
		enabled = value;
	}

	#endregion
}
