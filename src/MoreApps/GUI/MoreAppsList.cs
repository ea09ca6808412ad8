/*
 * An abstract base for pannable lists whose items are the children of this object's first child,
 * returned by ListObject. Its events pass subscriptions straight to the gesture components on the
 * same object. While enabled, a press or the start of a pan stops the DumpOnEnd glide, and a pan
 * start also disables the items' ReleaseGesture so dragging does not tap them. Each pan step calls
 * ChangePositionOnPanned, and the end of a pan turns the items back on and restarts DumpOnEnd.
 * GetListParameters counts the children, measures the largest one and lets the children's pan
 * gestures run alongside the list's.
 */
using System;
using System.Collections;
using UnityEngine;
using TouchScript.Gestures;
using UnityEngine.UI;

namespace Torvotor.MoreApps.GUI
{
    [RequireComponent(typeof(PanGesture))]
    [RequireComponent(typeof(PressGesture))]
    [RequireComponent(typeof(ReleaseGesture))]
    [RequireComponent(typeof(BoxCollider2D))]
    public abstract class MoreAppsList : MonoBehaviour
    {
        protected GameObject[] listObjects;
        private GameObject listObject;
        protected int listChildCounts;
        protected Vector2 rowSize;
        Vector2 lastDeltaPosition;
        /// <summary>
        /// Stays true until a subclass adds an item itself; it then stops Start from laying the
        /// items out again.
        /// </summary>
        protected bool buildList = true;

        public virtual event EventHandler<EventArgs> PanStarted
        {
            add { panGesture.PanStarted += value; }
            remove { panGesture.PanStarted -= value; }
        }

        public virtual event EventHandler<EventArgs> Panned
        {
            add { panGesture.Panned += value; }
            remove { panGesture.Panned -= value; }
        }
        public virtual event EventHandler<EventArgs> PanCompleted
        {
            add { panGesture.PanCompleted += value; }
            remove { panGesture.PanCompleted -= value; }
        }

        public virtual event EventHandler<EventArgs> PressGesture
        {
            add { pressGesture.Pressed += value; }
            remove { pressGesture.Pressed -= value; }
        }
        public virtual event EventHandler<EventArgs> ReleaseGesture
        {
            add { releaseGesture.Released += value; }
            remove { releaseGesture.Released -= value; }
        }

        public Vector2 LastDeltaPosition
        {
            get
            {
                return lastDeltaPosition;
            }
        }

        public Vector2 ColliderSize
        {
            get { return collider.size; }
            set
            {
                collider.size = value;
             
            }
        }

        /// <summary>
        /// Each read runs GetListParameters again, which measures every child and adds friendly
        /// gestures again.
        /// </summary>
        public int ListChildCounts
        {
            get
            {
                GetListParameters();
                return listChildCounts;
            }
        }

        protected PressGesture pressGesture
        {
            get { return GetComponent<PressGesture>(); }
        }

        protected ReleaseGesture releaseGesture
        {
            get { return GetComponent<ReleaseGesture>(); }
        }

        protected PanGesture panGesture
        {
            get { return GetComponent<PanGesture>(); }
        }

        private BoxCollider2D collider
        {
            get { return GetComponent<BoxCollider2D>(); }
        }
        
        protected float screenHeight
        {
            get
            {
                // World-space size of an orthographic main camera: size 5 gives a height of 10,
                // and an aspect of 16/9 gives a width of about 17.8.
                return Camera.main.orthographicSize * 2.0f;
            }
        }

        protected float screenWidth
        {
            get
            {
                return Camera.main.aspect * screenHeight;
            }
        }

        /// <summary>
        /// Cached after the first call; needs at least one child, since GetChild(0) throws on a
        /// childless transform.
        /// </summary>
        protected GameObject ListObject
        {
            get
            {
                if(ReferenceEquals(listObject, null))
                    listObject = transform.GetChild(0).gameObject;

                return listObject;
            }
        }

        public virtual void RebuildList()
        {
            Start();
        }

        public abstract void AddElementToList(Transform obj);

        protected void Awake()
        {          
            Vector2 pos = transform.localPosition;           
            // Shifts the collider by minus this object's local position, so at (3, -1) the offset
            // is (-3, 1).
            collider.offset = new Vector2(-pos.x, -pos.y);          
        }

        protected void Start()
        {            
            GetListParameters();
        }
        
        protected void OnEnable()
        {
            PressGesture += dumpOnPress;
            PanStarted += dumpOnPanStart;
            Panned += eventOnPanned;
            PanCompleted += dumpOnPanEnd;
        }

        protected void OnDisable()
        {
            PressGesture -= dumpOnPress;
            PanStarted -= dumpOnPanStart;
            Panned -= eventOnPanned;
            PanCompleted -= dumpOnPanEnd;
        }

        protected abstract void BuildList();

        protected abstract void ChangePositionOnPanned();

        protected virtual void RefreshListParameters()
        {
            GetListParameters();
        }

        protected virtual void GetListParameters()
        {
            listChildCounts = ListObject.transform.childCount;
           
            if (listChildCounts >= 1)
            {
                rowSize = FindMaxRowSize();               
                GetFriendlyPanGestures();
            }
        }

        protected abstract IEnumerator DumpOnEnd();

        private void dumpOnPress(object sender, EventArgs e)
        {
            StopCoroutine("DumpOnEnd");
        }

        private void dumpOnPanStart(object sender, EventArgs e)
        {           
            StopCoroutine("DumpOnEnd");
            // By default GetComponentsInChildren returns only active objects, so items hidden now
            // stay as they are.
            ReleaseGesture[] listItems = ListObject.GetComponentsInChildren<ReleaseGesture>();

            foreach (ReleaseGesture item in listItems)
            {
                item.enabled = false;
            }
        }

        private void eventOnPanned(object sender, EventArgs e)
        {                        
            ChangePositionOnPanned();
            // The cast holds because Panned adds its handlers straight to the PanGesture.
            PanGesture gesture = (PanGesture)sender;
            lastDeltaPosition = gesture.LocalDeltaPosition;
        }

        private void dumpOnPanEnd(object sender, EventArgs e)
        {         
            StartCoroutine("DumpOnEnd");
            PanGesture gesture = (PanGesture)sender;
            lastDeltaPosition = gesture.LocalDeltaPosition;

            ReleaseGesture[] listItems = ListObject.GetComponentsInChildren<ReleaseGesture>();

            foreach (ReleaseGesture item in listItems)
            {
                item.enabled = true;
            }
        }

        private void GetFriendlyPanGestures()
        {
            PanGesture[] childrenGestures = GetComponentsInChildren<PanGesture>();
            foreach (PanGesture item in childrenGestures)
            {                
                // GetComponentsInChildren also returns this object's own PanGesture, so it is
                // passed to AddFriendlyGesture as well.
                panGesture.AddFriendlyGesture(item);
            }
        }

        /// <summary>
        /// rowSize is not reset here, so the result only grows between calls. An Image's rect is
        /// scaled by the most recent Canvas met in traversal order, while collider and renderer
        /// bounds are already world sizes. When nothing is found, (2, 2) is returned and rowSize
        /// stays zero.
        /// </summary>
        private Vector2 FindMaxRowSize()
        {
            Vector2 scale = Vector2.one;
            Transform[] children = ListObject.GetComponentsInChildren<Transform>(true);

            for (int i = 0, j = children.Length; i < j; i++)
            {
                GameObject obj = children[i].gameObject;
                               
                Canvas c = obj.GetComponent<Canvas>();
                if (c)
                {
                    scale.x = c.transform.localScale.x;
                    scale.y = c.transform.localScale.y;
                }

                Image image = obj.GetComponent<Image>();
                if (image)
                {
                    if ((rowSize.y) < image.rectTransform.rect.height * scale.y)
                    {
                        rowSize.y = image.rectTransform.rect.height * scale.y;
                    }
                    if ((rowSize.x) < image.rectTransform.rect.width * scale.x)
                    {
                        rowSize.x = image.rectTransform.rect.width * scale.x;
                    }
                }

                BoxCollider2D b = obj.GetComponent<BoxCollider2D>();
                if (b)
                {
                    if ((rowSize.y) < b.bounds.size.y)
                    {
                        rowSize.y = b.bounds.size.y;
                    }
                    if ((rowSize.x) < b.bounds.size.x)
                    {
                        rowSize.x = b.bounds.size.x;
                    }
                }
               

                Renderer r = obj.GetComponent<Renderer>();

                if (r)
                {
                    if ((rowSize.y) < r.bounds.size.y)
                    {
                        rowSize.y = r.bounds.size.y;
                    }
                    if ((rowSize.x) < r.bounds.size.x)
                    {
                        rowSize.x = r.bounds.size.x;
                    }
                }
            }

            if(rowSize.y == 0 && rowSize.x == 0)
            {
                return new Vector2(2, 2);
            }
            else
            {
                return rowSize;
            }
        }
    }
}
