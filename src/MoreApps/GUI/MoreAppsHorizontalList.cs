/*
 * A horizontal list that loops without end. Items sit right to left from x = 0, one itemWidth
 * apart, under ListObject. Panning moves ListObject, and CheckListPosition moves the item at one
 * end to the other end each time the list crosses a limit. After a pan, DumpOnEnd glides the list
 * further and then invokes OnDumpEnd. The counter, both limits, both move targets and the left and
 * right counters are shared state; SplitListItems (via SetListPosition) resets most of it, and
 * CheckListPosition advances it one item at a time.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Torvotor.MoreApps.GUI
{
    public class MoreAppsHorizontalList : MoreAppsList
    {
        float listWidth;
        float itemWidth;
        int n;
        /// <summary>
        /// X position for the next item; each item placed lowers it by rowSize.x + rowsDifference.
        /// </summary>
        protected float counter;
        bool allowToMoveList;
        float listDifference, leftListLimit, rightListLimit, moveTargetLeft, moveTargetRight;
        float rowsDifference = 1.5f;
        float movingSpeed = 5;
        protected float dumpTimeMultiplier = 5;
        /// <summary>
        /// leftCounter starts at 0 and rightCounter at 1; they index the next item to move from
        /// either end.
        /// </summary>
        int leftCounter, rightCounter = 1;        
        System.Action onDumpEnd;

        public System.Action OnDumpEnd
        {
            get
            {
                return onDumpEnd;
            }

            set
            {
                onDumpEnd = value;
            }
        }

        public bool AllowToMoveList
        {
            get
            {
                return allowToMoveList;
            }

            set
            {
                allowToMoveList = value;
            }
        }

        public float RowsDifference
        {
            get
            {
                return rowsDifference;
            }

            set
            {
                rowsDifference = value;
            }
        }

        public float MovingSpeed
        {
            get
            {
                return movingSpeed;
            }

            set
            {
                movingSpeed = value;
            }
        }

        /// <summary>
        /// Pan delta divided by this object's x scale, so a delta of 0.8 at scale 2 gives 0.4.
        /// </summary>
        public float LocDeltaPosition
        {
            get
            {
                return panGesture.LocalDeltaPosition.x / transform.localScale.x;
            }
        }

        public float ItemWidth
        {
            get
            {
                return itemWidth;
            }

            set
            {
                itemWidth = value;
            }
        }

        public float ListPositionX
        {
            get
            {
                return ListObject.transform.localPosition.x;
            }

            // The setter also resets y to 0 and z to -1.
            set
            {
                ListObject.transform.localPosition = new Vector3(value, 0, -1); 
            }
        }

        public override void RebuildList()
        {
            Start();
        }

        /// <summary>
        /// Clearing buildList stops a later Start from laying the items out again from x = 0. The
        /// item goes under the first child, which is the same object ListObject returns.
        /// </summary>
        public override void AddElementToList(Transform obj)
        {
            buildList = false;
            obj.SetParent(transform.GetChild(0));                 
            GameObject iconObj = obj.gameObject;           
            iconObj.transform.localPosition = new Vector3(counter, 0, -1);
            RefreshListParameters();
            SplitListItems();

            float size = rowSize.x;
            counter -= (size + rowsDifference);
        }

        protected void Awake()
        {
            base.Awake();
        }

        protected void Start()
        {
            base.Start();
            // Items are laid out only when none were added through AddElementToList.
            // SplitListItems runs again in every case, so listObjects and the limits match the
            // current children.
            if (listChildCounts >= 1)
            {
                if (buildList)
                {
                    GetListParameters();
                    SplitListItems();

                    counter = 0;
                    BuildList();
                }
                SplitListItems();
            }
        }

        protected void OnEnable()
        {
            base.OnEnable();
        }

        protected void OnDisable()
        {
            base.OnDisable();
        }

        /// <summary>
        /// Example: rowSize.x 4 and gap 1.5 put five items at 0, -5.5, -11, -16.5 and -22.
        /// </summary>
        protected override void BuildList()
        {
            float size = rowSize.x;
            for (int i = 0; i < listObjects.Length; i++)
            {
                listObjects[i].transform.localPosition = new Vector3(counter, 0, -1);
                counter -= (size + rowsDifference);
            }
        }

        protected override void ChangePositionOnPanned()
        {
            if (allowToMoveList)
            {
                ListObject.transform.localPosition += new Vector3(panGesture.LocalDeltaPosition.x, 0, 0);
                CheckListPosition();
            }
        }

        protected void RefreshListParameters()
        {
            base.RefreshListParameters();
            GetListParameters();
        }

        /// <summary>
        /// Same example: itemWidth 5.5 and listWidth 5*5.5-1.5 = 26. A collider wider than that
        /// turns panning off.
        /// </summary>
        protected void GetListParameters()
        {
            itemWidth = rowSize.x + rowsDifference;
            listWidth = (listChildCounts * itemWidth) - rowsDifference;

            if (ColliderSize.x > listWidth)
            {
                allowToMoveList = false;
            }
            else
            {
                allowToMoveList = true;
            }
        }

        /// <summary>
        /// The array is rebuilt from child order, so recycled positions are tracked by index, not
        /// by x.
        /// </summary>
        protected void SplitListItems()
        {            
            if (listChildCounts > 0)
            {
                listObjects = new GameObject[listChildCounts];

                for (int i = 0; i < listChildCounts; i++)
                {
                    listObjects[i] = ListObject.gameObject.transform.GetChild(i).gameObject;
                }
                SetListPosition();
            }
        }

        /// <summary>
        /// When the list is at least as wide as the screen, it is shifted right by one itemWidth.
        /// The limits sit half an item on either side: at x = 5.5 they are 2.75 and 8.25.
        /// moveTargetLeft takes the x of index 0, the item with the greatest x, and moveTargetRight
        /// takes the x of the last index, the item with the smallest x.
        /// </summary>
        private void SetListPosition()
        {
            if (screenWidth <= listWidth)
            {
                ListObject.transform.localPosition = new Vector3(itemWidth, ListObject.transform.localPosition.y, -1);
            }
            
            listDifference = itemWidth / 2;

            leftListLimit = ListObject.transform.localPosition.x - listDifference;
            rightListLimit = ListObject.transform.localPosition.x + listDifference;

            moveTargetLeft = listObjects[0].transform.localPosition.x;
            moveTargetRight = listObjects[listChildCounts - 1].transform.localPosition.x;
        }

        /// <summary>
        /// Moves at most one item per call, so a jump of several items needs several calls;
        /// DumpOnEnd calls it every frame.
        /// </summary>
        public void CheckListPosition()
        {
            // Example with the values above: once x drops below 2.75, item 4 moves from -22 to 0 +
            // 5.5 = 5.5. The limits become -2.75 and 4.125, moveTargetRight becomes item 3's
            // -16.5, and rightCounter becomes 2.
            if (ListObject.transform.localPosition.x < leftListLimit)
            {
                // Wraps the counter once every item has been moved, so moving restarts from the
                // last index.
                if (rightCounter > listChildCounts)
                {
                    rightCounter = 1;
                }

                leftCounter = listChildCounts - rightCounter;
                listObjects[listChildCounts - rightCounter].transform.localPosition = new Vector3(moveTargetLeft + itemWidth, listObjects[listChildCounts - rightCounter].transform.localPosition.y, -1);
                
                moveTargetLeft = listObjects[listChildCounts - rightCounter].transform.localPosition.x;

                rightListLimit = (leftListLimit + (listDifference / 2));
                leftListLimit -= itemWidth;

                if (rightCounter == listChildCounts)
                {
                    moveTargetRight = listObjects[listChildCounts - 1].transform.localPosition.x;
                }
                else
                {
                    moveTargetRight = listObjects[(listChildCounts - 1) - rightCounter].transform.localPosition.x;
                }

                rightCounter++;
            }
            else if (ListObject.transform.localPosition.x > rightListLimit)
            {

                // Mirror of the branch above: the item at leftCounter moves one itemWidth to the
                // left of the current leftmost item.
                if (leftCounter == listChildCounts)
                {
                    leftCounter = 0;
                }

                rightCounter = listChildCounts - leftCounter;
                listObjects[leftCounter].transform.localPosition = new Vector3(moveTargetRight - itemWidth, listObjects[leftCounter].transform.localPosition.y, -1);

                moveTargetRight = listObjects[leftCounter].transform.localPosition.x;

                leftListLimit = rightListLimit - (listDifference / 2);
                rightListLimit += itemWidth;

                if (leftCounter == listChildCounts - 1)
                {
                    moveTargetLeft = listObjects[0].transform.localPosition.x;
                }
                else
                {
                    moveTargetLeft = listObjects[leftCounter + 1].transform.localPosition.x;
                }

                leftCounter++;
            }
        }

        /// <summary>
        /// Started and stopped by name through StartCoroutine and StopCoroutine in the base class,
        /// so renaming it breaks them. The target is the current x plus LocDeltaPosition times
        /// movingSpeed: a delta of 0.4 at speed 5 carries it 2 units further. Each frame it closes
        /// a Time.deltaTime * dumpTimeMultiplier share of the gap and stops within 0.5 units.
        /// </summary>
        protected override IEnumerator DumpOnEnd()
        {
            if (allowToMoveList)
            {
                float posY = ListObject.transform.localPosition.y;
                bool running = true;
                bool stop = true;
                float destinationPosX = ListObject.transform.localPosition.x + (LocDeltaPosition * movingSpeed);

                while (running)
                {
                    CheckListPosition();
                    stop = true;

                    float posX = Mathf.Lerp(ListObject.transform.localPosition.x, destinationPosX, Time.deltaTime * dumpTimeMultiplier);
                    ListObject.transform.localPosition = new Vector3(posX, posY, -1);

                    if (Mathf.Abs(destinationPosX - ListObject.transform.localPosition.x) < 0.5 && stop)
                    {
                        running = false;
                    }
                    yield return new WaitForEndOfFrame();
                }
                if(onDumpEnd != null)
                {
                    onDumpEnd();
                }
                yield return 0;
            }
        }

        /// <summary>
        /// Starts a new copy of itself for each step instead of looping, and starts DumpOnEnd by
        /// name once its count runs out.
        /// </summary>
        protected IEnumerator MoveListCou(float distance)
        {
            yield return 0;
            if (n > 0)
            {
                float posX = Mathf.Lerp(ListObject.transform.localPosition.x, ListObject.transform.localPosition.x + distance/n, Time.deltaTime * dumpTimeMultiplier * 2);
                ListObject.transform.localPosition = new Vector3(posX, ListObject.transform.localPosition.y, -1);
                n--;

                StartCoroutine(MoveListCou(distance));
            } else
            {
                StartCoroutine("DumpOnEnd");
            }
        }
    }
}
