namespace App.Model
{
    /// <summary>
    /// Renders objects of a registered type as text (see BindingSet).
    /// </summary>
    public interface BindingTarget
    {
    }
}
