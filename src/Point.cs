/*
 * A waypoint graph node that holds a position, a number, linked child points, two danger flags and
 * two fields for graph search. Direct (super) danger overrides plain danger.
 */
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class Point
    {
        public Vector3 position;
        public List<Point> childs;
        public int point_number;
        private bool danger, super_danger;
        public int search_type;
        public Point search_parent;

        public Point()
        {
            position = new Vector3(0, 0, 0);
            point_number = 0;
            danger = false;
            super_danger = false;
            this.search_type = 0;
            this.search_parent = null;
            childs = new List<Point>();
        }

        public Point(Vector3 pos, int number)
        {
            position = pos;
            point_number = number;
            danger = false;
            super_danger = false;
            this.search_type = 0;
            this.search_parent = null;
            childs = new List<Point>();
        }

        /// <summary>
        /// True for a point with zero or one child.
        /// </summary>
        public bool isLeafNode()
        {
           return childs.Count <= 1;
        }

        /// <summary>
        /// Dangerous if either flag is set.
        /// </summary>
        public bool isDanger()
        {
            return danger | super_danger;
        }

        public void setDanger(bool b)
        {
            // Plain danger cannot be cleared while super danger is set; only setSuperDanger(false)
            // clears both.
            danger = b | super_danger;
        }

        // опасность напрямую
        public void setSuperDanger(bool b)
        {
            super_danger = b;
            danger = b;
        }
    }
}
