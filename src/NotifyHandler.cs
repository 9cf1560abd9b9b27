/*
 * Handler signature taking a sender and plain EventArgs, shaped like EventHandler.
 */
using System;

public delegate void NotifyHandler(object sender, EventArgs e);
