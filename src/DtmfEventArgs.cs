/*
 * Immutable event data holding a DrawContext and an integer digit, set once in the constructor and
 * read through getter methods.
 */
using System;

public sealed class DtmfEventArgs : EventArgs {
    private DrawContext info;

    private int digit;

    public DtmfEventArgs(DrawContext info, int digit) {
        this.info = info;
        this.digit = digit;
    }

    public DrawContext Info() {
        return info;
    }

    public int Digit() {
        return digit;
    }
}
