using Utilities;

namespace Utilities {
  /// <summary>
  /// Column names for item data.
  /// </summary>
  public class ItemSourceKeys {
    #region Fields
    // items table
    public const string ItemSourceTypeKey = "ItemSourceType";
    /// <summary>
    /// These values are used as column keys; renaming one changes the key it reads or writes.
    /// </summary>
    public const string ItemSourceNameKey = "ItemSourceName";
    public const string ItemSourceItemIdKey = "ItemSourceItemID";
    public const string JobIdKey = "JobID";
    public const string LocationUrlKey = "LocationUrl";
    public const string UniqueHashKey = "UniqueHash";
    public const string WatchHashKey = "WatchHash";
    #endregion
  }

  /// <summary>
  /// Column names for item status.
  /// </summary>
  public class ItemStatusKeys {
    #region Fields
    // itemstatus
    public const string ItemStatusKey = "ItemStatus";
    /// <summary>
    /// Unlike the other keys, this one starts with an underscore.
    /// </summary>
    public const string IsCurrentKey = "_IsCurrent";
    #endregion
  }
}
