/*
 * Creates a PriorityQueueSL whose items are ordered by Comparer<T>.Default.
 */
using System.Collections.Generic;
using Weaverbird.Logic.Collections;

internal static class PriorityQueueFactory<T>
{
	public static PriorityQueueSL<T, Comparer<T>> CreatePriorityQueue()
	{
		return new PriorityQueueSL<T, Comparer<T>>(Comparer<T>.Default);
	}
}
