using System;
using System.Windows.Forms;

/// <summary>
/// The hook on the hardware keys: while installed, every key press and release of the program's
/// windows goes to the handlers first. A handler decides with SetCanChain whether the key then
/// goes on to the system.
/// </summary>
internal sealed class MessageHook : IMessageFilter, IDisposable
{
    private HookEventHandler handlers;
    private bool installed = false;
    private bool canChain = true;

    public MessageHook()
    {
    }

    public void AddHookHandler(HookEventHandler handler)
    {
        handlers += handler;
    }

    public void SetInstalled(bool install)
    {
        if (install == installed)
            return;
        if (install)
            Application.AddMessageFilter(this);
        else
            Application.RemoveMessageFilter(this);
        installed = install;
    }

    public void SetCanChain(bool canChain)
    {
        this.canChain = canChain;
    }

    bool IMessageFilter.PreFilterMessage(ref Message m)
    {
        if ((m.Msg != (int)HookEventKind.KEYDOWN && m.Msg != (int)HookEventKind.KEYUP) || handlers == null)
            return false;

        handlers((HookEventKind)m.Msg, new HookEventData(m.WParam.ToInt32()));
        // While chaining is off, keys are not passed on.
        return !canChain;
    }

    public void Dispose()
    {
        SetInstalled(false);
    }
}

internal delegate void HookEventHandler(HookEventKind kind, HookEventData data);

/// <summary>
/// The key message the hook saw.
/// </summary>
internal enum HookEventKind
{
    KEYDOWN = 0x0100,
    KEYUP = 0x0101
}

/// <summary>
/// The key of a hook event.
/// </summary>
internal sealed class HookEventData
{
    private int virtualKey;

    public HookEventData(int virtualKey)
    {
        this.virtualKey = virtualKey;
    }

    /// <summary>
    /// The virtual key code.
    /// </summary>
    public int GetVirtualKey()
    {
        return virtualKey;
    }
}

/// <summary>
/// The phone's hardware keys (F3 and F4 on a desktop keyboard).
/// </summary>
internal enum KeyCode
{
    Talk = 114,
    End = 115
}
