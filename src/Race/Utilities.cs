/*
 * Two helpers that apply a render setting to a game object and everything under it.
 */
using UnityEngine;

namespace Race
{
    public static class Utilities
    {
        public static void SetLayer(GameObject obj, int layer)
        {
            obj.layer = layer;
            // A layer belongs to each object and is not inherited, so the recursion sets it on
            // every child of the subtree.
            for (int i = 0; i < obj.transform.childCount; i++)
            {
                SetLayer(obj.transform.GetChild(i).gameObject, layer);
            }
        }

        public static void setSortLayer(GameObject obj, string layerName)
        {
            // By default GetComponentsInChildren includes the object itself but skips inactive
            // children.
            foreach (Renderer renderer in obj.GetComponentsInChildren<Renderer>())
            {
                renderer.sortingLayerID = SortingLayer.NameToID(layerName);
            }
        }
    }
}
