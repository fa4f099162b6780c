// Stand-in for PoolManager (Path-o-logical Games): named SpawnPools that spawn real copies of their prefabs and keep despawned ones for reuse.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    /// <summary>The SpawnPools by poolName. Asking for a name that no live pool has throws KeyNotFoundException.</summary>
    public class SpawnPoolsDict : IEnumerable<KeyValuePair<string, SpawnPool>>
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string key]
        {
            get
            {
                if (TryGetValue(key, out var pool)) return pool;
                throw new KeyNotFoundException("PoolManager: no SpawnPool named '" + key + "'. Pools: " + string.Join(", ", Live().Select(p => p.Key)));
            }
        }
        public bool ContainsKey(string poolName) { return TryGetValue(poolName, out _); }
        public bool TryGetValue(string poolName, out SpawnPool spawnPool)
        {
            if (poolName != null && pools.TryGetValue(poolName, out spawnPool) && spawnPool != null) return true;
            spawnPool = null;
            return false;
        }
        internal void Add(SpawnPool pool)
        {
            if (ContainsKey(pool.poolName) && pools[pool.poolName] != pool)
                Debug.LogError("PoolManager: a SpawnPool named '" + pool.poolName + "' already exists; the new one replaces it");
            pools[pool.poolName] = pool;
        }
        internal bool Remove(SpawnPool pool)
        {
            if (pool.poolName != null && pools.TryGetValue(pool.poolName, out var p) && ReferenceEquals(p, pool)) return pools.Remove(pool.poolName);
            return false;
        }
        private IEnumerable<KeyValuePair<string, SpawnPool>> Live() { return pools.Where(p => p.Value != null).ToList(); }
        public IEnumerator<KeyValuePair<string, SpawnPool>> GetEnumerator() { return Live().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>
    /// Instances of one prefab: the spawned ones and the despawned (inactive, kept for reuse) ones.
    /// preloadAmount instances are made, despawned, when the pool wakes or when the PrefabPool is added.
    /// </summary>
    [Serializable]
    public class PrefabPool
    {
        public Transform prefab;
        /// <summary>
        /// This stub's PrefabPool keeps only prefab and preloadAmount. PoolManager's real
        /// PrefabPool also has limit and culling options (limitInstances, limitAmount,
        /// cullDespawned). Here nothing caps how many instances Spawn makes, and despawned
        /// instances are never destroyed.
        /// </summary>
        public int preloadAmount = 1;
        internal readonly List<Transform> spawnedList = new List<Transform>();
        internal readonly List<Transform> despawnedList = new List<Transform>();
        internal int created;
        public PrefabPool() { }
        public PrefabPool(Transform prefab) { this.prefab = prefab; }
        public int totalCount { get { return spawnedList.Count + despawnedList.Count; } }
    }

    /// <summary>
    /// A pool component: in Awake it registers itself in PoolManager.Pools under poolName (default: the object's name
    /// without a trailing "Pool") and preloads the PrefabPools listed in _perPrefabPoolOptions. Spawn makes (or reuses)
    /// an instance as a child of the pool, named after the prefab with a 3-digit count, activates it and broadcasts
    /// OnSpawned(SpawnPool) to it; Despawn broadcasts OnDespawned(SpawnPool), moves it back under the pool and
    /// deactivates it. A prefab not yet known gets its PrefabPool on first Spawn.
    /// </summary>
    public class SpawnPool : MonoBehaviour, IEnumerable<Transform>
    {
        public string poolName = "";
        public List<PrefabPool> _perPrefabPoolOptions = new List<PrefabPool>();
        private readonly List<PrefabPool> prefabPools = new List<PrefabPool>();
        private bool awake;

        public Transform group { get { return transform; } }

        private void Awake()
        {
            if (string.IsNullOrEmpty(poolName))
            {
                poolName = name ?? "";
                if (poolName.EndsWith("Pool") && poolName.Length > 4) poolName = poolName.Substring(0, poolName.Length - 4);
            }
            PoolManager.Pools.Add(this);
            foreach (var p in _perPrefabPoolOptions.ToList()) CreatePrefabPool(p);
            awake = true;
            foreach (var p in prefabPools.ToList()) Preload(p);
        }

        private void OnDestroy() { PoolManager.Pools.Remove(this); }

        /// <summary>Adds a prefab to the pool (and preloads it); used by code that builds pools.</summary>
        public void CreatePrefabPool(PrefabPool prefabPool)
        {
            if (prefabPool == null || prefabPool.prefab == null) { Debug.LogError("SpawnPool " + poolName + ": a PrefabPool without prefab"); return; }
            if (GetPrefabPool(prefabPool.prefab) != null) return;
            prefabPools.Add(prefabPool);
            if (!_perPrefabPoolOptions.Contains(prefabPool)) _perPrefabPoolOptions.Add(prefabPool);
            if (awake) Preload(prefabPool);
        }

        private void Preload(PrefabPool prefabPool)
        {
            while (prefabPool.totalCount < prefabPool.preloadAmount)
            {
                var inst = Make(prefabPool);
                inst.gameObject.SetActive(false);
                prefabPool.despawnedList.Add(inst);
            }
        }
        public PrefabPool AddPrefab(Transform prefab, int preloadAmount = 0)
        {
            var existing = GetPrefabPool(prefab);
            if (existing != null) return existing;
            var p = new PrefabPool(prefab) { preloadAmount = preloadAmount };
            CreatePrefabPool(p);
            return p;
        }
        public PrefabPool AddPrefab(GameObject prefab, int preloadAmount = 0) { return AddPrefab(prefab == null ? null : prefab.transform, preloadAmount); }

        public PrefabPool GetPrefabPool(Transform prefab) { return prefabPools.FirstOrDefault(p => p.prefab == prefab); }

        public Transform Spawn(Transform prefab) { return Spawn(prefab, null, null, null); }
        public Transform Spawn(Transform prefab, Transform parent) { return Spawn(prefab, null, null, parent); }
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot) { return Spawn(prefab, pos, rot, null); }
        public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent) { return Spawn(prefab, (Vector3?)pos, rot, parent); }
        public Transform Spawn(GameObject prefab, Transform parent) { return Spawn(prefab == null ? null : prefab.transform, parent); }
        public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot) { return Spawn(prefab == null ? null : prefab.transform, pos, rot); }
        public Transform Spawn(string prefabName)
        {
            var p = prefabPools.FirstOrDefault(x => x.prefab != null && x.prefab.name == prefabName);
            if (p == null) { Debug.LogError("SpawnPool " + poolName + ": no prefab named '" + prefabName + "'"); return null; }
            return Spawn(p.prefab);
        }

        private Transform Spawn(Transform prefab, Vector3? pos, Quaternion? rot, Transform parent)
        {
            if (prefab == null) { Debug.LogError("SpawnPool " + poolName + ": Spawn of a null prefab"); return null; }
            var pp = GetPrefabPool(prefab) ?? AddPrefab(prefab, 0);
            Transform inst = null;
            while (pp.despawnedList.Count > 0 && inst == null)
            {
                inst = pp.despawnedList[0];
                pp.despawnedList.RemoveAt(0);
            }
            if (inst == null) inst = Make(pp);
            inst.SetParent(parent != null ? parent : group, false);
            if (pos.HasValue) { inst.position = pos.Value; inst.rotation = rot.Value; }
            else { inst.localPosition = Vector3.zero; inst.localRotation = Quaternion.identity; }
            pp.spawnedList.Add(inst);
            inst.gameObject.SetActive(true);
            inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
            return inst;
        }

        private Transform Make(PrefabPool pp)
        {
            pp.created++;
            var inst = Instantiate(pp.prefab, group);
            inst.name = pp.prefab.name + pp.created.ToString("000");
            return inst;
        }

        public void Despawn(Transform instance)
        {
            var pp = prefabPools.FirstOrDefault(p => p.spawnedList.Contains(instance));
            if (pp == null)
            {
                Debug.LogError("SpawnPool " + poolName + ": " + (instance == null ? "null" : instance.name) + " isn't a spawned instance of this pool");
                return;
            }
            pp.spawnedList.Remove(instance);
            if (instance == null) return;
            instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
            instance.SetParent(group, false);
            instance.gameObject.SetActive(false);
            pp.despawnedList.Add(instance);
        }
        public void DespawnAll()
        {
            foreach (var inst in prefabPools.SelectMany(p => p.spawnedList).ToList()) Despawn(inst);
        }

        public IEnumerator<Transform> GetEnumerator() { return prefabPools.SelectMany(p => p.spawnedList).ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
