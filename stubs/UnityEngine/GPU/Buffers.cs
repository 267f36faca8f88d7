// Stand-in for UnityEngine's ComputeBuffer and GraphicsBuffer (Unity engine, not available here): GPU memory kept as a managed array that SetData/BeginWrite fill and GetData reads.
using System;
using Unity.Collections;

namespace UnityEngine
{
    public enum ComputeBufferType { Default = 0, Structured = 16 }
    public enum ComputeBufferMode { Immutable = 0, SubUpdates = 3 }

    /// <summary>The buffer's elements, typed by the first write.</summary>
    internal class BufferStore
    {
        public readonly int count, stride;
        public Array data;
        public bool released;
        public BufferStore(int count, int stride)
        {
            if (count <= 0 || stride <= 0) throw new ArgumentException("Buffer count and stride must be positive");
            this.count = count; this.stride = stride;
        }

        public T[] Typed<T>() where T : struct
        {
            if (released) throw new ObjectDisposedException("buffer was released");
            if (!(data is T[])) data = NativeArray<T>.Allocate(count);
            return (T[])data;
        }

        public void Set<T>(T[] src, int srcStart, int dstStart, int n) where T : struct => Array.Copy(src, srcStart, Typed<T>(), dstStart, n);

        public void Get(Array dst, int dstStart, int srcStart, int n)
        {
            if (data == null) return;
            Array.Copy(data, srcStart, dst, dstStart, n);
        }
    }

    public class ComputeBuffer : IDisposable
    {
        internal readonly BufferStore store;

        public ComputeBuffer(int count, int stride, ComputeBufferType type, ComputeBufferMode usage)
        {
            store = new BufferStore(count, stride);
            this.type = type; mode = usage;
        }

        public int count => store.count;
        public int stride => store.stride;
        public ComputeBufferType type { get; }
        public ComputeBufferMode mode { get; }
        public bool IsValid() => !store.released;

        public void SetData<T>(T[] data) where T : struct => store.Set(data, 0, 0, data.Length);
        public void SetData<T>(NativeArray<T> data) where T : struct => store.Set(data.buffer, data.offset, 0, data.Length);
        public void GetData(Array data) => store.Get(data, 0, 0, Math.Min(data.Length, count));
        public void GetData(Array data, int managedBufferStartIndex, int computeBufferStartIndex, int count) =>
            store.Get(data, managedBufferStartIndex, computeBufferStartIndex, count);

        /// <summary>
        /// Maps [start, start+count) of the buffer for writing (SubUpdates mode). The array is the buffer's own memory,
        /// so slots the caller leaves alone keep their values; EndWrite ends the mapping, committing no more than it mapped.
        /// </summary>
        public NativeArray<T> BeginWrite<T>(int computeBufferStartIndex, int count) where T : struct
        {
            // This stub accepts any ComputeBufferMode, while Unity allows BeginWrite only on
            // buffers created with ComputeBufferMode.SubUpdates.
            if (computeBufferStartIndex < 0 || count < 0 || computeBufferStartIndex + count > this.count)
                throw new ArgumentOutOfRangeException(nameof(count), $"BeginWrite [{computeBufferStartIndex}, +{count}) is outside the buffer of {this.count}");
            mapped = count;
            return new NativeArray<T>(store.Typed<T>(), computeBufferStartIndex, count);
        }

        int mapped;
        /// <summary>
        /// Writes made through the array from BeginWrite are already in the store before this call,
        /// so countWritten only has its range checked and commits nothing. In Unity the data
        /// reaches the buffer only at EndWrite.
        /// </summary>
        public void EndWrite<T>(int countWritten) where T : struct
        {
            if (countWritten < 0 || countWritten > mapped)
                throw new ArgumentOutOfRangeException(nameof(countWritten), $"EndWrite of {countWritten} elements, but BeginWrite mapped {mapped}");
        }

        public void Release() { store.released = true; store.data = null; }
        public void Dispose() => Release();
    }

    public class GraphicsBuffer : IDisposable
    {
        [Flags]
        public enum Target { Structured = 16 }

        internal readonly BufferStore store;

        public GraphicsBuffer(Target target, int count, int stride)
        {
            store = new BufferStore(count, stride);
            this.target = target;
        }

        public Target target { get; }
        public int count => store.count;
        public int stride => store.stride;
        public bool IsValid() => !store.released;

        public void SetData<T>(T[] data) where T : struct => store.Set(data, 0, 0, data.Length);
        public void SetData<T>(NativeArray<T> data) where T : struct => store.Set(data.buffer, data.offset, 0, data.Length);
        public void GetData(Array data) => store.Get(data, 0, 0, Math.Min(data.Length, count));
        public void GetData(Array data, int managedBufferStartIndex, int computeBufferStartIndex, int count) =>
            store.Get(data, managedBufferStartIndex, computeBufferStartIndex, count);

        public void Release() { store.released = true; store.data = null; }
        public void Dispose() => Release();
    }
}
