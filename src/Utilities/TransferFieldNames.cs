/*
 * Constant field-name strings for item definition and transfer data, each value equal to its
 * constant's name.
 */
namespace Utilities
{
    /// <summary>
    /// Being const, these values are compiled into every referencing assembly, which must be
    /// rebuilt if one changes.
    /// </summary>
    public class TransferFieldNames
    {
        //
        // Item Definition Data
        //
        public const string ItemSourceAccountID = "ItemSourceAccountID";
        public const string ItemUniques = "ItemUniques";
        public const string ItemAuthoritativeItemID = "ItemAuthoritativeItemID";
        public const string ItemRevision = "ItemRevision";
        //
        // Transfer Data
        //
        public const string TransferedIn = "TransferedIn";
        public const string TransferedOut = "TransferedOut";
        public const string TransferAction = "TransferAction";
        public const string TransferStatus = "TransferStatus";
        public const string TransferAccountID = "TransferAccountID";
        public const string TransferCollectionID = "TransferCollectionID";
    }
}
