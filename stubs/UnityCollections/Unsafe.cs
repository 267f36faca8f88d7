// Stand-in for Unity.Collections.LowLevel.Unsafe (package not available here): raw copies over the pinned managed storage.

namespace Unity.Collections.LowLevel.Unsafe
{
    public static unsafe class UnsafeUtility
    {
        public static void MemCpy(void* destination, void* source, long size) =>
            System.Buffer.MemoryCopy(source, destination, size, size);
    }

    public static unsafe class NativeArrayUnsafeUtility
    {
        /// <summary>Address of the first element; NativeArray storage of reference-free T is pinned.</summary>
        public static void* GetUnsafePtr<T>(NativeArray<T> array) where T : struct =>
            System.Runtime.CompilerServices.Unsafe.AsPointer(ref array.buffer[array.offset]);
    }
}
