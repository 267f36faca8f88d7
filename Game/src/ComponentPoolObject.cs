/*
 * A stack-based pool of component instances. The constructor prewarms inactive copies under the
 * given parent, or under PoolManager's parentTransform. Get pops a pooled copy or makes a new one.
 * ReturnToPool deactivates an item, reparents it and pushes it back. PoolManager.Instance must
 * exist whenever any of these run.
 */
using UnityEngine;
using System.Collections.Generic;




public class ComponentPoolObject<T> where T : MonoBehaviour
    {
        private readonly T _prefab;
        private readonly Transform _parent;
        private readonly Stack<T> _pool = new Stack<T>();

        /// <summary>
        /// T — дженерик компонент для пула
        /// prefab — префаб дженерика пула
        /// prewarm — количество заранее созданных объектов
        /// parent — парент префаба
        /// </summary>
        public ComponentPoolObject(T prefab, int prewarm = 0, Transform parent = null)
        {
            _prefab = prefab;
            _parent = parent;

            if (_parent == null)
            {
                // This fallback needs PoolManager.Instance to exist at construction time.
                _parent = PoolManager.Instance.parentTransform;
            }

            for (int i = 0; i < prewarm; i++)
            {

                var obj = GameObject.Instantiate(_prefab, _parent);
                obj.gameObject.SetActive(false);


                _pool.Push(obj);
            }
        }

        public T Get()
        {
            // New instances made on demand go under PoolManager's parentTransform, not under
            // _parent.
            var obj = _pool.Count == 0 ? GameObject.Instantiate(_prefab, PoolManager.Instance.parentTransform) : _pool.Pop();
            // Objects come out inactive, so the caller has to activate them after placing them.
            obj.gameObject.SetActive(false);

            return obj;
        }

        public void ReturnToPool(T item)
        {
            item.gameObject.SetActive(false);
            // Returned items move to the manager's parent even if the pool was built with a
            // different parent.
            item.transform.SetParent(PoolManager.Instance.parentTransform);

            _pool.Push(item);
        }
    }
