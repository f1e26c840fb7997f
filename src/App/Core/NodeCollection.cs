/*
 * Keeps an ordered list of Container2 nodes for one owner, and keeps each node's sibling links and
 * owner field in step with that list. Insert, Append, Prepend, Replace and RemoveAt read a node's
 * neighbors before changing the list. They then set zan to the following node, zav to the
 * preceding one and zau to the owner, and clear all three on a node that leaves. Add, the indexer
 * setter and Clear change the list without touching zan, zav or zau. Searches match text without
 * regard to case, and the Enumerate methods lazily flatten results that each child supplies.
 */
using App2;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace App.Core;

[ComVisible(true)]
public class NodeCollection : IList<Container2>, ICollection<Container2>, IEnumerable<Container2>, IEnumerable
{
	/// <summary>
	/// Parent written into each inserted node's zau; it may be null, in which case RemoveAt falls
	/// back to the removed node's own zau.
	/// </summary>
	private readonly Container2 owner;

	/// <summary>
	/// Backing list whose order is the sibling order that the zan and zav links mirror.
	/// </summary>
	private readonly List<Container2> items = new List<Container2>();

	public NodeCollection(Container2 owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// Finds the node by reference rather than by Equals, and throws ArgumentOutOfRangeException
	/// instead of returning -1 when the node is absent.
	/// </summary>
	[SpecialName]
	public int IndexOfOrThrow(Container2 node)
	{
		int num = IndexOfReference(node);
		if (num == -1)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings.aleu(), string.Concat(ResourceStrings.alfp(), node.zbg(false).zbe(), ResourceStrings.alfq()));
		}
		return num;
	}

	/// <summary>
	/// Returns the first child whose zbt() value equals name, or null when none does; a null name
	/// throws at the ToLower call.
	/// </summary>
	[SpecialName]
	public Container2 FindByName(string name)
	{
		// Both the search name and the node name are lowered, so the match ignores case.
		name = name.ToLower();
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].zbt().ToLower().Equals(name))
			{
				return items[i];
			}
		}
		return null;
	}

	public int Count => items.Count;

	public bool IsReadOnly => false;

	public Container2 this[int index]
	{
		get
		{
			return items[index];
		}
		set
		{
			items[index] = value;
		}
	}

	/// <summary>
	/// Appends to the list only; unlike Append, it sets no link or owner on the node.
	/// </summary>
	public void Add(Container2 node)
	{
		items.Add(node);
	}

	public void Clear()
	{
		foreach (Container2 item in items)
		{
			item.zbe((Container2)null);
			item.zbg(null);
			item.zbd(null);
		}
		items.Clear();
	}

	public bool Contains(Container2 node)
	{
		return items.Contains(node);
	}

	public void CopyTo(Container2[] array, int arrayIndex)
	{
		items.CopyTo(array, arrayIndex);
	}

	IEnumerator<Container2> IEnumerable<Container2>.GetEnumerator()
	{
		return items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return items.GetEnumerator();
	}

	public int IndexOf(Container2 node)
	{
		return items.IndexOf(node);
	}

	/// <summary>
	/// Neighbors are read before the list changes, and an index equal to Count leaves next null, so
	/// the node goes last. For items [A, B] and Insert(1, N), previous is A and next is B, giving
	/// A.zan = N, B.zav = N, N.zav = A and N.zan = B.
	/// </summary>
	public void Insert(int index, Container2 node)
	{
		Container2 next = null;
		Container2 previous = null;
		if (index > 0)
		{
			previous = items[index - 1];
		}
		if (index < items.Count)
		{
			next = items[index];
		}
		items.Insert(index, node);
		if (previous != null)
		{
			// A node that is the same object as its own neighbor would link to itself, so that
			// case throws.
			if ((object)node == previous)
			{
				throw new InvalidProgramException(ResourceStrings.alfr());
			}
			previous.zan = node;
		}
		if (next != null)
		{
			next.zav = node;
		}
		node.zav = previous;
		if ((object)next == node)
		{
			throw new InvalidProgramException(ResourceStrings.alfr());
		}
		node.zan = next;
		node.zau = owner;
	}

	/// <summary>
	/// Locates the node with List.IndexOf, which compares with Equals, and always reports true.
	/// </summary>
	public bool Remove(Container2 node)
	{
		int index = items.IndexOf(node);
		RemoveAt(index);
		return true;
	}

	public void RemoveAt(int index)
	{
		Container2 next = null;
		Container2 previous = null;
		Container2 removed = items[index];
		// Read before removed.zau is cleared below, so a collection without an owner can still
		// notify the removed node's former parent through zcn().
		Container2 parent = owner ?? removed.zau;
		if (index > 0)
		{
			previous = items[index - 1];
		}
		// Count - 1 is the last index, so removing the last node leaves next null. For [A, B, C],
		// RemoveAt(1) links A.zan to C and C.zav to A.
		if (index < items.Count - 1)
		{
			next = items[index + 1];
		}
		items.RemoveAt(index);
		if (previous != null)
		{
			if ((object)next == previous)
			{
				throw new InvalidProgramException(ResourceStrings.alfr());
			}
			previous.zan = next;
		}
		if (next != null)
		{
			next.zav = previous;
		}
		// The removed node keeps no link into this list or to its owner.
		removed.zav = null;
		removed.zan = null;
		removed.zau = null;
		parent?.zcn();
	}

	/// <summary>
	/// Walks depth-first, testing each node before its children, which are searched only when zbn()
	/// is true. Returns the first match in that order, or null.
	/// </summary>
	public static Container2 FindDescendant(NodeCollection nodes, string text)
	{
		foreach (Container2 item in nodes)
		{
			// Both the node text and the search text are lowered, so the match ignores case.
			if (item.zbt().ToLower().Contains(text.ToLower()))
			{
				return item;
			}
			if (item.zbn())
			{
				Container2 found = FindDescendant(item.zbh(), text);
				if (found != null)
				{
					return found;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Links the new node after the current last node, or leaves zav null when the list was empty.
	/// </summary>
	public void Append(Container2 node)
	{
		Container2 last = null;
		if (items.Count > 0)
		{
			last = items[items.Count - 1];
		}
		items.Add(node);
		node.zav = last;
		node.zan = null;
		node.zau = owner;
		if (last != null)
		{
			if ((object)last == node)
			{
				throw new InvalidProgramException(ResourceStrings.alfr());
			}
			last.zan = node;
		}
	}

	public Container2 FindNode(string text)
	{
		return FindDescendant(this, text);
	}

	/// <summary>
	/// Linear scan by reference; returns -1 when the node is absent.
	/// </summary>
	public int IndexOfReference(Container2 node)
	{
		for (int i = 0; i < items.Count; i++)
		{
			if ((object)node == items[i])
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Puts the node at index 0 and makes the former first node point back to it; an empty list
	/// leaves zan null.
	/// </summary>
	public void Prepend(Container2 node)
	{
		Container2 first = null;
		if (items.Count > 0)
		{
			first = items[0];
		}
		items.Insert(0, node);
		if ((object)node == first)
		{
			throw new InvalidProgramException(ResourceStrings.alfr());
		}
		node.zan = first;
		node.zav = null;
		node.zau = owner;
		if (first != null)
		{
			first.zav = node;
		}
	}

	/// <summary>
	/// Always returns true; an out-of-range index throws from RemoveAt instead.
	/// </summary>
	public bool RemoveIndex(int index)
	{
		RemoveAt(index);
		return true;
	}

	/// <summary>
	/// Same linking as Insert, but it overwrites the slot, so the list length is unchanged. The
	/// replaced node then has its zav, zan and zau set to null.
	/// </summary>
	public void Replace(int index, Container2 node)
	{
		Container2 next = null;
		Container2 previous = null;
		Container2 replaced = items[index];
		if (index > 0)
		{
			previous = items[index - 1];
		}
		if (index < items.Count - 1)
		{
			next = items[index + 1];
		}
		items[index] = node;
		if (previous != null)
		{
			if ((object)node == previous)
			{
				throw new InvalidProgramException(ResourceStrings.alfr());
			}
			previous.zan = node;
		}
		if (next != null)
		{
			next.zav = node;
		}
		node.zav = previous;
		if ((object)next == node)
		{
			throw new InvalidProgramException(ResourceStrings.alfr());
		}
		node.zan = next;
		node.zau = owner;
		replaced.zav = null;
		replaced.zan = null;
		replaced.zau = null;
	}

	/// <summary>
	/// Lazily yields, child by child, whatever each child's zcg() returns; the finally blocks
	/// dispose both enumerators even if the caller stops early.
	/// </summary>
	public IEnumerable<Container2> EnumerateAll()
	{
		IEnumerator<Container2> enumerator = items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Container2 item = enumerator.Current;
				IEnumerator<Container2> enumerator2 = item.zcg().GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						Container2 child = enumerator2.Current;
						yield return child;
					}
				}
				finally
				{
					if (enumerator2 != null)
					{
						enumerator2.Dispose();
					}
				}
			}
		}
		finally
		{
			if (enumerator != null)
			{
				enumerator.Dispose();
			}
		}
	}

	/// <summary>
	/// Same flattening as EnumerateAll, over each child's zbr(searchName) results.
	/// </summary>
	public IEnumerable<Container2> EnumerateByName(string searchName)
	{
		IEnumerator<Container2> enumerator = items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Container2 item = enumerator.Current;
				IEnumerator<Container2> enumerator2 = item.zbr(searchName).GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						Container2 match = enumerator2.Current;
						yield return match;
					}
				}
				finally
				{
					if (enumerator2 != null)
					{
						enumerator2.Dispose();
					}
				}
			}
		}
		finally
		{
			if (enumerator != null)
			{
				enumerator.Dispose();
			}
		}
	}

	/// <summary>
	/// Yields each child's own zbh() collection in order, giving the nodes one level below this
	/// collection.
	/// </summary>
	public IEnumerable<Container2> EnumerateDescendants()
	{
		IEnumerator<Container2> enumerator = items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Container2 item = enumerator.Current;
				IEnumerator<Container2> enumerator2 = ((IEnumerable<Container2>)item.zbh()).GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						Container2 child = enumerator2.Current;
						yield return child;
					}
				}
				finally
				{
					if (enumerator2 != null)
					{
						enumerator2.Dispose();
					}
				}
			}
		}
		finally
		{
			if (enumerator != null)
			{
				enumerator.Dispose();
			}
		}
	}

	/// <summary>
	/// Same flattening, over each child's zbu(searchName) results.
	/// </summary>
	public IEnumerable<Container2> EnumerateDescendantsByName(string searchName)
	{
		IEnumerator<Container2> enumerator = items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Container2 item = enumerator.Current;
				IEnumerator<Container2> enumerator2 = item.zbu(searchName).GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						Container2 match = enumerator2.Current;
						yield return match;
					}
				}
				finally
				{
					if (enumerator2 != null)
					{
						enumerator2.Dispose();
					}
				}
			}
		}
		finally
		{
			if (enumerator != null)
			{
				enumerator.Dispose();
			}
		}
	}

	/// <summary>
	/// Same result as EnumerateDescendants: the nodes in each child's zbh() collection, one child
	/// after another.
	/// </summary>
	public IEnumerable<Container2> EnumerateChildren()
	{
		IEnumerator<Container2> enumerator = items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Container2 item = enumerator.Current;
				IEnumerator<Container2> enumerator2 = ((IEnumerable<Container2>)item.zbh()).GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						Container2 child = enumerator2.Current;
						yield return child;
					}
				}
				finally
				{
					if (enumerator2 != null)
					{
						enumerator2.Dispose();
					}
				}
			}
		}
		finally
		{
			if (enumerator != null)
			{
				enumerator.Dispose();
			}
		}
	}
}
