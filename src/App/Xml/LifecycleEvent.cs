/*
 * Fourteen lifecycle stages with implicit values 0 (Created) to 13 (Stopped); inserting or
 * reordering entries renumbers every later stage.
 */
namespace App.Xml
{
    public enum LifecycleEvent
    {
        Created,
        Initialized,
        Loading,
        Loaded,
        Starting,
        Started,
        Activated,
        Deactivated,
        Suspending,
        Suspended,
        Resuming,
        Resumed,
        Stopping,
        Stopped
    }
}
