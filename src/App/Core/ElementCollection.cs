using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace App.Core
{
    /// <summary>
    /// A list of elements with a parallel dictionary keyed by zmg(), used for lookups by name. Add,
    /// Insert, RemoveAt and ClearAll keep the two in sync and notify the parent through zcn(). The
    /// indexer setter, Clear, Remove and ClearItems change only the list.
    /// </summary>
    [ComVisible(true)]
    public class ElementCollection : IList<Element>
    {
        internal Dictionary<string, Element> IndexByName = new Dictionary<string, Element>();
        private Container2 _parent;
        private List<Element> _list = new List<Element>();

        public Element this[string key]
        {
            get
            {
                if (key == null)
                {
                    throw new ArgumentNullException(App2.ResourceStrings.akww());
                }

                // The key is lowercased, which assumes zmg() returns lowercase names. When names
                // repeat, the lookup returns the element added last.
                return (IndexByName.TryGetValue(key.ToLower(), out Element value) ? value : null);
            }
            set
            {
                // The key is ignored; the value is appended and indexed under its own name.
                Add(value);
            }
        }

        public int Count => _list.Count;

        public bool IsReadOnly => false;

        public Element this[int index]
        {
            get => _list[index];
            set
            {
                // Replaces the list slot without updating the name index or the parent link.
                _list[index] = value;
            }
        }

        public void Add(Element item)
        {
            AddElement(item);
        }

        void ICollection<Element>.Clear() => _list.Clear();

        public bool Contains(Element item) => _list.Contains(item);

        public void CopyTo(Element[] array, int index) => _list.CopyTo(array, index);

        IEnumerator<Element> IEnumerable<Element>.GetEnumerator() => _list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _list.GetEnumerator();

        public int IndexOf(Element item) => _list.IndexOf(item);

        public void Insert(int index, Element item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(App2.ResourceStrings.aldk());
            }

            // An element with an existing name replaces the old one in the index, while both stay
            // in the list.
            IndexByName[item.zmg()] = item;

            item.zly = _parent;

            _list.Insert(index, item);

            // The parent is notified only after the list has been updated.
            _parent.zcn();
        }

        bool ICollection<Element>.Remove(Element item) => _list.Remove(item);

        public void RemoveAt(int index)
        {
            Element item = _list[index];
            // Removes the name key even when another element in the list shares that name, which
            // leaves that element out of the index.
            IndexByName.Remove(item.zmg());

            _list.RemoveAt(index);

            _parent.zcn();
        }

        public void AddNameAndValue(string name, string value)
        {
            AddByNameAndValue(name, value);
        }

        #region List Members
        /// <summary>
        /// Empties both stores without notifying the parent.
        /// </summary>
        internal void ResetSilently()
        {
            IndexByName.Clear();
            _list.Clear();
        }

        public void ClearItems()
        {
            _list.Clear();
        }

        #endregion List Members

        internal ElementCollection(Container2 parent)
        {
            _parent = parent;
        }

        #region AddField
        /// <summary>
        /// Adds a field using the same method as List&lt;Field&gt;.Add, although this 
        /// keeps the dictionary updated (by Name).
        /// </summary>
        /// <param name="field">The field to add to the index.</param>
        /// <returns>The same object passed in.</returns>
        public Element AddElement(Element field)
        {
            if (field == null)
            {
                throw new ArgumentNullException(App2.ResourceStrings.aldl());
            }

            // The name index is updated before the list is appended.
            IndexByName[field.zmg()] = field;

            // Add a link to the parent object
            field.zly = _parent;

            _list.Add(field);

            _parent.zcn();

            return field;
        }

        public Element AddByName(string type)
        {
            Element field = _parent.zat.yyr(type);
            Element result = AddElement(field);

            return result;
        }

        public Element AddByNameAndValue(string name, string type)
        {
            Element field = _parent.zat.yyl(name, type);
            Element result = AddElement(field);

            return result;
        }

        /// <summary>
        /// Determines whether or not a field has already been added.
        /// </summary>
        /// <param name="name">The name of the field to find.</param>
        /// <returns>True if the field appears in the list; otherwise, false.</returns>
        public bool ContainsName(string name)
        {
            for (int i = 0; i < _list.Count; i++)
            {
                // A null name throws here; an empty list returns false first.
                if (_list[i].zmg().Equals(name.ToLower()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Inserts a field at the start of the list.
        /// </summary>
        /// <param name="db">The field to insert.</param>
        public Element PrependElement(Element db)
        {
            Insert(0, db);
            return db;
        }
        #endregion AddField

        #region RemoveField
        /// <summary>
        /// Removes a field from the group, fixing the index in the process.
        /// </summary>
        /// <param name="field">The file to remove.</param>
        public void RemoveElement(Element field)
        {
            if (field == null)
            {
                throw new ArgumentNullException(App2.ResourceStrings.aldm());
            }

            int index = IndexOfElement(field);
            if (index == -1)
            {
                // An element that is not in the list throws instead of being ignored.
                throw new IndexOutOfRangeException();
            }

            // The position is found by reference, so an equal but different instance does not
            // match.
            RemoveAt(index);
        }

        /// <summary>
        /// Removes a field from the group, fixing the index in the process.
        /// </summary>
        /// <param name="name">The name of the field to remove (does not need to be the same case).</param>
        public void RemoveByName(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(App2.ResourceStrings.akww());
            }

            string key = name.ToLower();
            for (int i = 0; i < _list.Count; i++)
            {
                Element field = _list[i];
                // After RemoveAt shifts the list, the index steps back so the element that moved
                // into the removed slot is checked next.
                if (field.zmg() == key)
                {
                    // Next, remove the field from the group.
                    RemoveAt(i);
                    i--;
                }
            }
        }

        public void ClearAll()
        {
            IndexByName.Clear();
            _list.Clear();

            _parent.zcn();
        }
        #endregion RemoveField

        #region IndexOf
        /// <summary>
        /// Returns the index of the specified field.
        /// </summary>
        /// <param name="item">The field for which to match.</param>
        /// <returns>The index of the matched field</returns>
        /// <exception cref="ArgumentNullException">Thrown if item is null.</exception>
        internal int IndexOfElement(Element item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(App2.ResourceStrings.aldm());
            }

            for (int i = 0; i < _list.Count; i++)
            {
                if (ReferenceEquals(_list[i], item))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the index of the specified field.
        /// </summary>
        /// <param name="name">The name of the field for which to match, case does not matter.</param>
        /// <returns>The index of the matched field</returns>
        /// <exception cref="ArgumentNullException">Thrown if name is null.</exception>
        internal int IndexOfName(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(App2.ResourceStrings.akww());
            }

            string compareName = name.ToLower();
            for (int i = 0; i < _list.Count; i++)
            {
                if (_list[i].zmg() == compareName)
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion IndexOf

        public IEnumerable<Element> FindByName(string name)
        {
            // A null name throws here, but only once enumeration starts, since this is an
            // iterator.
            name = name.ToLower();
            foreach (Element item in _list)
            {
                if (item.zmg().Equals(name))
                {
                    yield return item;
                }
            }
        }
    }
}
