// Stand-in for UnityEngine.Pool (Unity engine, not available here): simple reusable collection and object pools.
using System;
using System.Collections.Generic;

namespace UnityEngine.Pool
{
    public interface IObjectPool<T> where T : class
    {
        int CountInactive { get; }
        T Get();
        void Release(T element);
        void Clear();
    }

    public class ObjectPool<T> : IObjectPool<T>, IDisposable where T : class
    {
        readonly Stack<T> stack = new Stack<T>();
        readonly Func<T> create; readonly Action<T> onGet, onRelease, onDestroy;
        readonly int maxSize;
        public int CountAll { get; private set; }
        public int CountActive { get { return CountAll - CountInactive; } }
        public int CountInactive { get { return stack.Count; } }
        /// <summary>
        /// collectionCheck and defaultCapacity are ignored in this stub, so releasing the same
        /// element twice pushes it twice; Unity's pool throws when collectionCheck is true.
        /// </summary>
        public ObjectPool(Func<T> createFunc, Action<T> actionOnGet = null, Action<T> actionOnRelease = null, Action<T> actionOnDestroy = null, bool collectionCheck = true, int defaultCapacity = 10, int maxSize = 10000)
        {
            if (createFunc == null) throw new ArgumentNullException(nameof(createFunc));
            create = createFunc; onGet = actionOnGet; onRelease = actionOnRelease; onDestroy = actionOnDestroy; this.maxSize = maxSize;
        }
        public T Get()
        {
            T e;
            if (stack.Count == 0) { e = create(); CountAll++; } else e = stack.Pop();
            if (onGet != null) onGet(e);
            return e;
        }
        public void Release(T element)
        {
            if (onRelease != null) onRelease(element);
            if (stack.Count < maxSize) stack.Push(element);
            else { CountAll--; if (onDestroy != null) onDestroy(element); }
        }
        public void Clear()
        {
            if (onDestroy != null) foreach (T e in stack) onDestroy(e);
            stack.Clear(); CountAll = 0;
        }
        public void Dispose() { Clear(); }
    }

    public class CollectionPool<TCollection, TItem> where TCollection : class, ICollection<TItem>, new()
    {
        static readonly ObjectPool<TCollection> pool = new ObjectPool<TCollection>(() => new TCollection(), null, l => l.Clear());
        public static TCollection Get() { return pool.Get(); }
        public static void Release(TCollection toRelease) { pool.Release(toRelease); }
    }
    public class ListPool<T> : CollectionPool<List<T>, T> { }
    public class HashSetPool<T> : CollectionPool<HashSet<T>, T> { }
    public class DictionaryPool<TKey, TValue> : CollectionPool<Dictionary<TKey, TValue>, KeyValuePair<TKey, TValue>> { }
}
