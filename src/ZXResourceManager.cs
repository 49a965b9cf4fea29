/*
 * Loads assets from AssetBundles under StreamingAssets and pools GameObjects by prefab name. Init
 * must run first because it creates the pool root. SpawnObj reuses a pooled object or instantiates
 * the first prefab found across the pool bundles. DespawnObj hides the object under the root and
 * pushes it back under the name recorded at spawn.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace MelneLix
{
    //资源管理：从AssetBundle加载资源，预制体对象池
    public class ZXResourceManager : Singleton<ZXResourceManager>
    {
        //对象池预制体所在的包
        private string[] poolPaths = { Const.GAMEOBJECT, Const.HEROANIMATION, Const.ENEMYANIMATION, ZXConst.UI_PREFAB_ROOT_PATH };
        private Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();
        private Dictionary<string, Stack<GameObject>> pool = new Dictionary<string, Stack<GameObject>>();
        //对象来自哪个预制体（对象会被改名）
        private Dictionary<GameObject, string> spawned = new Dictionary<GameObject, string>();
        private Transform poolRoot;

        public void Init()
        {
            bundles.Clear();
            pool.Clear();
            spawned.Clear();
            GameObject go = new GameObject("ObjPool");
            Object.DontDestroyOnLoad(go);
            poolRoot = go.transform;
        }

        private AssetBundle GetBundle(string bundlePath)
        {
            AssetBundle ab;
            // Each bundle file is loaded once per path and kept until Init clears the cache.
            if (!bundles.TryGetValue(bundlePath, out ab))
            {
                ab = AssetBundle.LoadFromFile(Path.Combine(Application.streamingAssetsPath, bundlePath));
                bundles.Add(bundlePath, ab);
            }
            return ab;
        }

        public T LoadAsset<T>(string bundlePath, string assetName) where T : Object
        {
            return GetBundle(bundlePath).LoadAsset<T>(assetName);
        }

        //取出对象，池里没有就新建
        public GameObject SpawnObj(string name)
        {
            Stack<GameObject> stack;
            if (pool.TryGetValue(name, out stack))
            {
                while (stack.Count > 0)
                {
                    GameObject pooled = stack.Pop();
                    // Skips entries that Unity destroyed while they were pooled, since a destroyed
                    // object compares equal to null.
                    if (pooled != null)
                    {
                        // Detached from the pool root; the caller sets the parent, as RandomEvent
                        // does.
                        pooled.transform.SetParent(null);
                        pooled.SetActive(true);
                        return pooled;
                    }
                }
            }
            // Searched in poolPaths order, so the first bundle holding the name wins; each bundle
            // is opened on its first search.
            for (int i = 0; i < poolPaths.Length; i++)
            {
                GameObject prefab = GetBundle(poolPaths[i]).LoadAsset<GameObject>(name);
                if (prefab != null)
                {
                    GameObject go = Object.Instantiate(prefab);
                    go.name = name;
                    spawned.Add(go, name);
                    return go;
                }
            }
            LogAgent.LogError("SpawnObj 找不到: " + name);
            return null;
        }

        //回收对象
        public void DespawnObj(GameObject go)
        {
            if (go == null) return;
            string name;
            if (!spawned.TryGetValue(go, out name)) name = go.name;
            Stack<GameObject> stack;
            if (!pool.TryGetValue(name, out stack))
            {
                stack = new Stack<GameObject>();
                pool.Add(name, stack);
            }
            go.SetActive(false);
            go.transform.SetParent(poolRoot, false);
            // Keeps the same object from being pushed twice when it is despawned again.
            if (!stack.Contains(go)) stack.Push(go);
        }
    }
}
