/*
 * Two-state switch; Disabled is 0, so a default value is disabled.
 */
namespace App.Core
{
    public enum ToggleState
    {
        Disabled,
        Enabled
    }
}
