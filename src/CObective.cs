/*
 * Serializable description of one level objective: either object_count objects of object_name at
 * object_stage, or inventory_count of inventory_name. dict_text, ready and current_count are
 * filled in and updated while the level runs.
 */
using System;

namespace game
{
    [Serializable]
    public class CObective
    {
        public string object_name;
        public int object_stage;
        public int object_count;

        public string inventory_name;
        public int inventory_count;

        public string dict_text;

        public bool ready;

        public int current_count;

        public CObective()
        {
            object_name = String.Empty;
            object_stage = -1;
            object_count = 0;
            inventory_name = String.Empty;
            inventory_count = 0;
            dict_text = String.Empty;
            ready = false;
            current_count = 0;
        }
    }

}
