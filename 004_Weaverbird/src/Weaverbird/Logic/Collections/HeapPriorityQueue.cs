using System;
using System.Collections.Generic;
using System.Diagnostics;
using Weaverbird.Geometry;

namespace Weaverbird.Logic.Collections {
	/// <summary>
	/// An improved priority queue implementation. Should be used to store Wb3fPoint but can be used with any class that 
	/// implements IComparable. Only constraint : Items cannot be null.
	/// It keeps an internal list of items, arranging the items when Enqueue is called. On Dequeue, it reuses the internal list. 
	/// This implementation uses heap optimization for better results (access is in o(log both methods)).
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class HeapPriorityQueue<T> where T : IComparable<T> {
		/// <summary>
		/// The binary tree where the data are stored.
		/// </summary>
		readonly List<T> _heap = new List<T>();

		/// <summary>
		/// Leaves the list empty.
		/// </summary>
		public void Clear() {
			_heap.Clear();
		}
		
		/// <summary>
		/// Adds an object to the priority queue. This object should implement IComparable, defining the way it has
		/// to be sorted in this kind of queue. To make a class work with this one, you simply have to implement
		/// that single interface.
		/// </summary>
		/// <param name="t">An object to add to the data structure.</param>
		public void Enqueue(T t) {
			// The item is placed at the end of the list, then moved up while it is smaller than its parent.
			int i = _heap.Count;
			// The new item goes at the end first. The loop below then moves it toward the root
			// while it compares strictly smaller than the element above it.
			_heap.Add(t);
			while (i != 0) {
				var parent = i / 2;
				// Equal items stop the climb, so an item equal to its parent stays below the one
				// enqueued earlier.
				if (_heap[i].CompareTo(_heap[parent]) >= 0)
					return;
				var p = _heap[i];
				_heap[i] = _heap[parent];
				_heap[parent] = p;
				i = parent;
			}
		}

		/// <summary>
		/// The number of elements in the container. This number only reflects the number of elements that have been 
		/// enqueued but not yet dequeued. It is NOT the number of elements that has been pushed on the priority 
		/// queue's lifetime.
		/// </summary>
		public int Count {
			get {
				return _heap.Count;
			}
		}
		/// <summary>
		/// Returns true if this priority queue has no elements enqueued (conversely, if Count is 0)
		/// </summary>
		public bool Empty {
			get {
				return _heap.Count == 0;
			}
		}
		/// <summary>
		/// Returns the current element with the lowest priority without removing it from the PriorityQueue.
		/// </summary>
		/// <returns>The first element of the queue.</returns>
		public T Peek() {
			return _heap[0];
		}

		/// <summary>
		/// Removes and returns the element with the lowest priority in the PriorityQueue. This is FAST: O(log(rows)).
		/// </summary>
		/// <returns>The first element of the queue.</returns>
		public T Dequeue() {
			// assumes pq is not empty; up to calling code
			// The root element will always be at zero.
			var result = _heap[0];
			// After the removal below, l is the new Count. With one item, l is 0, the root is
			// overwritten by itself and removed, and the loop exits at once, leaving the queue
			// empty.
			var l = _heap.Count - 1;

			// Grab the last item in the array.
			_heap[0] = _heap[l];
			// The last slot is removed only after its value has been copied to the root, so the
			// heap never holds a duplicate.
			_heap.RemoveAt(l);

			var i = 0;
			while (true) {
				var li = i * 2;
				// There are no children within the remaining l items, so the moved element has
				// reached its place.
				if (li >= l)
					break;
				// li + 1 is the right child of this element.
				if (li + 1 < l) {
					// We're comparing the current item to the left and right children.
					// This finds the most extreme one and stores the index so that it can move
					// the value up the tree.

					var r = _heap[li + 1];
					// The smaller child is chosen, so that swapping it up keeps it no larger than
					// its sibling.
					if (r.CompareTo(_heap[li]) < 0)
						li++;
				}
				// The element only sinks while it is strictly greater, so ties stop the descent
				// early.
				if (_heap[i].CompareTo(_heap[li]) > 0) {
					var t = _heap[i];
					_heap[i] = _heap[li];
					_heap[li] = t;
					i = li;
					continue;
				}
				break;
			}
			return result;
		}

		/// <summary>
		/// Debug function that checks to see if the data structure holds the heap property.
		/// </summary>
		[Conditional("DEBUG")]
		public void CheckIsValid() {
			// An empty heap has no root to check. Returning here avoids indexing slot 0.
			if (_heap.Count == 0)
				return;

			var l = _heap.Count - 1;
			for (var i = 0; i < _heap.Count; i++) {
				// The checker uses 2i+1 and 2i+2 as the child indexes.
				int lc = i * 2 + 1, rc = i * 2 + 2;
				// if lc exists and it's greater than parent then bad.
				if (lc <= l && _heap[i].CompareTo(_heap[lc]) > 0) {
					throw new Exception(" if lc exists and it's greater than parent then bad.");
				}
				// check the right child too..
				if (rc <= l && _heap[i].CompareTo(_heap[rc]) > 0) {
					throw new Exception("  check the right child too..");
				}
			}
		}
	}
}
