using System.Collections.Generic;

namespace App.Model
{
    /// <summary>
    /// Named properties of a repository.
    /// </summary>
    public class ServiceProvider : Dictionary<string, object>
    {
    }
}
