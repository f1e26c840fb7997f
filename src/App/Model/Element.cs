namespace App.Model
{
    /// <summary>
    /// A part whose value is applied by ComponentBase.ApplyAll.
    /// </summary>
    public interface Element
    {
        void Apply();
    }
}
