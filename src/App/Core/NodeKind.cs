namespace App.Core
{
    /// <summary>
    /// The kind of a node in the tree a Document builds.
    /// </summary>
    public enum NodeKind
    {
        Document,
        Element,
        Named,
        Text,
        const_builder_element = Text
    }
}
