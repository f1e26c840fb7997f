/*
 * Event callback type that receives the raising object and an App.Xml.ItemEventArgs payload.
 */
namespace App.Core
{
    public delegate void SettingsChangedHandler(object sender, App.Xml.ItemEventArgs e);
}
