using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.CompilerServices;

internal sealed class ScrollMomentum
{

    #region "Fields"
    // Fields

    /// <summary>
    /// The control to be scrolled.
    /// </summary>
    static UserControl myCtrl;

    /// <summary>
    /// Pixel size in x direction.
    /// </summary>
    float factorX;
    /// <summary>
    /// Pixel size in y direction.
    /// </summary>
    float factorY;

    /// <summary>
    /// The tick count when the user started scrolling.
    /// </summary>
    int TickCountStart;

    /// <summary>
    /// The tick count when the user last moved.
    /// </summary>
    int TickCountLatest;


    /// <summary>
    /// Position where the user started scrolling.
    /// </summary>
    Point ActivePos = new Point( 0, 0 );

    /// <summary>
    /// The minimum distance the user has to scroll in y direction before it counts as scroll.
    /// </summary>
    int MinScrollY = 50;

    /// <summary>
    /// The minimum distance the user has to scroll in x direction before it counts as scroll.
    /// </summary>
    int MinScrollX = 50;

    /// <summary>
    /// Used to animate the scrolling after the user has let go.
    /// </summary>
    private Timer scrollTimer;

    /// <summary>
    /// Indicates that the user movement has been large enough to be called a scroll.
    /// </summary>
    bool MovementThresholdPast = false;

    /// <summary>
    /// Total movement in pixels during active scrolling in y direction.
    /// </summary>
    int AccumulatedScrollY;

    /// <summary>
    /// Total movement in pixels during active scrolling in x direction.
    /// </summary>
    int AccumulatedScrollX;

    /// <summary>
    /// Current scroll direction. True if x direction.
    /// </summary>
    bool IsScrollX = false;

    /// <summary>
    /// Enable or disable the class.
    /// </summary>
    static bool mEnabledFlag = false;

    #endregion

    /// <summary>
    /// Minimum user movement before it counts as scrolling.
    /// </summary>
    static int mMinDistance;

    /// <summary>
    /// Handlers notified of a horizontal swipe.
    /// </summary>
    ScrollDirectionHandler directionHandler;

    /// <summary>
    /// Handlers notified of a scroll step.
    /// </summary>
    ScrollStepHandler stepHandler;

    #region "Event delegates"
    // Event delegates

    /// <summary>
    /// Direction of a scroll.
    /// </summary>
    internal enum ScrollDirection
    {
        Left = 0,
        Right = 1,
        Up = 2,
        Down = 3,
        DoubleClick = 4,
        Hold = 5
    }

    /// <summary>
    /// A scroll event.
    /// </summary>
    /// <param name="sender">sender of the event.</param>
    /// <param name="e"><see cref="ScrollDirectionEventArgs"/>Event arguments</param>
    internal delegate void ScrollDirectionHandler( object sender, ScrollDirectionEventArgs e );
    /// <summary>
    /// A scroll step event
    /// </summary>
    /// <param name="sender">sender of the event.</param>
    /// <param name="e"><see cref="ScrollStepEventArgs"/>Event arguments</param>
    internal delegate void ScrollStepHandler( object sender, ScrollStepEventArgs e );

    #endregion

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="aCtrl">The UserControl to be scrolled.</param>
    public ScrollMomentum( UserControl aCtrl )
    {
        myCtrl = aCtrl;

        scrollTimer = new Timer();
        scrollTimer.Enabled = false;
        scrollTimer.Interval = 100;
        scrollTimer.Tick += new EventHandler( scrollTimer_Tick );

        MovementThresholdPast = false;

        AccumulatedScrollY = 0;
        AccumulatedScrollX = 0;
        IsScrollX = false;
    }
    /// <summary>
    /// Get the UserControl to be scrolled.
    /// </summary>
    /// <returns>UserControl</returns>
    public static UserControl GetHostControl()
    {
        return myCtrl;
    }
    /// <summary>
    /// Set the UserControl to be scrolled.
    /// </summary>
    /// <param name="aCtrl">UserControl</param>
    public static void SetHostControl( UserControl aCtrl )
    {
        myCtrl = aCtrl;
    }
    /// <summary>
    /// True if the class is enabled.
    /// </summary>
    /// <returns>True if the class is enabled.</returns>
    public static bool GetIsEnabled()
    {
        return mEnabledFlag;
    }
    /// <summary>
    /// Enable or disable the class.
    /// </summary>
    /// <param name="aFlag">True if the class is enabled.</param>
    public static void SetIsEnabled( bool aFlag )
    {
        mEnabledFlag = aFlag;
    }
    /// <summary>
    /// Minimum user movement before it counts as scrolling.
    /// </summary>
    /// <returns>Minimum distance in pixels.</returns>
    public static int GetMinimumDistance()
    {
        return mMinDistance;
    }
    /// <summary>
    /// Set the minimum user movement before it counts as scrolling.
    /// </summary>
    /// <param name="aValue">Minimum distance in pixels.</param>
    public static void SetMinimumDistance( int aValue )
    {
        mMinDistance = aValue;
    }
    /// <summary>
    /// Free up resources.
    /// </summary>
    public void ReleaseTimer()
    {
        if( scrollTimer != null )
        {
            scrollTimer.Tick -= new EventHandler( scrollTimer_Tick );
            scrollTimer.Dispose();
            scrollTimer = null;
        }
    }

    /// <summary>
    /// Reset the tracking state.
    /// </summary>
    public void ResetTracking()
    {
        if( mEnabledFlag == true )
        {
            scrollTimer.Enabled = false;
            AccumulatedScrollY = 0;
            AccumulatedScrollX = 0;
            IsScrollX = false;
            MovementThresholdPast = false;

            TickCountStart = Environment.TickCount;
            TickCountLatest = TickCountStart;
        }
    }

    /// <summary>
    /// Notify start of scroll.
    /// </summary>
    /// <param name="newX">screen position in pixels</param>
    /// <param name="newY">screen position in pixels</param>
    public void BeginTracking( int newX, int newY )
    {
        ActivePos.X = newX;
        ActivePos.Y = newY;
        ResetTracking();
    }

    /// <summary>
    /// Check how much the user is scrolling and in what direction.
    /// </summary>
    /// <param name="newX">new screen position in pixels</param>
    /// <param name="newY">new screen position in pixels</param>
    public void TrackMovement( int newX, int newY )
    {
        if( mEnabledFlag == true )
        {
            int scrollY = newY - ActivePos.Y;
            int scrollX = newX - ActivePos.X;

            if( Math.Abs( scrollY ) < MinScrollY && Math.Abs( scrollX ) < MinScrollX )
            {
                return;
            }


            AccumulatedScrollY += scrollY;
            AccumulatedScrollX += scrollX;

            if( Environment.TickCount - TickCountLatest > 300 )
            {
                AccumulatedScrollY = 0;
                AccumulatedScrollX = 0;
                TickCountStart = Environment.TickCount;
                TickCountLatest = TickCountStart;
                MovementThresholdPast = false;
                return;
            }
            TickCountLatest = Environment.TickCount;

            if( factorY == 0 || factorX == 0 )
            {
                using( Graphics g = myCtrl.CreateGraphics() )
                {
                    factorX = g.DpiX / 96F;
                    factorY = g.DpiY / 96F;
                }
            }

            if( MovementThresholdPast == false && Math.Abs( scrollY ) < (int)( mMinDistance * factorY ) &&
                Math.Abs( scrollX ) < (int)( mMinDistance * factorX ) )
                return;

            MovementThresholdPast = true;

            ActivePos.X = newX;
            ActivePos.Y = newY;

            if( Math.Abs( AccumulatedScrollX ) < Math.Abs( AccumulatedScrollY ) )
                IsScrollX = false;
            else
                IsScrollX = true;

            if( !IsScrollX )
            {
                ScrollDirection et = ( AccumulatedScrollY > 0 ) ? ScrollDirection.Down :
                                     ScrollDirection.Up;
                OnScrollByEvent( et, scrollX, -scrollY );
            }
        }
    }
    /// <summary>
    /// Notify scroll ended.
    /// </summary>
    /// <param name="newX">new screen position in pixels</param>
    /// <param name="newY">new screen position in pixels</param>
    /// <returns>True if users has scrolled.</returns>
    public bool TryFinishGesture( int newX, int newY)
    {
        bool result = false;
        try
        {
            if( mEnabledFlag == true )
            {
                if( MovementThresholdPast == true )
                {
                    if( Environment.TickCount - TickCountLatest > 300 )
                    {
                        ResetTracking();
                        return false;
                    }

                    if( Math.Abs( AccumulatedScrollX ) < Math.Abs( AccumulatedScrollY ) )
                        IsScrollX = false;
                    else
                        IsScrollX = true;

                    if( IsScrollX )
                    {
                        OnScrollEvent( ( AccumulatedScrollX > 0 ) ? ScrollDirection.Right :
                            ScrollDirection.Left );
                    }
                    else
                    {
                        int tDiffTime = (Environment.TickCount - TickCountLatest) / 150;
                        if (tDiffTime > 0)
                        {
                            AccumulatedScrollY = AccumulatedScrollY / tDiffTime;
                        }
                        scrollTimer.Enabled = true;
                    }
                    result = true;
                    MovementThresholdPast = false;
                }
            }
        }
        catch( ObjectDisposedException )
        {
        }
        return result;
    }

    /// <summary>
    /// Scrolling animation after user ended scroll.
    /// </summary>
    /// <param name="sender">Sender of the Event, this Timer in this case.</param>
    /// <param name="e">EventArgs</param>
    private void scrollTimer_Tick( object sender, EventArgs e )
    {
        if( AccumulatedScrollY < 0 )
        {
            this.OnScrollByEvent( ScrollDirection.Up, 0, -AccumulatedScrollY );
            AccumulatedScrollY = AccumulatedScrollY + ( ( Math.Abs( AccumulatedScrollY ) / 10 ) + 1 );
            if( AccumulatedScrollY > 0 )
            {
                AccumulatedScrollY = 0;
                scrollTimer.Enabled = false;
            }
        }
        else if( AccumulatedScrollY > 0 )
        {
            this.OnScrollByEvent( ScrollDirection.Down, 0, -AccumulatedScrollY );
            AccumulatedScrollY = AccumulatedScrollY - ( ( Math.Abs( AccumulatedScrollY ) / 10 ) + 1 );
            if( AccumulatedScrollY < 0 )
            {
                AccumulatedScrollY = 0;
                scrollTimer.Enabled = false;
            }
        }
        else
        {
            scrollTimer.Enabled = false;
        }
    }

    /// <summary>
    /// Notify users initiated horizontal scroll. Calls <see cref="ScrollDirectionHandler"/> with ScrollDirectionEventArgs.
    /// </summary>
    private void OnScrollEvent( ScrollDirection aType )
    {
        if( directionHandler != null )
        {
            ScrollDirectionEventArgs e = new ScrollDirectionEventArgs( aType );
            directionHandler( this, e );
        }
    }
    /// <summary>
    /// Notify scroll step. Calls <see cref="ScrollStepHandler"/> with ScrollStepEventArgs.
    /// </summary>
    /// <param name="aType">Scroll direction</param>
    /// <param name="aX">Value in x direction</param>
    /// <param name="aY">Value in y direction</param>
    private void OnScrollByEvent( ScrollDirection aType, int aX, int aY )
    {
        if( stepHandler != null )
        {
            ScrollStepEventArgs e = new ScrollStepEventArgs( aType, aX, aY );
            stepHandler( this, e );
        }
    }

    /// <summary>
    /// Adds a handler for horizontal swipes.
    /// </summary>
    /// <param name="aHandler">Event handler.</param>
    [MethodImpl( MethodImplOptions.Synchronized )]
    internal void AddDirectionHandler( ScrollDirectionHandler aHandler )
    {
        directionHandler += aHandler;
    }

    /// <summary>
    /// Removes a handler for horizontal swipes.
    /// </summary>
    /// <param name="aHandler">Event handler.</param>
    [MethodImpl( MethodImplOptions.Synchronized )]
    internal void RemoveDirectionHandler( ScrollDirectionHandler aHandler )
    {
        directionHandler -= aHandler;
    }

    /// <summary>
    /// Adds a handler for scroll steps.
    /// </summary>
    /// <param name="aHandler">Event handler.</param>
    [MethodImpl( MethodImplOptions.Synchronized )]
    internal void AddStepHandler( ScrollStepHandler aHandler )
    {
        stepHandler += aHandler;
    }

    /// <summary>
    /// Removes a handler for scroll steps.
    /// </summary>
    /// <param name="aHandler">Event handler.</param>
    [MethodImpl( MethodImplOptions.Synchronized )]
    internal void RemoveStepHandler( ScrollStepHandler aHandler )
    {
        stepHandler -= aHandler;
    }

    /// <summary>
    /// Event arguments for horizontal scroll events.
    /// </summary>
    internal sealed class ScrollDirectionEventArgs : EventArgs
    {
        ScrollDirection type;
        /// <summary>
        /// Create new instance.
        /// </summary>
        /// <param name="aType">The scroll direction.</param>
        public ScrollDirectionEventArgs( ScrollDirection aType )
        {
            type = aType;
        }
        /// <summary>
        /// The scroll direction.
        /// </summary>
        public ScrollDirection GetDirection()
        {
            return type;
        }
    }
    /// <summary>
    /// Event arguments for scroll step events.
    /// </summary>
    internal sealed class ScrollStepEventArgs : EventArgs
    {
        ScrollDirection type;
        int x;
        int y;
        /// <summary>
        /// Create new instance.
        /// </summary>
        /// <param name="aType">The scroll direction.</param>
        /// <param name="aX">Value for x.</param>
        /// <param name="aY">Value for y.</param>
        public ScrollStepEventArgs( ScrollDirection aType, int aX, int aY )
        {
            type = aType;
            x = aX;
            y = aY;
        }
        /// <summary>
        /// The step in y direction.
        /// </summary>
        public int GetDelta()
        {
            return y;
        }
    }
}
