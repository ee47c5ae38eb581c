/*
 * Each frame sets the helper's animator integer stand_sit to 1 when the current stage's needs are
 * met and to -1 otherwise. The needs check compares the level's resources and inventory with the
 * stage's required resources and objects.
 */
using UnityEngine;

namespace game
{
    public class CNPCAnimation : MonoBehaviour
    {
        Animator NPCAnimator;

        CObjectConfig NPCconfig;

        CUniversalObject NPC;

        void Start()
        {
            NPCAnimator = CommonIncludes.getChildGameObject(gameObject, "image").GetComponent<Animator>();
            NPC = gameObject.GetComponent<CUniversalObject>();
            NPCconfig = NPC.config;
        }

        void Update()
        {
            if (enoughResources())
            {
                NPCAnimator.SetInteger("stand_sit", 1);
            }
            else
            {
                NPCAnimator.SetInteger("stand_sit", -1);
            }
        }

        private bool enoughResources()
        {
            // A positive marker state counts as enough, whatever the resources.
            if (NPC.getVMarkerState()> 0)
                return true;

            if (NPCconfig.current_stage < 0)
                return false;
            
            CResource resources = NPCconfig.getCurrentStage().need.need_res;

            if (!CLevelController.Instance.getResource().isLargerThan(resources))
                return false;

            foreach (CObjectCount need in NPCconfig.getCurrentStage().need.need_object)
            {
                if (CLevelController.Instance.getInventoryObjectCount(need.object_name) < need.count)
                    return false;
            }

            // A stage that asks for no resources and no objects counts as not enough, so having
            // nothing to supply never yields 1.
            if (resources.food + resources.gold + resources.wood + resources.repute == 0 && NPCconfig.getCurrentStage().need.need_object.Count == 0)
                return false;

            return true;
        }
    }
}
