// Stand-in for Unity.Collections' NativeArray (package not available here): a view over a managed array; copies share the storage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Unity.Collections
{
    public enum Allocator { Invalid, None, Temp, TempJob, Persistent }

    public enum NativeArrayOptions { UninitializedMemory, ClearMemory }

    public struct NativeArray<T> : IDisposable, IEnumerable<T> where T : struct
    {
        internal T[] buffer;
        internal int offset;
        int length;

        /// <summary>
        /// The allocator and options are ignored: the storage is always a zeroed managed array,
        /// even for UninitializedMemory.
        /// </summary>
        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory)
        {
            if (length < 0) throw new ArgumentOutOfRangeException(nameof(length));
            buffer = Allocate(length);
            offset = 0;
            this.length = length;
        }

        public NativeArray(T[] array, Allocator allocator) : this(array.Length, allocator) { Array.Copy(array, buffer, array.Length); }

        internal NativeArray(T[] buffer, int offset, int length) { this.buffer = buffer; this.offset = offset; this.length = length; }

        // Pinned when T holds no references, so the unsafe pointer helpers can address it.
        internal static T[] Allocate(int length) =>
            RuntimeHelpers.IsReferenceOrContainsReferences<T>() ? new T[length] : GC.AllocateArray<T>(length, pinned: true);

        public int Length => length;
        public bool IsCreated => buffer != null;

        public T this[int index]
        {
            get { Check(index); return buffer[offset + index]; }
            set { Check(index); buffer[offset + index] = value; }
        }

        void Check(int index)
        {
            if (buffer == null) throw new ObjectDisposedException("NativeArray");
            if ((uint)index >= (uint)length) throw new IndexOutOfRangeException($"Index {index} is out of range of '{length}' Length.");
        }

        public T[] ToArray() { var a = new T[length]; Array.Copy(buffer, offset, a, 0, length); return a; }

        public void Dispose()
        {
            // Only this copy's reference is dropped, so other copies keep working, whereas Unity's
            // NativeArray frees the memory and its copies fail.
            if (buffer == null) throw new ObjectDisposedException("NativeArray");
            buffer = null;
        }

        public IEnumerator<T> GetEnumerator() { for (var i = 0; i < length; i++) yield return buffer[offset + i]; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
