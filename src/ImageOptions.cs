using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;

/// <summary>
/// Settings and state of an item of a list.
/// </summary>
internal sealed class ImageOptions
{
    // Members
    /// <summary>
    /// The renderer of this item.
    /// </summary>
    ItemListBox mRenderer;

    /// <summary>
    /// Whether it is active.
    /// </summary>
    bool mActiveFlag = false;

    /// <summary>
    /// Data attached to this item.
    /// </summary>
    object mTag;

    /// <summary>
    /// Image attributes for transparencies.
    /// </summary>
    internal ImageAttributes imageAttributes = new ImageAttributes();

    /// <summary>
    /// Color that is treated as transparent color.
    /// </summary>
    Color mTransparentColor = Color.Transparent;

    private string mName = string.Empty;
    private string mValue = string.Empty;

    private bool mVisibleFlag = true;

    /// <summary>
    /// Index of the item.
    /// </summary>
    int mIndex = -1;

    /// <summary>
    /// Handlers notified of changes.
    /// </summary>
    EventHandler update;

    /// <summary>
    /// Constructor.
    /// </summary>
    public ImageOptions( ) 
	{
    }

    /// <summary>
    /// Adds an event handler whenever the class signals an update to visual appearance.
    /// </summary>
    /// <param name="aHandler">Event handler.</param>
    [MethodImpl( MethodImplOptions.Synchronized )]
    public void AddChangedHandler( System.EventHandler aHandler )
    {
        update += aHandler;
    }

    /// <summary>
    /// Removes an event handler whenever the class signals an update to visual appearance.
    /// </summary>
    /// <param name="aHandler">Event handler.</param>
    [MethodImpl( MethodImplOptions.Synchronized )]
    public void RemoveChangedHandler( System.EventHandler aHandler )
    {
        update -= aHandler;
    }

    // Properties

    /// <summary>
    /// Get index of the item.
    /// </summary>
    /// <returns>Index of the item.</returns>
    public int GetIndex()
    {
        return mIndex;
    }
    /// <summary>
    /// Set index of the item.
    /// </summary>
    /// <param name="aValue">Index of the item.</param>
    public void SetIndex( int aValue )
    {
        mIndex = aValue;
        RaiseChanged();
    }

    /// <summary>
    /// Whether the item is active.
    /// </summary>
    /// <returns>True if the item is active.</returns>
    public bool GetIsActive()
    {
        return mActiveFlag;
    }
    /// <summary>
    /// Sets whether the item is active.
    /// </summary>
    /// <param name="aValue">True if the item is active.</param>
    public void SetIsActive(bool aValue)
    {
        if (mActiveFlag != aValue)
        {
            mActiveFlag = aValue;
            RaiseChanged();
        }
    }

    /// <summary>
    /// Get the color that will be treated as transparent.
    /// </summary>
    /// <returns>Transparent color.</returns>
    public Color GetColorKey()
    {
        return mTransparentColor;
    }

    /// <summary>
    /// Set the color that will be treated as transparent.
    /// </summary>
    /// <param name="aValue">Transparent color.</param>
    public void SetColorKey( Color aValue )
    {
        if( mTransparentColor != aValue )
        {
            if( aValue.IsEmpty )
            {
                aValue = Color.Transparent;
            }
            this.mTransparentColor = aValue;
            imageAttributes.ClearColorKey();
            if( mTransparentColor != CallList.TransparentColor )
            {
                imageAttributes.SetColorKey( mTransparentColor, mTransparentColor );
            }
            RaiseChanged();
        }
    }
    /// <summary>
    /// Whether the item is visible.
    /// </summary>
    /// <returns>True if the item is visible.</returns>
    public bool GetIsVisible()
    {
        return mVisibleFlag;
    }
    
    /// <summary>
    /// Sets whether the item is visible.
    /// </summary>
    /// <param name="aValue">True if the item is visible.</param>
    public void SetIsVisible( bool aValue )
    {
        if( mVisibleFlag != aValue )
        {
            mVisibleFlag = aValue;
            RaiseChanged();
        }
    }
    /// <summary>
    /// The name of the item.
    /// </summary>
    /// <returns>Name of the item.</returns>
    public string GetName()
    {
        return mName;
    }
    /// <summary>
    /// Sets the name of the item.
    /// </summary>
    /// <param name="aValue">Name of the item.</param>
    public void SetName(string aValue)
    {
        mName = aValue;
    }

    /// <summary>
    /// The label to be displayed for the item.
    /// </summary>
    /// <returns>Text for the user.</returns>
    public string GetLabel()
    {
        return mValue;
    }
    /// <summary>
    /// Set the label to be displayed for the item.
    /// </summary>
    /// <param name="aValue">Text for the user.</param>
    public void SetLabel( string aValue )
    {
        this.mValue = aValue;
        RaiseChanged();
    }

    /// <summary>
    /// Get the data attached to the item.
    /// </summary>
    /// <returns>Data attached to the item.</returns>
    public object GetTag()
    {
        return mTag;
    }
    /// <summary>
    /// Set the data attached to the item.
    /// </summary>
    /// <param name="aValue">Data attached to the item.</param>
    public void SetTag( object aValue )
    {
        this.mTag = aValue;
    }

    /// <summary>
    /// Get the renderer of the item.
    /// </summary>
    /// <returns>Renderer.</returns>
    public ItemListBox GetRenderer()
    {
        return mRenderer;
    }
    /// <summary>
    /// Set the renderer of the item.
    /// </summary>
    /// <param name="aValue">Renderer.</param>
    public void SetRenderer( ItemListBox aValue )
    {
        this.mRenderer = aValue;
    }

    /// <summary>
    /// Get the text representation of the item.
    /// </summary>
    /// <returns>Name of the item, or a placeholder text if it has none.</returns>
    public override string ToString()
    {
        if( GetName() == string.Empty || GetName() == null )
        {
            return ResourceStrings.GetString( 410356028 );
        }
        else
        {
            return this.GetName();
        }
    }

    /// <summary>
    /// Notify the visual appearance of the item has been updated.
    /// </summary>
    public void RaiseChanged()
    {
        if( update != null )
        {
            update( this, new EventArgs() );
        }
    }

    /// <summary>
    /// Free resources.
    /// </summary>
    internal void ClearRenderer()
    {
        this.mRenderer = null;
    }
}
