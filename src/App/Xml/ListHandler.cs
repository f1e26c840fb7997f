/*
 * Callback receiving a List<string>; a handler that changes the list also changes the caller's
 * list.
 */
using System.Collections.Generic;

namespace App.Xml
{
    public delegate void ListHandler(List<string> items);
}
