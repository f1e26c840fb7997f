/*
 * App-bar commands numbered implicitly 0 (New) to 10 (SetState); reordering changes the value sent
 * to SHAppBarMessage.
 */
namespace App.Xml
{
    public enum AppBarMessage : uint
    {
        New,
        Remove,
        QueryPos,
        SetPos,
        GetState,
        GetTaskBarPos,
        Activate,
        GetAutoHideBar,
        SetAutoHideBar,
        WindowPosChanged,
        SetState
    }
}
