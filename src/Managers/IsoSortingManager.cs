/*
 * Orders isometric sprites by depth. It collects the IsoObject children of this object and builds,
 * for each one, the list of objects that CompareTo puts behind it. A depth-first topological sort
 * then gives behind objects lower sortingOrder values. UpdateIsoObjectList and TopoSort share one
 * lock over the object list, and GameTimeManager's cycle calls TopoSort.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Melsatra;
using IXNETEC.Services;

namespace IXNETEC.Managers
{
    [ExecuteInEditMode]
    public class IsoSortingManager : MonoBehaviour
    {
        private UserService _UserService;
        public UserService UserService
        {
            get
            {
                if (_UserService == null)
                {
                    _UserService = SC.Resolve<UserService>();
                }

                return _UserService;
            }
        }

        /// <summary>
        /// Running counter for depth values; reset to 0 at the start of each sort and raised by 3
        /// for each visited node.
        /// </summary>
        private int maxDepth = 0;
        private List<IsoObject> _isoObjectList;
        private object _isoLock = new object();

        //called when game started
        //gather all iso objects and sorted in initial state
        public void Init()
        {
            UpdateIsoObjectList();
        }

        //update iso object list if new decoration added
        public void UpdateIsoObjectList()
        {
            lock (_isoLock)
            {
                _isoObjectList = this.GetComponentsInChildren<IsoObject>().ToList();
            }
        }

        //calculate dependencies from iso object given
        public void CalcDependencies(List<IsoObject> isoObjs)
        {
            // Rebuilds BehindObjects from scratch for every non-null node and clears its Visited
            // flag, which visitNode needs before a new sort. Comparison is pairwise, so n objects
            // cost n×n CompareTo calls.
            foreach (IsoObject fromNode in isoObjs)
            {
                if (fromNode == null)
                {
                    continue;
                }

                fromNode.BehindObjects.Clear();

                foreach (IsoObject toNode in isoObjs)
                {
                    if (fromNode == toNode)
                    {
                        continue;
                    }

                    // A result of 1 or more puts toNode into fromNode's BehindObjects, so toNode
                    // is numbered first and gets the lower depth.
                    if (fromNode.CompareTo(toNode) >= 1)
                    {
                        fromNode.BehindObjects.Add(toNode);
                    }
                }

                fromNode.Visited = false;
            }
        }

        public void TopoSort()
        {
            lock (_isoLock)
            {
                this.CalcDependencies(_isoObjectList);

                maxDepth = 0;

                foreach (IsoObject node in _isoObjectList)
                {
                    if (node == null)
                    {
                        continue;
                    }

                    visitNode(node);
                }
            }
        }

        /// <summary>
        /// Depth-first: every object behind a node is numbered before the node itself, so those
        /// objects get smaller depths. Visited is set before recursing, which stops endless
        /// recursion when the comparisons form a cycle. Example: the first finished node gets depth
        /// 3, with BgSprite at 2, FgSprite at 4 and FgSpriteArr entries at 4, 5 and upward; the
        /// next node gets 6.
        /// </summary>
        private void visitNode(IsoObject node)
        {
            if (node.Visited == false)
            {
                node.Visited = true;

                List<IsoObject> newList = node.BehindObjects.ToList();

                foreach (IsoObject childNode in newList)
                {
                    visitNode(childNode);
                }

                node.Depth = maxDepth = maxDepth + 3;

                if(node.FgSprite != null)
                {
                    node.FgSprite.sortingOrder = node.Depth + 1;
                }

                if(node.FgSpriteArr != null && node.FgSpriteArr.Length > 0)
                {
                    for(int i = 0; i < node.FgSpriteArr.Length; i++)
                    {
                        node.FgSpriteArr[i].sortingOrder = node.Depth + 1 + i;
                    }
                }

                if (node.BgSprite != null)
                {
                    node.BgSprite.sortingOrder = node.Depth - 1;
                }
            }
        }
    }
}
