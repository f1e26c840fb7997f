/*
 * Eight kinds with implicit values 0 (Local) to 7 (PropertyPutRef); Local is the default.
 */
namespace Utilities
{
    public enum SourceKind
    {
        Local,
        Remote,
        Cached,
        Virtual,
        Method,
        PropertyGet,
        PropertyPut,
        PropertyPutRef
    }
}
