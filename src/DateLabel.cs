using System;
using System.Drawing;
using System.Text;


internal sealed class DateLabel
{
	public string Format;
	public System.Drawing.Size TextSize;
	public bool HasDateFormat;
	public string Text;

	/// <summary>
	/// Fields are set in order: HasDateFormat must be known before GetText and MyGetText run, since
	/// both read it.
	/// </summary>
	public DateLabel(Graphics grf, DateTime dt, string txt, Font font)
	{
		HasDateFormat  = MyIsDateFormat(txt);
		Format = GetText(txt);
		// Size and Text come from the same rendering of dt, so the measured size matches the text
		// drawn for that day.
		TextSize = grf.MeasureString(MyGetText(dt), font).ToSize();
		Text = MyGetText(dt);		
	}

	private string MyGetText(DateTime dt)
	{
		if(!this.HasDateFormat)
			return this.Format;
		else
			return dt.ToString(this.Format).Trim();
	}


	// determine if this is some DateTimeFormats that can inserted to the label simply.
	private bool MyIsDateFormat(string txt)
	{
		// Reads txt[0] only when txt is non-empty;
		// null throws NullReferenceException.
		if(txt.Length > 0 && txt[0] == ((char)0xff))
			return false;
		else if (txt.IndexOf(ResourceStrings.GetString(410352716)) >= 0)
			return true;						
		if(txt.IndexOf(ResourceStrings.GetString(410352692)) >= 0)
			return true;						
		if(txt.IndexOf(ResourceStrings.GetString(410352700)) >= 0)
			return true;						
		if(txt.IndexOf(ResourceStrings.GetString(410352708)) >= 0)
			return true;						
		if(txt.IndexOf(ResourceStrings.GetString(410352724)) >= 0)
			return true;						
		if(txt.IndexOf(ResourceStrings.GetString(410352732)) >= 0)
			return true;						
		if(txt.IndexOf(ResourceStrings.GetString(410352676)) >= 0)
			return true;												
		if(txt.IndexOf(ResourceStrings.GetString(410352684)) >= 0)
			return true;												
		else
			return false;			
	}

	// get the actual text from the string containing delimiters.  The delimiters are byte(255)
	private string GetText(string txt)
	{
		// A one-character date pattern gets a resource-string prefix before it is used as the
		// format string.
		if(txt.Length == 1 && this.HasDateFormat)
		{
			return ResourceStrings.GetString(410326544) + txt;			
		}
		else if(txt.Length > 0 && txt[0] == ((char)0xff) && txt[txt.Length-1] == ((char)0xff))
			return txt.Substring(1, txt.Length-2);
		else
			return txt;			
	}
}
