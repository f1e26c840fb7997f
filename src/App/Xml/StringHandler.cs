/*
 * Callback type that takes a single string and returns nothing.
 */
namespace App.Xml
{
    public delegate void StringHandler(string value);
}
