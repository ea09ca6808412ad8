/*
 * Keeps a reusable set of copies of one prefab under this object, so they can be shown and hidden
 * instead of created and destroyed. Awake registers the instance as the static Pooler and
 * pre-creates initPoolSize inactive copies through CreateObject. There are two spawn paths.
 * SpawnObject(bool) reuses any inactive copy and leaves the bookkeeping alone, while SpawnObject()
 * moves a copy from pooledList to spawnedList and keeps pooledCount and spawnedCount in step.
 * Recycle and RecycleAll reverse that second path, and GetLastPooledObjectById searches the child
 * transforms rather than either list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Torvotor.DrumsRealGame.Game
{
    //Instantiate pooledObject number of objects at the beginning. The number can be changed by field initPoolSize.
    //Return First found object or instantiate new one if all objects are active

    public class ObjectPooler : MonoBehaviour
    {
        public GameObject pooledObject;
        public GameObject tmpObj;
        /// <summary>
        /// Number of copies made by InitPool; with canGrow true the pool can still grow past it on
        /// demand.
        /// </summary>
        private int initPoolSize = 15;
        /// <summary>
        /// Mirrors pooledList.Count for SpawnObject(), and is also appended to each new copy's
        /// name.
        /// </summary>
        private int pooledCount;
        private int spawnedCount;
        public bool canGrow = true;

        private Transform _transform;
        private List<GameObject> pooledList;
        private List<GameObject> spawnedList;
        public List<GameObject> PooledList
        {
            get
            {
                // Lazily creates the list so a read before Awake gets an empty list instead of
                // null; InitPool later replaces it.
                if (pooledList == null)
                {
                    pooledList = new List<GameObject>();
                }
                return pooledList;
            }
        }

        private static ObjectPooler pooler;
        public static ObjectPooler Pooler
        {
            get { return pooler; }
        }

        private void Awake()
        {
            _transform = GetComponent<Transform>();
            // The last instance to wake becomes the shared Pooler, and CreateObject parents every
            // new copy under it.
            pooler = this;
            InitPool();
        }

        private void InitPool()
        {
            pooledList = new List<GameObject>();
            spawnedList = new List<GameObject>();
            for (int i = 0; i < initPoolSize; i++)
            {
                CreateObject();
            }
        }

        public GameObject SpawnObject(bool activateObject)
        {
            foreach (GameObject go in pooledList)
            {
                // Takes the first copy that is inactive in the hierarchy, moves it to the front of
                // pooledList and makes it the first sibling; counts and spawnedList are left
                // unchanged.
                if (go.activeInHierarchy == false)
                {
                    if (activateObject == true)
                    {
                        go.SetActive(true);
                    }
                    go.transform.SetAsFirstSibling();
                    // Returning right after changing the list keeps the foreach from continuing
                    // over a modified collection.
                    pooledList.Remove(go);
                    pooledList.Insert(0, go);

                    return go;
                }
            }

            if (canGrow == true)
            {
                return CreateObject(activateObject);
            }

            return null;
        }

        public GameObject SpawnObject()
        {
            if (pooledCount > 0)
            {
                // Takes the copy at the end of pooledList, e.g. with 15 pooled it takes index 14,
                // then moves it to spawnedList and activates it.
                tmpObj = pooledList[pooledCount - 1];
                pooledList.Remove(tmpObj);
                pooledCount--;

                spawnedList.Add(tmpObj);
                spawnedCount++;

                tmpObj.SetActive(true);

                return tmpObj;
            }

            if (canGrow == true)
            {
                // Adds one inactive copy and retries, which then takes that new copy from the end
                // of the list.
                CreateObject();
                return SpawnObject();
            }

            return null;
        }

        public NoteObject GetLastPooledObjectById(int ID)
        {
            // Walks children from the highest sibling index down and returns the first active one
            // whose NoteObject is active and belongs to drum ID; every active child must carry a
            // NoteObject.
            for (int i = _transform.childCount - 1; i >= 0; i--)
            {
                if (_transform.GetChild(i).gameObject.activeInHierarchy == true)
                {
                    NoteObject pooledObject = _transform.GetChild(i).GetComponent<NoteObject>();
                    if (pooledObject.IsActive == true && pooledObject.drum.DrumNumber == ID)
                    {
                        return pooledObject;
                    }
                }
            }
            return null;
        }

        public void RecycleAll()
        {
            Debug.Log("RecycleAll count: " + spawnedList.Count);

            // Runs backwards because Recycle removes each entry from spawnedList; afterwards both
            // counters are set to the real list sizes.
            for (int i = spawnedList.Count - 1; i >= 0; i--)
            {
                Recycle(spawnedList[i]);
            }

            pooledCount = pooledList.Count;
            spawnedCount = spawnedList.Count;
        }

        public void Recycle(GameObject obj)
        {
            pooledList.Add(obj);
            pooledCount++;

            spawnedList.Remove(obj);
            spawnedCount--;

            obj.SetActive(false);
        }

        private GameObject CreateObject(bool activateObject = false)
        {
            GameObject go = Instantiate(pooledObject);
            go.transform.parent = pooler.transform;
            // New copies become sibling 0, so the backward scan in GetLastPooledObjectById reaches
            // them last.
            go.transform.SetAsFirstSibling();
            // The suffix is the pooled count before this copy is added, e.g. the first copy gets
            // 0.
            go.name += pooledCount;
            go.gameObject.SetActive(activateObject);
            pooledList.Add(go);
            pooledCount++;

            return go;
        }
    }
}
