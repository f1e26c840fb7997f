/*
 * A generic min-heap kept in a flat list, where the children of index i sit at 2i+1 and 2i+2.
 * Enqueue appends and sifts the item up; Dequeue moves the last item to the root and sifts it
 * down, so the smallest item by CompareTo stays at index 0.
 */
using System;
using System.Collections.Generic;



namespace App.Xml {

	public class BinaryHeap<T0> where T0 : IComparable<T0> {
		private List<T0> items;
		public int Count { get => items.Count; }

		public BinaryHeap() {
			items = new List<T0>();
		}

		public void Enqueue(T0 item) {
			items.Add(item);
			int child = items.Count - 1;
			while (child > 0) {
				int parent = ( child - 1 ) / 2;
				// Stops once the child is not smaller than its parent, so equal items are never
				// swapped.
				if (items[child].CompareTo(items[parent]) >= 0) break;
				T0 swap = items[child];
				items[child] = items[parent];
				items[parent] = swap;
				child = parent;
			}
		}

		public T0 Dequeue() {
			// On an empty heap, items[0] throws, as it does in Peek.
			int last = items.Count - 1;
			T0 front = items[0];
			items[0] = items[last];
			items.RemoveAt(last);

			// last now indexes the final slot of the shrunken list; 5 items give last = 3 here.
			--last;
			int parent = 0;
			while (true) {
				int child = parent * 2 + 1;
				if (child > last) break;
				int right = child + 1;
				// Take the smaller child, so the parent moved up is no larger than its sibling.
				if (right <= last && items[right].CompareTo(items[child]) < 0) {
					child = right;
				}

				if (items[parent].CompareTo(items[child]) <= 0) break;
				T0 swap = items[parent];
				items[parent] = items[child];
				items[child] = swap;
				parent = child;
			}
			return front;
		}

		public T0 Peek() {
			T0 front = items[0];
			return front;
		}

		public override string ToString() {
			string text = App2.ResourceStrings.afav();
			int index;
			for (index = 0; index < items.Count; index++) {
				text = text + items[index].ToString() + App2.ResourceStrings.afen();
			}
			return text + App2.ResourceStrings.akrd() + items.Count.ToString();
		}

		public Boolean IsHeap() {
			if (items.Count == 0) return true;

			int last = items.Count - 1;
			// Indexes beyond last are skipped, so leaves pass trivially.
			for (int parent = 0; parent < items.Count; parent++) {
				int left = 2 * parent + 1;
				int right = 2 * parent + 2;

				if (left <= last && items[parent].CompareTo(items[left]) > 0)
					return false;

				if (right <= last && items[parent].CompareTo(items[right]) > 0)
					return false;
			}
			return true;
		}
	}

}
