/*
 * Stores a small undirected graph as a list of points and a list of edges that refer to points by
 * index. Edges are stored with the smaller index first, which lets Eqval compare them regardless
 * of direction. addNewEdge ignores duplicates, and deletePoint keeps the remaining edge indices
 * valid after the point list shifts.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace game
{
    [Serializable]
    public struct Edge
    {
        public int start;
        public int end;

        /// <summary>
        /// Orders the ends so start &lt;= end; Edge(5,2) stores start 2, end 5, and Edge(3,3)
        /// stores both as 3.
        /// </summary>
        public Edge(int s, int e)
        {
            if(s < e)
            {
                start = s; end = e;
            }
            else
            {
                start = e; end = s;
            }
        }
        
        /// <summary>
        /// Equal when both ends match in either order, so (2,5) equals (5,2) even if one was built
        /// without the constructor.
        /// </summary>
        public bool Eqval(Edge other)
        {
            if (this.end != other.end)
            {
                if (this.start != other.end) return false;
                if (this.end != other.start) return false;
            }
            else if (this.start != other.start) return false;
            return true;
        }

        /// <summary>
        /// True when either end lies outside the half-open range [min, max), such as an index not
        /// below the point count.
        /// </summary>
        public bool outOfRange(int min, int max)
        {
            if (this.start < min)   return true;
            if (this.start >= max)  return true;
            if (this.end < min)     return true;
            if (this.end >= max)    return true;
            return false;
        }
    }

    public class Graf : MonoBehaviour
    {
        public List<Vector3> points = new List<Vector3>();
        public List<Edge> edges = new List<Edge>();

        /// <summary>
        /// Linear scan; an edge already present in either direction is not added again.
        /// </summary>
        public void addNewEdge(Edge e)
        {
            foreach(Edge edge in edges)
            {
                if(edge.Eqval(e))
                {
                    return;
                }
            }
            edges.Add(e);
        }
        
        /// <summary>
        /// Out-of-range indices are ignored. Edges touching the point are removed, with i stepped
        /// back so that no entry is skipped after RemoveAt. Higher indices drop by one: with points
        /// 0..3 and edges (0,2),(1,3), deleting 1 leaves (0,1). start stays at most end, because
        /// whenever start is decremented end is too.
        /// </summary>
        public void deletePoint(int index)
        {
            if (index >= points.Count)  return;
            if (index < 0)              return;
            points.RemoveAt(index);
            for (int i = 0; i < edges.Count; ++i )
            {
                if(edges[i].start == index || edges[i].end == index)
                {
                    edges.RemoveAt(i);
                    --i;
                }
                else
                {
                    Edge edge = edges[i];
                    if (edge.start > index)     edge.start--;
                    if (edge.end > index)       edge.end--;
                    edges[i] = edge;
                }
            }
        }
        
        /// <summary>
        /// Removes only the first matching edge.
        /// </summary>
        public void deleteEdge(Edge edge)
        {
            for (int i = 0; i < edges.Count; ++i)
            {
                if (edges[i].Eqval(edge))
                {
                    edges.RemoveAt(i);
                    return;
                }
            }
        }
    }
}
