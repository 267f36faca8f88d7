// Stand-in for Unity.Collections' NativeReference (package not available here): one value shared by every copy.
using System;

namespace Unity.Collections
{
    public struct NativeReference<T> : IDisposable where T : unmanaged
    {
        T[] box;

        public NativeReference(Allocator allocator) { box = new T[1]; }
        public NativeReference(T value, Allocator allocator) { box = new T[] { value }; }

        public bool IsCreated => box != null;
        public T Value { get => box[0]; set => box[0] = value; }

        public void Dispose()
        {
            if (box == null) throw new ObjectDisposedException("NativeReference");
            box = null;
        }
    }
}
