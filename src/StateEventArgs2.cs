/*
 * Event data carrying one SessionState, fixed at construction and read-only afterwards.
 */
using System;

internal sealed class StateEventArgs2 : EventArgs
{
    private SessionState state;

    public StateEventArgs2(SessionState state)
    {
        this.state = state;
    }

    public SessionState State
    {
        get { return state; }
    }
}
