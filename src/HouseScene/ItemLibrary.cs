/*
 * Loads the item prefabs under Prefabs/Items once, on first access to Instance, keeps those whose
 * GameObject is active, and serves that array from then on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HouseScene
{
    public class ItemLibrary
    {
        private static ItemLibrary _instance = null;
        private Item[] items;

        private ItemLibrary()
        {
            List<Item> list = new List<Item>(Resources.LoadAll<Item>("Prefabs/Items"));
            // This count includes inactive items that are dropped below.
            Debug.Log("ItemLibrary: " + list.Count + " items loaded");
            // Walks backward so RemoveAt doesn't shift indices still to be checked.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (!list[i].gameObject.activeSelf)
                {
                    list.RemoveAt(i);
                }
            }
            items = list.ToArray();
        }

        public static ItemLibrary Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ItemLibrary();
                }
                return _instance;
            }
        }

        public Item[] AllItems()
        {
            return items;
        }
    }
}
