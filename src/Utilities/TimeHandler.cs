/*
 * Callback receiving a DateTime; because DateTime is a struct, the handler gets its own copy.
 */
using System;

namespace Utilities
{
    public delegate void TimeHandler(DateTime time);
}
