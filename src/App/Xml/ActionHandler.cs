/*
 * Callback type with no arguments and no result; any such void method can be assigned.
 */
namespace App.Xml
{
    public delegate void ActionHandler();
}
