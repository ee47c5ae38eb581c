/*
 * Tracks the level's objectives and shows the unfinished ones on screen. Start takes the objective
 * list from CLevelConfig and turns each dict_text key into localized text. Update recounts every
 * unfinished objective through CLevelController and reports completion once all are ready. OnGUI
 * writes the remaining objectives into the text slots.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace game
{
    public class CObjectivesController : MonoBehaviour
    {
        public List<CObective> objectives;
        public List<Text> objectives_text;


        // Use this for initialization
        void Start()
        {
            if (CLevelConfig.Instance)
            {
                objectives = CLevelConfig.Instance.objectives;
            }

            if (objectives != null)
            {
                foreach (CObective objective in objectives)
                {
                    // dict_text holds a lookup key before this line and the displayed text after
                    // it.
                    objective.dict_text = TextReplaceController.instance.getTextByKey(objective.dict_text);
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            foreach (CObective objective in objectives)
            {
                // Once an objective is ready it is never checked again, so losing objects later
                // does not undo it.
                if (!objective.ready)
                {
                    if (objective.object_name != String.Empty)
                    {
                        int _count = CLevelController.Instance.getObjectCount(objective.object_name, objective.object_stage);
                        // current_count is how many are still missing: needing 5 with 2 present
                        // gives 3, and it drops to zero or below once the goal is met.
                        objective.current_count = objective.object_count - _count;
                        if (objective.object_count <= _count)
                            objective.ready = true;
                    }
                    else
                        if (objective.inventory_name != String.Empty)
                    {
                        int _count = CLevelController.Instance.getInventoryObjectCount(objective.inventory_name);
                        objective.current_count = objective.inventory_count - _count;
                        if (objective.inventory_count <= _count)
                            objective.ready = true;
                    }
                    else
                    {
                        // An objective that names neither an object nor an inventory item is
                        // complete at once.
                        objective.ready = true;
                    }
                }

            }
            if (isLevelComplete())
            {
                // This call repeats on every frame after completion.
                CLevelController.Instance.setLevelComplete();
            }
        }

        void OnGUI()
        {
            int num = 0;
            for (int i = 0; i < objectives.Count; i++)
            {
                if (!objectives[i].ready)
                    if (num < objectives_text.Count)
                    {
                        // #p in the text becomes the remaining count. Finished objectives are
                        // skipped, so later ones move up into the freed slots.
                        objectives_text[num].text = objectives[i].dict_text.Replace("#p", objectives[i].current_count.ToString());
                        num++;
                    }
            }
            // Blanks the slots left over after the unfinished objectives.
            for (; num < objectives_text.Count; num++)
            {
                objectives_text[num].text = String.Empty;
            }
        }

        public int getObjectivesCount()
        {
            return objectives.Count;
        }

        public int getCompleteCount()
        {
            int sum = 0;
            foreach (CObective objective in objectives)
            {
                if (objective.ready)
                    sum++;
            }
            return sum;
        }

        public bool isLevelComplete()
        {
            // With no objectives, 0 >= 0 makes the level complete straight away.
            return getCompleteCount() >= getObjectivesCount();
        }
    }

}
