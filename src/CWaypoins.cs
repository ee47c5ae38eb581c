/*
 * Holds the level's waypoint graph and finds routes across it. When enabled, it copies the points
 * of a Graf component on the same object into Point entries and links each edge both ways, then
 * publishes itself as Instance. getPath runs a breadth-first search from the destination back to
 * the start and walks the parent links to build the route. If that route passes a dangerous point,
 * it searches again around danger and keeps the safer route when one exists. isRoadDanger,
 * getNearPoint and getPoint are lookups on the same list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace game
{
    public class CWaypoins : MonoBehaviour
    {
        public List<Point> points = new List<Point>();

        public static CWaypoins Instance { get; private set; }

        private void OnEnable()
        {
            // Clearing first keeps a second enable from appending another copy of the graph.
            points.Clear();
            Instance = this;
            // Without a Graf component the list stays empty, so getNearPoint returns -1 and
            // getPoint returns null.
            if (gameObject.GetComponent<Graf>())
            {
                Graf graph = gameObject.GetComponent<Graf>();
                for (int i = 0; i < graph.points.Count; i++)
                {
                    Point p = new Point(graph.points[i], i);
                    points.Add(p);
                }
                // Each edge is added to both endpoints, so the graph is undirected. An edge listed
                // twice gives duplicate children, which the search passes over because visited
                // points are not queued again.
                for (int i = 0; i < graph.edges.Count; i++)
                {
                    int start = graph.edges[i].start;
                    int end = graph.edges[i].end;
                    points[start].childs.Add(points[end]);
                    points[end].childs.Add(points[start]);
                }
            }
        }

        /// <summary>
        /// Breadth-first search from point from, one level per outer pass. It stops once point to
        /// is seen as a child and leaves search_parent links that lead each reached point one step
        /// back toward from. search_type holds the depth, with -1 meaning unvisited. With first
        /// false, dangerous children are never entered, but the goal is still accepted when
        /// dangerous because it is tested before the danger check. Indices at or above Count, or a
        /// level that adds nothing new, give false.
        /// </summary>
        private bool readWay(int from, int to, bool first)
        {
            if (from >= points.Count || to >= points.Count)
                return false;
            int depth = 0; //глубина, на которой находимся сейчас
            int child_depth; //глубина соседа
            bool finish = false;
            List<Point> queue = new List<Point>();
            List<Point> newQueue = new List<Point>();
            foreach(Point p in points){
                p.search_type = -1;
            }
            // The root counts as visited, so a search that is not looking for it never queues it
            // again.
            points[from].search_type = depth;
            queue.Add(points[from]);
            newQueue.Clear();
            while (!finish)
            {
                for (int i = 0; i < queue.Count && !finish; i++)
                {
                    for (int j = 0; j < queue[i].childs.Count && !finish; j++)
                    {
                        if (queue[i].childs[j] == points[to])
                        {
                            finish = true;
                        } else if (queue[i].childs[j].isDanger() && !first)
                        {
                            continue;
                        }
                        child_depth = queue[i].childs[j].search_type;
                        // Once the goal is seen, finish forces its parent and depth to be set even
                        // when it is already marked, as the root is when a point searches for
                        // itself. The loop conditions then stop at once.
                        if (child_depth == -1 || finish)
                        {
                            queue[i].childs[j].search_parent = queue[i];
                            queue[i].childs[j].search_type = depth + 1;
                            newQueue.Add(queue[i].childs[j]);
                        }
                    }
                }
                if (newQueue.Count == 0)
                {
                    return false;
                }
                // The two lists are swapped rather than reallocated. The old level is cleared and
                // reused for the next one.
                List<Point> temp = queue;
                queue = newQueue;
                newQueue = temp;
                newQueue.Clear();
                depth++;
            }
            return true;
        }

        /// <summary>
        /// The search runs from to toward from, so following search_parent from the start leads
        /// straight to the destination and the list comes out in travel order. Example with edges
        /// 0-1, 1-2, 0-3, 3-2 listed in that order and point 1 dangerous: getPath(0, 2) first finds
        /// 0, 1, 2. The danger at 1 triggers a second search that skips 1 and yields 0, 3, 2. If no
        /// danger-free route exists, the first route is returned.
        /// </summary>
        public List<int> getPath(int from, int to)
        {
            bool haveDanger = false;
            List<int> answer = new List<int>();
            // Search marks are reset but search_parent links are not, so without a route the
            // walk below would follow links left by an earlier search.
            if (!readWay(to, from, true))
                return null;
            answer.Add(points[from].point_number);
            // From a point to itself the path is that point twice.
            Point start = from == to ? points[to] : points[from].search_parent;  
            while (start != points[to])
            {
                if(start == null){
                    return null;
                }
                // Only intermediate points are tested, because the start is added before the loop
                // and the destination ends it.
                if (start.isDanger())
                {
                    haveDanger = true;
                }
                answer.Add(start.point_number);
                start = start.search_parent;
            }
            answer.Add(start.point_number);
            if (!haveDanger)
            {
                return answer;
            }
            // The second search rewrites the parent links of every point it reaches, including the
            // start, so the walk below follows the danger-free route.
            bool correctRoad = readWay(to, from, false);
            if(!correctRoad){
                return answer;
            }
            answer.Clear();
            answer.Add(points[from].point_number);
            start = points[from].search_parent;
            while (start != points[to])
            {
                if (start == null)
                {
                    return null;
                }
                answer.Add(start.point_number);
                start = start.search_parent;
            }
            answer.Add(start.point_number);
            return answer;
        }

        /// <summary>
        /// Возвращает точку на которой есть опасность
        /// </summary>
        public int isRoadDanger(int from, int to)
        {
            // getPath already prefers a danger-free route, so a result other than -1 means the
            // search that avoids danger found none. The returned value is used as an index into
            // points, which relies on point_number matching list position.
            List<int> way = getPath(from, to);
            // The first and last entries are the endpoints themselves, so only intermediate points
            // count as danger; no route (null) has none.
            for (int i = 1; way != null && i < way.Count - 1; i++)
            {
                if (points[way[i]].isDanger())
                {
                    return way[i];
                }
            }
            return -1;
        }

        /// <summary>
        /// Nearest point by distance in the x-y plane, with z ignored. The comparison is &lt;=, so
        /// on a tie the later index wins: with points at (0,0) and (2,0) and vec (1,0), both are 1
        /// away and index 1 is returned.
        /// </summary>
        public int getNearPoint(Vector3 vec)
        {
            if (points.Count == 0)
                return -1;
            int answer = 0;
            float dist, mindist;
            float y, x;
            y = points[0].position.y - vec.y;
            x = points[0].position.x - vec.x;
            dist = mindist = Mathf.Sqrt(y * y + x * x);
            for (int i = 0; i < points.Count; i++)
            {
                y = points[i].position.y - vec.y;
                x = points[i].position.x - vec.x;
                dist = Mathf.Sqrt(y * y + x * x);
                if (dist <= mindist)
                {
                    answer = i;
                    mindist = dist;
                }
            }
            return answer;
        }

        public Point getPoint(int ind)
        {
            // Out-of-range indices, including the -1 from getNearPoint on an empty list, give null
            // instead of throwing.
            if(ind < 0 || ind >= points.Count)
            {
                return null;
            }
            return points[ind];
        }



        // Update is called once per frame
        void Update()
        {

        }
    }
}
