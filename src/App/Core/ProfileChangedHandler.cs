/*
 * Event callback type that receives the raising object and a ListEventArgs payload.
 */
namespace App.Core
{
    public delegate void ProfileChangedHandler(object sender, ListEventArgs e);
}
