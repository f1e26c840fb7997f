namespace App.Model
{
    /// <summary>
    /// A plugin attached to a repository; the repository stops it when it shuts down.
    /// </summary>
    public interface Element
    {
        void __n52971bcba71a75792dbd36ac();
    }
}
