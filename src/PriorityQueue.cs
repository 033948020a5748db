using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A binary max-heap: Dequeue returns the element with the highest priority, so the A* search
/// enqueues negated scores to take the lowest first. Declared in the global namespace so that it
/// is chosen over System.Collections.Generic.PriorityQueue, which is a min-heap.
/// </summary>
public class PriorityQueue<T, P> : IEnumerable<T> where P : IComparable<P> {
	private List<KeyValuePair<T, P>> heap = new List<KeyValuePair<T, P>>();

	public int Count {
		get { return heap.Count; }
	}

	public void Enqueue(T element, P priority) {
		heap.Add(new KeyValuePair<T, P>(element, priority));
		SiftUp(heap.Count - 1);
	}

	public T Dequeue() {
		if (heap.Count == 0) {
			throw new InvalidOperationException("The priority queue is empty.");
		}
		T top = heap[0].Key;
		RemoveAt(0);
		return top;
	}

	/// <summary>
	/// Removes the first entry holding element, if any.
	/// </summary>
	public void Remove(T element) {
		EqualityComparer<T> comparer = EqualityComparer<T>.Default;
		for (int i = 0; i < heap.Count; i++) {
			if (comparer.Equals(heap[i].Key, element)) {
				RemoveAt(i);
				return;
			}
		}
	}

	public IEnumerator<T> GetEnumerator() {
		foreach (KeyValuePair<T, P> entry in heap) {
			yield return entry.Key;
		}
	}

	IEnumerator IEnumerable.GetEnumerator() {
		return GetEnumerator();
	}

	private void RemoveAt(int index) {
		int last = heap.Count - 1;
		heap[index] = heap[last];
		heap.RemoveAt(last);
		if (index < heap.Count) {
			SiftUp(index);
			SiftDown(index);
		}
	}

	private bool Higher(int a, int b) {
		return heap[a].Value.CompareTo(heap[b].Value) > 0;
	}

	private void Swap(int a, int b) {
		KeyValuePair<T, P> temp = heap[a];
		heap[a] = heap[b];
		heap[b] = temp;
	}

	private void SiftUp(int index) {
		while (index > 0) {
			int parent = (index - 1) / 2;
			if (!Higher(index, parent)) return;
			Swap(index, parent);
			index = parent;
		}
	}

	private void SiftDown(int index) {
		while (true) {
			int child = 2 * index + 1;
			if (child >= heap.Count) return;
			if (child + 1 < heap.Count && Higher(child + 1, child)) child++;
			if (!Higher(child, index)) return;
			Swap(index, child);
			index = child;
		}
	}
}
