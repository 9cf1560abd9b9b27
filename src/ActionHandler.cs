/*
 * Delegate type for handlers receiving a sender and a MessageEventArgs.
 */
using Microsoft.WindowsMobile.Status;

public delegate void ActionHandler(object sender, MessageEventArgs e);
