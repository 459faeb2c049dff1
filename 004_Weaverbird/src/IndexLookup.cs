/*
 * Stores values under point keys in a k-d tree and answers key lookups, nearest-neighbour queries
 * and box range searches over it. Each node splits on one coordinate axis: depth 0 uses axis 0,
 * the next level the following axis, wrapping back to 0 after the last. Insert and Search pick a
 * child by the same rule, so a key is found along the path it was inserted on. Keys greater than a
 * node's coordinate go right, and equal or smaller ones go left. Enumeration walks the nodes with
 * an explicit stack, and removal throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;

sealed partial class IndexLookup<T, U> : IEnumerable, IDictionary<T, U>, ICollection<KeyValuePair<T, U> >, IEnumerable<KeyValuePair<T, U>> where T : struct, Weaverbird.Numbers.ICalculable<T>, IEquatable<T>, Weaverbird.Geometry.IPoints.IWbPoint<float> {
    /// <summary>
    /// Both values come from a default T, so every key is assumed to share one dimension count;
    /// lastAxis is where Insert wraps, e.g. with 3 dimensions axis 2 is followed by axis 0.
    /// </summary>
    static readonly int dimensions = new T().Dimensions;
    static readonly int lastAxis = new T().Dimensions - 1;
    
    int count;
    IndexLookup<T, U>.Node root;
    [ThreadStatic]
    static IndexLookup<T, U>.NearestVisitor nearestVisitor;

    public IndexLookup() {
    }

    /// <summary>
    /// Keys are paired with values in order. Surplus values are ignored, and running out of values
    /// throws ArgumentException. A repeated key is skipped without error, because the result of
    /// TryInsert is ignored, so Count can end up lower than the number of keys.
    /// </summary>
    public IndexLookup( IEnumerable<T> keys, IEnumerable<U> values ) 
	{
	    using ( IEnumerator<U> valueEnumerator = values.GetEnumerator() )
            using (IEnumerator<T> keyEnumerator = keys.GetEnumerator())
            {
                while (keyEnumerator.MoveNext())
                {
                    T key = keyEnumerator.Current;
                    if (!valueEnumerator.MoveNext())
                    {
                        throw new ArgumentException("The number of values must be same or more as the number of keys", "values");
                    }

                    U value = valueEnumerator.Current;
                    this.TryInsert(key, value);
                }
	    }
    }
    public int Count {
	    get {
		    return this.count;
	    }
    }
    public bool IsReadOnly {
	    get {
		    return false;
	    }
    }
    public U this[T key] {
	    get {
            Node node = Node.Search(key, this.root);
            if (node == null) {
                throw new KeyNotFoundException();
            }
            return node.Value;
	    }
	    set {
            this.Remove(key);
            this.Add(key, value);
	    }
    }
    public void Add(T key, U value) {
	    if (!this.TryInsert(key, value)) {
		    throw new ArgumentException("Key is already present");
	    }
    }
    public void Add(KeyValuePair<T, U> item) {
	    this.Add(item.Key, item.Value);
    }
    public void Clear() {
        this.root = null;
        this.count = 0;
    }
    public bool Contains(KeyValuePair<T, U> item) {

	    return this.ContainsKey(item.Key);
    }

    /// <summary>
    /// Items are written in the same preorder as GetEnumerator, starting at arrayIndex. There is no
    /// size check beforehand, so an array that is too short fails partway through after some slots
    /// have been written.
    /// </summary>
    public void CopyTo( KeyValuePair<T, U>[] array, int arrayIndex ) 
	{
	    IEnumerator<KeyValuePair<T, U>> enumerator = this.GetEnumerator();
	    int index = arrayIndex;
	    while ( enumerator.MoveNext() ) {
		    array[ index++ ] = enumerator.Current;
	    }
    }

    /// <summary>
    /// Each node is yielded before its children. Right is pushed after left, so the right subtree
    /// is popped and listed first; the order follows tree shape, not key order. Because the method
    /// is an iterator, nothing runs until MoveNext is called.
    /// </summary>
    public IEnumerator<KeyValuePair<T, U>> GetEnumerator()
	{
        Stack<IndexLookup<T, U>.Node> pending = new Stack<IndexLookup<T, U>.Node>();
		if ( this.root != null ) 
		{
			pending.Push( this.root );
		}
		while ( pending.Count > 0 ) 
		{
			Node currentNode = pending.Pop();
			yield return new KeyValuePair<T, U>( currentNode.Key, currentNode.Value );
			if ( currentNode.Left != null ) 
			{
				pending.Push( currentNode.Left );
			}
			if ( currentNode.Right != null ) 
			{
				pending.Push( currentNode.Right );
			}
		}
	}

    /// <summary>
    /// This asks for one neighbour. On an empty tree n = 1 exceeds count 0, so the range check in
    /// NearestNeighbors throws rather than returning a default value.
    /// </summary>
    public U Nearest(T point)
	{
		U[] neighbors = this.NearestNeighbors( point, 1 );
		return neighbors[ 0 ];
	}

    /// <summary>
    /// n = 0 passes the check and returns an empty array without reading the queue. For n = 3 the
    /// pops fill indices 2, 1 and then 0, so the result is the reverse of the queue's pop order.
    /// </summary>
    public U[] NearestNeighbors(T point, int n) 
	{
	    U[] result = null;
        if (n < 0 || n > this.count) {
		    throw new ArgumentOutOfRangeException( "n", "Number of neighbors cannot be negative or greater than number of nodes" );
	    }
	    result = new U[ n ];
	    BoundedPriorityQueue<IndexLookup<T, U>.Node> queue = new BoundedPriorityQueue<IndexLookup<T, U>.Node>( n );
	    PointPair<T> pointPair = PointPair<T>.Unbounded();
	    // Starting at float.MaxValue means no candidate is cut off until the queue has its own
	    // bounds.
	    float maxDistance = float.MaxValue;
	    if ( this.root != null ) 
		{
            this.root.NearestNeighbor(point, pointPair, maxDistance, 0, queue);
	    }
	    for ( var i = 0; i < n; i++ ) 
		{
		    var node = queue.Pop();
		    result[ n - i - 1 ] = node.Value;
	    }
	    return result;
    }
    public bool Remove(T key)
	{
		throw new NotSupportedException();
	}

    public bool Remove(KeyValuePair<T, U> item) 
	{
		throw new NotSupportedException();
	}
	
	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}
	
    public override string ToString() 
	{
	    return string.Format( "Tree with {0} elements. Root {1}", count.ToString(), this.root.Value.ToString() );
    }

    /// <summary>
    /// Insert hands back the (possibly new) root, so the field is always reassigned. count rises
    /// only for a new key; a duplicate leaves the stored value unchanged and returns false.
    /// </summary>
    public bool TryInsert(T key, U value) 
	{
	    bool inserted;
        this.root = IndexLookup<T, U>.Node.Insert(key, value, this.root, 0, out inserted);
	    if (inserted) 
		{
            this.count++;
	    }
	    return inserted;
    }

    /// <summary>
    /// This is a recursive branch-and-bound nearest search. The sign of axisDistance chooses the
    /// side the point would have been inserted on, with ties going left as in Insert. The far side
    /// can only hold something closer if the squared gap to the splitting plane is below the best
    /// squared distance so far. For example, with bestDistance 4 and axisDistance 3, 9 is not below
    /// 4, so the far subtree is skipped.
    /// </summary>
    static void FindNearest( T point, Node node, ref Node best, ref float bestDistance ) 
	{
	    var distance = node.Key.DistanceToSquared(point);
	    if ( distance < bestDistance ) 
		{
		    best = node;
		    bestDistance = distance;
	    }
	    float axisDistance = point[ node.Axis ] - node.Key[ node.Axis ];

	    var nearSide = axisDistance <= 0f ? node.Left : node.Right;
        if (nearSide != null)
        {
            IndexLookup<T, U>.FindNearest(point, nearSide, ref best, ref bestDistance);
        }
        if (axisDistance * axisDistance < bestDistance)
        {
            var farSide = axisDistance <= 0f ? node.Right : node.Left;
            if (farSide != null)
            {
                IndexLookup<T, U>.FindNearest(point, farSide, ref best, ref bestDistance);
            }
        }
    }


    sealed partial class Node
    {
        private readonly T _key;
        private U _value;

        /// <summary>
        /// This is the split axis fixed at creation from the node's depth; Search and RangeSearch
        /// recompute it from depth rather than reading it.
        /// </summary>
        private int _axis;
        private Node left;
        private Node right;

	    private Node( T key, U val, int axis ) 
		{
		    _key = key;
		    _value = val;
		    _axis = axis;
	    }

	    public T Key {
		    get {
			    return this._key;
		    }
	    }

	    public Node Left {
		    get {
			    return this.left;
		    }
	    }

	    public Node Right {
		    get {
			    return this.right;
		    }
	    }

	    public U Value {
		    get {
			    return this._value;
		    }
	    }
	    public int Axis {
		    get {
			    return this._axis;
		    }
	    }
	    /// <summary>
	    /// The method returns the subtree root so each parent re-links its child; a null t becomes
	    /// a new leaf. In 2D the root splits on axis 0, its children on 1, and grandchildren on 0
	    /// again. An equal key stops the descent with inserted = false.
	    /// </summary>
	    public static Node Insert( T key, U val, Node t, int axis, out bool inserted ) 
		{
		    if ( t == null ) 
            {
			    t = new Node( key, val, axis );
			    inserted = true;
		    } 
            else if ( key.Equals(t._key) ) 
			{
			    inserted = false;
		    } 
            else {
			    if ( key[ axis ] > t._key[ axis ] ) 
				{
				    t.right = Node.Insert( key, val, t.right, axis == lastAxis ? 0 : axis + 1, out inserted );
			    } 
                else 
				{
				    t.left = Node.Insert( key, val, t.left, axis == lastAxis ? 0 : axis + 1, out inserted );
			    }
		    }
		    return t;
	    }

	    /// <summary>
	    /// The method walks in order and visits every key lying inside [lowk, uppk] on all axes,
	    /// bounds inclusive. The left subtree (keys ≤ split) can only match if lowk ≤ split, and
	    /// the right subtree (keys &gt; split) only if uppk &gt; split. lev must equal the node's
	    /// depth axis. A visitor returning false stops the whole search, and the false propagates
	    /// up.
	    /// </summary>
	    public static bool RangeSearch( T lowk, T uppk, Node t, int lev, RangeVisitor f ) {

		    if ( t == null ) {
			    return true;
		    }
		    if ( lowk[ lev ] <= t._key[ lev ] ) {
			    if ( !Node.RangeSearch( lowk, uppk, t.left, ( lev + 1 ) % dimensions, f ) ) {
				    return false;
			    }
		    }
		    int axis;
		    // A break leaves axis below dimensions, so the visitor is called only when every
		    // coordinate is in the box.
		    for ( axis = 0; axis < dimensions; axis++ ) {
			    if ( !( lowk[ axis ] <= t._key[ axis ] ) ) {
				    break;
			    }
			    if ( uppk[ axis ] < t._key[ axis ] ) {
				    break;
			    }
		    }
            if (axis == dimensions && !f.Visits(t._key, t._value))
            {
                return false;
            }
		    if ( uppk[ lev ] > t._key[ lev ] ) {
			    if ( !Node.RangeSearch( lowk, uppk, t.right, ( lev + 1 ) % dimensions, f ) ) {
				    return false;
			    }
		    }
		    return true;
	    }

	    /// <summary>
	    /// The descent mirrors Insert, starting at axis 0 for the root, and returns null when the
	    /// key is absent.
	    /// </summary>
	    public static Node Search( T key, Node t ) {
		    int axis = 0;
            while (t != null)
            {
                if (key.Equals(t._key))
                {
                    break;
                }
                if (key[axis] > t._key[axis])
                {
                    t = t.right;
                }
                else
                {
                    t = t.left;
                }
			    axis = ( axis + 1 ) % dimensions;
		    }
		    return t;
	    }

	    public override string ToString() {
		    return string.Format( "Node: {0} -> {1}, {2}", _value.ToString(), this.left, this.right );
	    }

	    /// <summary>
	    /// This is an indented dump: each child line is prefixed with depth spaces and L or R, and
	    /// depth grows by one per level.
	    /// </summary>
	    public string ToString( int depth ) {
		    string text = string.Concat( _key, "  ", _value);
		    if ( this.left != null ) {
			    text = text + "\n" + Node.Pad( depth ) + "L " + this.left.ToString( depth + 1 );
		    }
		    if ( this.right != null ) {
			    text = text + "\n" + Node.Pad( depth ) + "R " + this.right.ToString( depth + 1 );
		    }
		    return text;
	    }
	    static string Pad( int n ) {
            return new string( ' ', n );
	    }

    }
    /// <summary>
    /// Entries order by Distance ascending through CompareTo.
    /// </summary>
    struct SearchEntry : IComparable<IndexLookup<T, U>.SearchEntry>
    {
        internal IndexLookup<T, U>.Node Node2;
        internal int Level;
        internal float Distance;
	    public SearchEntry( Node n, int lev, float dist ) {
		    this.Node2 = n;
		    this.Level = lev;
		    this.Distance = dist;
	    }

	    public int CompareTo( SearchEntry other ) {
		    return this.Distance.CompareTo( other.Distance );
	    }
    }

    /// <summary>
    /// This orders farther entries first: x gets -1 when its Distance is larger. It never returns
    /// 0, so equal distances give 1.
    /// </summary>
    class DistanceComparer : IComparer<SearchEntry> {
        public DistanceComparer() {
        }

        public static DistanceComparer Instance = new DistanceComparer();
	    public int Compare( SearchEntry x, SearchEntry y ) {
		    if ( !( x.Distance > y.Distance ) ) {
			    return 1;
		    }
		    return -1;
	    }
    }
    /// <summary>
    /// The base visitor accepts every point and lets RangeSearch continue; overriding Visits to
    /// return false ends the search early.
    /// </summary>
    internal class RangeVisitor {
        public RangeVisitor()
        {
	    }

        public virtual bool Visits(T p, U val)
        {
		    return true;
	    }
    }
    /// <summary>
    /// This visitor keeps the value whose key has the smallest squared distance to target among the
    /// points visited. It always returns true, so the whole range is scanned.
    /// </summary>
    internal sealed class NearestVisitor : RangeVisitor {
	    float bestDistance;
	    T target;
	    bool found;
	    U bestValue;

	    public bool Found {
		    set {
			    this.found = value;
		    }
	    }
	    public U BestValue {
		    set {
			    this.bestValue = value;
		    }
	    }

        public NearestVisitor()
        {
	    }

        public override bool Visits(T p, U val)
        {
		    var distance = this.target.DistanceToSquared(p);
		    if ( distance < this.bestDistance ) {
			    this.Found = true;
			    this.BestValue = val;
			    this.bestDistance = distance;
            }
		    return true;
	    }

    }
}
