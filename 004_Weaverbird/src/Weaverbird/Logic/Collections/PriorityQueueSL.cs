using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Weaverbird.Logic;

namespace Weaverbird.Logic.Collections {
	/// <summary>
	/// A class representing Priority Queues as described by Sedgewick.
	/// </summary>
	/// <remarks>
	/// The comparer that will be used with the priority queue must be passed in during construction. All the
	/// standard language-provided comparers are reference types, which means that no matter how they are
	/// instantiated, the garbage collector will eventually have to take care of them. If you frequently
	/// allocate and release priority queues for some purpose, it may be worth creating custom comparer
	/// structs that implement IComparer<T> in a non-allocating way. This avoids the small overhead of
	/// generating garbage in such a case. (But don't bother unless you are having performance trouble -
	/// allocating Comparer<T>.Default a thousand times only has a cost of about 10 microseconds.)
	/// </remarks>
	public partial class PriorityQueueSL<T, U> where U : IComparer<T> {
		/// <summary>
		/// This caps the number of forward-link levels per node. The head node is allocated with
		/// this many links.
		/// </summary>
		private const int MaxLevels = 16;
		/// <summary>
		/// This is the chance of promoting a node one more level in GetLevel. On average, half of
		/// the nodes reach level 2 and a quarter reach level 3.
		/// </summary>
		private const double P = 1.0 / 2.0;

		// note: one list per priority queue is used; this is the head node of that list
		private Node _head = new Node(default(T), MaxLevels);

		// size of the list stored in this priority queue, updated whenever Enqueue or Dequeue is called.
		private int _count;

		// the number of levels currently in use in the list.
		private int _head_level = 1;

		// again, debugging and safety code.
		private long _version;

		// rather than store a generator inside each list, we'll just store one in the priority queue. More efficient too
		private Random _random;
      
		// the comparer to be used in this priority queue.
		private readonly U _comparer;

		// utility private class used in the lists.
		private class Node {

			// a collection of forward pointers - one for each level, with a maximum of MaxLevels
			private Node[] _links;

			// the stored element.
			private readonly T _value;

			/// <summary>
			/// The links array length is the node's level. Indexing at or above it throws.
			/// </summary>
			public Node(T element, int level) {
				this._links = new Node[level];
				this._value = element;
			}

			// for convenience...
			public Node this[int index] {
				get { return this._links[index]; }
				set { this._links[index] = value; }
			}

			// useful for debugging...
			public T Element { get { return this._value; } }
		}

		// since IEnumerators are either supposed to be Reset'able, which is bad design, or not reset-able,
		// unfortunately... Officially, IEnumerators are supposed to throw an invalid operation exception when
		// Current is called when the collection has been modified since the enumerator was created.
		private class PriorityQueueEnumerator : IEnumerator {

			// enumerators must know which priority queue is enumerating.
			private PriorityQueueSL<T, U> _owner;

			// and the head node of the list they enumerate...
			private Node _lastNode;
			private Node _current;

			// and track whether enumeration can still advance.
			private bool _reset;

			// since an enumerator  must know exactly which "version" of the collection it is enumerating in order to throw
			// InvalidOperationExceptions at appropriate times.
			private long _version;

			public PriorityQueueEnumerator(PriorityQueueSL<T, U> owner) {
				this._owner = owner;

				// store the owner's version and head node so that we can detect modifications.
				this._version = owner._version;
				// The head node is captured at creation time. After Clear replaces the head, the
				// version check in this class is what stops enumeration.
				this._lastNode = owner._head;

				// never forget to do this...
				this.Reset();
			}

			// returns the enumerator to an uninitialized state, where MoveNext must be called before begininning enumeration.
			public void Reset() {
				// Reset also checks the version, so an enumerator cannot be rewound after the
				// queue changes.
				if (this._version != this._owner._version) { // make sure collection is the same
					throw new InvalidOperationException("The PriorityQueue was modified after the enumerator was created.");
				}
				// position the enumerator on the head node, before the first element of the priority queue.
				this._current = this._lastNode;
				this._reset = true;
			}

			// exposes the current element in the list.
			public Object Current {
				get {
					// The head sentinel and null both mean the enumerator is not on an element:
					// before the first element, or past the last.
					if (this._current == this._lastNode || this._current == null) {
						throw new InvalidOperationException("The enumerator is positioned before the first element of the collection or after the last element.");
					}
					else return this._current.Element;
				}
			}

			// move to next element in the list.
			public bool MoveNext() {
				if (this._version != this._owner._version) { // make sure collection is the same
					throw new InvalidOperationException("The PriorityQueue was modified after the enumerator was created.");
				}
				// Once the end has been reached, _reset stays false. Later MoveNext calls return
				// false without advancing from null.
				if (this._reset) { // advance enumerator as normal
					this._current = this._current[0];
				}
				if (this._current == null) {
					this._reset = false;
				}
				return this._reset;
			}
		}

		/// <summary>
		/// Standard constructor, takes an instance of IComparer to compare items with.
		/// </summary>
		/// <param name="comparer">The custom comparer to compare items with.</param>
		/// <remarks>
		/// The comparer that will be used with the priority queue must be passed in during construction. All the
		/// standard language-provided comparers are reference types, which means that no matter how they are
		/// instantiated, the garbage collector will eventually have to take care of them. If you frequently
		/// allocate and release priority queues for some purpose, it may be worth creating custom comparer
		/// structs that implement IComparer<T> in a non-allocating way. This avoids the small overhead of
		/// generating garbage in such a case. (But don't bother unless you are having performance trouble -
		/// allocating Comparer<T>.Default a thousand times only has a cost of about 10 microseconds.)
		/// </remarks>
		public PriorityQueueSL(U comparer) {
			if (comparer == null) {
				throw new ArgumentNullException();
			}
			// store the comparer.
			this._comparer = comparer;
			// Each queue gets its own Random, so level choices are not shared between queues.
			this._random = new Random();
		}

		/// <summary>
		/// Remove the smallest item from the queue and return it
		/// </summary>
		/// <returns>The removed item.</returns>
		public T Dequeue() {
			// An empty queue throws instead of reading a null link from the head.
			if (this.Count == 0) { // since it won't be impossible to "dequeue" from an empty PriorityQueue...
				throw new InvalidOperationException("Cannot dequeue into an empty PriorityQueue.");
			}

			T element = this._head[0].Element;

			// patch up the skip-links of the head that pointed to the dequeued node.
			var node = this._head[0];
			var level = 0;
			// Only the head links that point at the removed node are redirected, level by level
			// from 0. Higher levels that skip past it are left untouched.
			while (level < this._head_level && this._head[level] == node) {
				this._head[level] = node[level];
				level++;
			}

			// using the next field, update the level of the list after a dequeue. Basic idea is to chop off the head until
			// there is a pointer in the head of the list that is not null. Otherwise, the algorithm is not going to work.
			while (this._head_level > 1 && this._head[this._head_level - 1] == null) {
				// The in-use level count shrinks while the top level is empty, but never drops
				// below 1.
				this._head_level--;
			}

			// update the number of items in the priority queue
			this._count--;

			// update the version so that any IEnumerators break
			this._version++;

			return element;
		}

		/// <summary>
		/// The number of elements in the container. This number only reflects the number of elements that have been 
		/// enqueued but not yet dequeued. It is NOT the number of elements that has been pushed on the priority 
		/// queue's lifetime.
		/// </summary>
		public virtual int Count {
			get {
				return this._count;
			}
		}

		/// <summary>
		/// Returns the current element with the lowest priority without removing it from the PriorityQueue.
		/// </summary>
		public virtual object Peek() {
			if (this.Count == 0) {
				throw new InvalidOperationException("Cannot peek into an empty PriorityQueue.");
			}
			return this._head[0].Element;
		}

		/// <summary>
		/// Clears the array.
		/// </summary>
		public virtual void Clear() {
			// A new head node drops every link at once, so nodes are not unlinked one by one.
			this._head = new Node(default(T), PriorityQueueSL<T, U>.MaxLevels);
			this._head_level = 1;
			this._count = 0;
			this._version++; // invalidates IEnumerators created before the clear call.
		}

		// helper method for determining the level of a node at generation time.
		private int GetLevel() {
			// assumption: head will never be null
			int level = 1; // 1 is the minimum level
			// Each success of the coin flip raises the level by one, up to MaxLevels.
			while (this._random.NextDouble() < P) {
				if (level >= PriorityQueueSL<T, U>.MaxLevels) break;
				// A node can be at most one level above the current _head_level, so the in-use
				// height grows by at most one per insertion.
				if (level > this._head_level) break;
				level++;
			}
			return level;
		}

		// used internally (and surreptitiously) to test the competance of this class.
		[Conditional("DEBUG")]
		public static void Test() {
			var nums = new Random();
			var queue = PriorityQueueFactory<int>.CreatePriorityQueue();

			// seed some values into the queue
			int n = 1000;
			for (int i = 0; i < n; i++) {
				var num = nums.Next();
				queue.Enqueue(num);
			}

			// Peek returns object, so the value is cast back to int.
			int lowest = (int)queue.Peek();
			for (int i = 0; i < n; i++) {
				var peek = (int)queue.Peek();
				var num = queue.Dequeue();
			}
		}

		/// <summary>
		/// Creates a new enumerator to enumerate items in this priority queue.
		/// </summary>
		/// <returns>An instance of IEnumerator.</returns>
		public virtual IEnumerator GetEnumerator() {
			return new PriorityQueueSL<T, U>.PriorityQueueEnumerator(this);
		}
	}
}
