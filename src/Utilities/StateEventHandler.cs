/*
 * Event callback type that receives the raising object and a LogEventArgs payload.
 */
namespace Utilities
{
    public delegate void StateEventHandler(object sender, LogEventArgs e);
}
