/*
 * Describes a two-colour fill: start colour, end colour and FillMode, defaulting to white, white
 * and vertical. The colour and mode setters raise the change handlers registered through
 * AddChangedHandler; the constructors do not. The Is...Set checks report whether each value
 * differs from its default.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

internal sealed class GradientSpec
{
	private Color primary;
	private Color secondary;
	private FillMode fillstyle;
	private EventHandler fillStyleChanged;

	public GradientSpec()
	{
		this.primary = this.secondary = Color.White;
		this.fillstyle = FillMode.Vertical;
	}

	public GradientSpec( Color a, Color b )
	{
		this.primary = a;
		this.secondary = b;
		this.fillstyle = FillMode.Vertical;
	}

	public GradientSpec( Color a, Color b, FillMode f )
	{
		this.primary = a;
		this.secondary = b;
		this.fillstyle = f;
	}

	#region Public Events and Delegates

	/// <summary>
	/// Synchronized locks the instance while handlers are added or removed, so concurrent
	/// registrations do not lose a delegate.
	/// </summary>
	[MethodImpl( MethodImplOptions.Synchronized )]
	public void AddChangedHandler( EventHandler value )
	{
		fillStyleChanged += value;
	}

	[MethodImpl( MethodImplOptions.Synchronized )]
	public void RemoveChangedHandler( EventHandler value )
	{
		fillStyleChanged -= value;
	}

	#endregion

	#region Public Accessors

	public Color GetStartColor()
	{
		return primary;
	}

	public void SetStartColor( Color value )
	{
		// Can't have empty
		if( value.IsEmpty )
		{
			value = Color.White;
		}

		this.primary = value;

		this.OnChanged( EventArgs.Empty );
	}

	protected bool IsStartColorSet()
	{
		// Compares ARGB values rather than Color equality, so any colour with white's ARGB counts
		// as unset, whether named or not.
		return ( this.primary.ToArgb() != Color.White.ToArgb() );
	}

	public Color GetEndColor()
	{
		return secondary;
	}

	public void SetEndColor( Color value )
	{
		// Can't have empty
		if( value.IsEmpty )
		{
			value = Color.White;
		}

		this.secondary = value;

		this.OnChanged( EventArgs.Empty );
	}

	protected bool IsEndColorSet()
	{
		return ( this.secondary.ToArgb() != Color.White.ToArgb() );
	}

	public FillMode GetMode()
	{
		return fillstyle;
	}

	public void SetMode( FillMode value )
	{
		this.fillstyle = value;
		this.OnChanged( EventArgs.Empty );
	}

	protected bool IsModeSet()
	{
		return ( this.fillstyle != FillMode.Vertical );
	}
	#endregion

	#region Protected Event Invokations
	/// <summary>
	/// Raises the changed event
	/// </summary>
	protected void OnChanged( EventArgs e )
	{
		// With no handler registered, raising the event does nothing.
		if( this.fillStyleChanged != null )
		{
			this.fillStyleChanged( this, e );
		}
	}
	#endregion
}
