using System;

namespace App.Model
{
    /// <summary>
    /// Reported when a null state is set where one is required.
    /// </summary>
    [Serializable]
    public class NullStateException : Exception
    {
    }
}
