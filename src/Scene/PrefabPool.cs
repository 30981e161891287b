using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prefabs loaded once from Resources, and their instances; null where there is no such prefab.
/// </summary>
public class PrefabPool : Singleton<PrefabPool>
{
    private readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

    public static PrefabPool GetInstance()
    {
        return Instance;
    }

    public GameObject GetPrefab(string path)
    {
        GameObject prefab;
        if (!prefabs.TryGetValue(path, out prefab))
        {
            prefab = Resources.Load(path) as GameObject;
            prefabs[path] = prefab;
        }
        return prefab;
    }

    public GameObject GetPrefabClone(string path)
    {
        GameObject prefab = GetPrefab(path);
        return prefab == null ? null : Object.Instantiate(prefab);
    }

    /// <summary>
    /// An instance that keeps the prefab's name.
    /// </summary>
    public GameObject GetPrefabCloneNoChange(string path)
    {
        GameObject clone = GetPrefabClone(path);
        if (clone != null)
        {
            clone.name = GetPrefab(path).name;
        }
        return clone;
    }
}
