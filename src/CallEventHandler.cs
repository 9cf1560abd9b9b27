/*
 * Delegate type for handlers receiving a sender and a DtmfEventArgs.
 */
using Microsoft.WindowsMobile.Status;

public delegate void CallEventHandler(object sender, DtmfEventArgs e);
