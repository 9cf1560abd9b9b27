/*
 * Mutable event data pairing a CellBase account, an integer call id and a DrawContext; each value
 * has a getter method and a same-named setter overload.
 */
using System;

public sealed class ItemEventArgs : EventArgs {
    private CellBase account;

    private int callId;

    private DrawContext info;

    public ItemEventArgs(CellBase account, int callId, DrawContext info) {
        this.account = account;
        this.callId = callId;
        this.info = info;
    }

    /// <summary>
    /// The parameterless form starts with a null account, a null info and a call id of -1.
    /// </summary>
    public ItemEventArgs() : this(null, -1, null) {
    }

    public CellBase Account() {
        return account;
    }

    public void Account(CellBase value) {
        account = value;
    }

    public int CallId() {
        return callId;
    }

    public void CallId(int value) {
        callId = value;
    }

    public DrawContext Info() {
        return info;
    }

    public void Info(DrawContext value) {
        info = value;
    }
}
