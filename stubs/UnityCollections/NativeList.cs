// Stand-in for Unity.Collections' NativeList (package not available here): a growable list over a managed array; copies share it.
using System;

namespace Unity.Collections
{
    public struct NativeList<T> : IDisposable where T : unmanaged
    {
        class Data { public T[] items; public int length; }
        Data data;

        public NativeList(Allocator allocator) : this(1, allocator) { }
        public NativeList(int initialCapacity, Allocator allocator)
        {
            data = new Data { items = NativeArray<T>.Allocate(Math.Max(1, initialCapacity)) };
        }

        public bool IsCreated => data != null;
        public int Length => data.length;
        public int Capacity => data.items.Length;

        public T this[int index]
        {
            get { Check(index); return data.items[index]; }
            set { Check(index); data.items[index] = value; }
        }

        void Check(int index)
        {
            if ((uint)index >= (uint)data.length) throw new IndexOutOfRangeException($"Index {index} is out of range in NativeList of '{data.length}' Length.");
        }

        public void Add(in T value)
        {
            if (data.length == data.items.Length)
            {
                var bigger = NativeArray<T>.Allocate(data.items.Length * 2);
                Array.Copy(data.items, bigger, data.length);
                data.items = bigger;
            }
            data.items[data.length++] = value;
        }

        public void RemoveAtSwapBack(int index)
        {
            Check(index);
            data.items[index] = data.items[data.length - 1];
            data.length--;
        }

        public void Clear() => data.length = 0;

        /// <summary>A NativeArray over the list's current elements (invalid once the list grows).</summary>
        public NativeArray<T> AsArray() => new NativeArray<T>(data.items, 0, data.length);

        public T[] ToArray() { var a = new T[data.length]; Array.Copy(data.items, a, data.length); return a; }

        public void Dispose()
        {
            // Only this copy's handle is cleared; other copies share the same Data and keep
            // working, whereas Unity's NativeList frees the memory and its copies fail.
            if (data == null) throw new ObjectDisposedException("NativeList");
            data = null;
        }
    }
}
