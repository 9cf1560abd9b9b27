/*
 * Immutable event data carrying a CellBase account, a DrawContext and an untyped payload object,
 * all fixed by the constructor and exposed through getter methods.
 */
using System;

public sealed class MessageEventArgs : EventArgs {
    private CellBase account;

    private DrawContext info;

    private object payload;

    public MessageEventArgs(CellBase account, DrawContext info, object payload) {
        this.account = account;
        this.info = info;
        this.payload = payload;
    }

    public CellBase Account() {
        return account;
    }

    public DrawContext Info() {
        return info;
    }

    public object Payload() {
        return payload;
    }
}
