/*
 * Callback that receives an Exception and returns nothing.
 */
using System;

namespace Utilities
{
    public delegate void ErrorHandler(Exception exception);
}
