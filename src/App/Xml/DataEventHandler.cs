/*
 * Event callback type that receives the raising object and a DataEventArgs payload.
 */
namespace App.Xml
{
    public delegate void DataEventHandler(object sender, DataEventArgs e);
}
