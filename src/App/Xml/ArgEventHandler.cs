/*
 * Event callback type that receives the raising object and an ArgPayload instance.
 */
namespace App.Xml
{
    public delegate void ArgEventHandler(object sender, z.ArgPayload e);
}
