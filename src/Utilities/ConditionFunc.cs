/*
 * Parameterless predicate type that returns a bool.
 */
namespace Utilities
{
    public delegate bool ConditionFunc();
}
