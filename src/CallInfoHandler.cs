/*
 * Delegate type for handlers receiving a sender and an ItemEventArgs.
 */
using Microsoft.WindowsMobile.Status;

public delegate void CallInfoHandler(object sender, ItemEventArgs e);
