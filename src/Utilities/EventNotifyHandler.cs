/*
 * Same shape as EventHandler, but a distinct delegate type, so the two cannot be assigned to each
 * other directly.
 */
using System;

namespace Utilities
{
    public delegate void EventNotifyHandler(object sender, EventArgs e);
}
