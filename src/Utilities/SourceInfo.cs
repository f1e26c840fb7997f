/*
 * In a default value, Name, Path and Tags are null and Kind is Local.
 */
namespace Utilities
{
    public struct SourceInfo
    {
        public string Name;

        public string Path;

        public SourceKind Kind;

        public string[] Tags;
    }
}
