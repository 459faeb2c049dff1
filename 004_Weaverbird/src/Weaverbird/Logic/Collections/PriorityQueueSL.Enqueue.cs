namespace Weaverbird.Logic.Collections {
	public partial class PriorityQueueSL<T, U> {
		/// <summary>
		/// Adds an item to the queue. Equal items come out in the order they went in.
		/// </summary>
		/// <param name="item">The item to add.</param>
		public void Enqueue(T item) {
			// the last node before the new one, at every level in use.
			Node[] update = new Node[MaxLevels];
			Node current = this._head;
			for (int i = this._head_level - 1; i >= 0; i--) {
				while (current[i] != null && this._comparer.Compare(current[i].Element, item) <= 0) {
					current = current[i];
				}
				update[i] = current;
			}
			int level = this.GetLevel();
			// GetLevel grows the list by one level at most; the head links that new level.
			if (level > this._head_level) {
				update[this._head_level] = this._head;
				this._head_level = level;
			}
			Node node = new Node(item, level);
			for (int i = 0; i < level; i++) {
				node[i] = update[i][i];
				update[i][i] = node;
			}
			this._count++;
			this._version++;
		}
	}
}
