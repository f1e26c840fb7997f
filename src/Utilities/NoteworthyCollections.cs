using System;
using System.Collections;
using System.Collections.Generic;

using Utilities;

namespace Utilities {
  public class FlagHolder {
    #region Fields
    public bool Enabled = false;
    #endregion
  }

  /// <summary>
  /// A simple collection of generic unique items.
  /// </summary>
  public class UniqueSet<T0> : IEnumerable<T0> {
    #region Properties
    public int GetCount() {
      return the_registry.Count;
    }
    public Dictionary<T0, T0>.ValueCollection GetValues() {
      return the_registry.Values;
    }
    #endregion

    #region Private Fields
    private Dictionary<T0, T0> the_registry = new Dictionary<T0, T0>();
    #endregion

    #region Constructors
    /// <summary>
    /// Duplicates in the argument list are silently dropped; the first occurrence is kept.
    /// </summary>
    public UniqueSet(params T0[] items) {
      foreach (T0 item in items) {
        Add(item);
      }
    }
    public UniqueSet(List<T0> items) {
      foreach (T0 item in items) {
        Add(item);
      }
    }
    #endregion

    #region Methods
    public UniqueSet<T0> Copy() {
      UniqueSet<T0> result = new UniqueSet<T0>();
      foreach (T0 item in the_registry.Keys) {
        result.Add(the_registry[item]);
      }

      return result;
    }

    /// <summary>
    /// Adds an item to the collection.
    /// Validation of no duplicates is done before adding the item.
    /// </summary>
    /// <param name="item"></param>
    public void Add(T0 item) {
      if (!the_registry.ContainsKey(item)) {
        // Each item is stored as both key and value, so lookups and enumeration return the
        // instance first added.
        the_registry.Add(item, item);
      }
    }

    /// <summary>
    /// Performs a union of the current collection with one
    /// provided as a parameter. Does not change the argument
    /// parameter.
    /// </summary>
    /// <param name="collection"></param>
    public void AddAll(UniqueSet<T0> collection) {
      // Enumeration takes a snapshot of the keys, so passing this set to itself does not fail for
      // modifying while enumerating.
      foreach (T0 item in collection) {
        Add(item);
      }
    }

    /// <summary>
    /// Determines if an item exists in the collection.
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public bool Contains(T0 item) {
      bool result = the_registry.ContainsKey(item);
      return result;
    }

    /// <summary>
    /// Removes the specified item from the collection.
    /// </summary>
    /// <param name="item"></param>
    public void Remove(T0 item) {
      // Removing an absent item is a no-op.
      the_registry.Remove(item);
    }

    /// <summary>
    /// Clears out the collection.
    /// </summary>
    public void Clear() {
      the_registry.Clear();
    }
    #endregion

    #region IEnumerable Members

    #region IEnumerable<T0> Members

    IEnumerator<T0> IEnumerable<T0>.GetEnumerator() {
      IEnumerator<T0> result = new UniqueSetEnumerator<T0>(the_registry);
      return result;
    }

    #endregion

    #region IEnumerable Members

    IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      IEnumerator result = new UniqueSetEnumerator<T0>(the_registry);
      return result;
    }

    #endregion

    #endregion
  }

  /// <summary>
  /// An enumerator of the keys of a generic dictionary.
  /// </summary>
  public class UniqueSetEnumerator<T0> : IEnumerator<T0> {
    #region IEnumerator Members

    #region IEnumerator<T0> Members

    T0 IEnumerator<T0>.Current {
      get {
        // Before MoveNext or past the end, the index lookup fails and is reported as
        // InvalidOperationException, as IEnumerator requires.
        try {
          T0 key = registry_keys[pos];
          return registry[key];
        } catch {
          throw new System.InvalidOperationException();
        }
      }
    }

    #endregion

    #region IEnumerator Members

    object System.Collections.IEnumerator.Current {
      get {
        return ((IEnumerator<T0>)this).Current;
      }
    }

    bool System.Collections.IEnumerator.MoveNext() {
      pos++;
      return pos < registry_keys.Count;
    }

    void System.Collections.IEnumerator.Reset() {
      pos = -1;
    }

    #endregion

    #region IDisposable Members

    void IDisposable.Dispose() {
    }

    #endregion

    #endregion

    #region Private Fields
    private List<T0> registry_keys;
    private Dictionary<T0, T0> registry;
    private int pos = -1;
    #endregion

    #region Constructors
    /// <summary>
    /// Copies the keys at construction, so later changes to the set are not seen by this
    /// enumerator; values are still read live, and reading Current for a key removed afterwards
    /// throws.
    /// </summary>
    public UniqueSetEnumerator(Dictionary<T0, T0> registry) {
      this.registry = registry;
      this.registry_keys = new List<T0>();
      foreach (T0 key in registry.Keys) {
        this.registry_keys.Add(key);
      }
    }
    #endregion
  }
}
