// Stand-in for Unity.Collections' NativeHashSet (package not available here): a HashSet shared by every copy.
using System;
using System.Collections.Generic;

namespace Unity.Collections
{
    public struct NativeHashSet<T> : IDisposable where T : unmanaged, IEquatable<T>
    {
        HashSet<T> set;

        public NativeHashSet(int initialCapacity, Allocator allocator) { set = new HashSet<T>(initialCapacity); }

        public bool IsCreated => set != null;
        public int Count => set.Count;
        public bool Add(T item) => set.Add(item);
        public bool Remove(T item) => set.Remove(item);
        public bool Contains(T item) => set.Contains(item);
        public void Clear() => set.Clear();

        public Enumerator GetEnumerator() => new Enumerator(set.GetEnumerator());

        /// <summary>
        /// Only this copy's reference is dropped; other copies keep a working set, unlike Unity's,
        /// whose copies all become invalid.
        /// </summary>
        public void Dispose()
        {
            if (set == null) throw new ObjectDisposedException("NativeHashSet");
            set = null;
        }

        public struct Enumerator : IDisposable
        {
            HashSet<T>.Enumerator inner;
            internal Enumerator(HashSet<T>.Enumerator inner) { this.inner = inner; }
            public bool MoveNext() => inner.MoveNext();
            public T Current => inner.Current;
            public void Dispose() => inner.Dispose();
        }
    }
}
