/*
 * Adds no members, so it exposes only the status constants inherited from StatusCodes.
 */
namespace App.Extensions
{
    public class GenericStatus : App.Core.StatusCodes
    {
    }
}
