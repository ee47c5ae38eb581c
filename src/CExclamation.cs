/*
 * Each frame the script works out whether the parent object's current stage is ready, and on the
 * frame that answer turns from false to true it restarts a fade-out of its own sprite and replays
 * the particle flash if one is attached. isStillEnoughResources is the edge flag, so the fade
 * starts again only after readiness has gone false and then come back. Readiness comes from
 * enoughResources, which uses one of two tests depending on whether stageNumbers has entries.
 */
using UnityEngine;
namespace game{
/// <summary>
/// Экскламатион   Скрипт у музыкальных здания
/// показывать анимацию восклицательного знака, если здание в ожидании 
/// </summary>
public class CExclamation : MonoBehaviour
{
    public float showTime = 3f;
	public float[] stageNumbers;
    private float timeToEnd = -1;
    private bool isStillEnoughResources;
    private CObjectConfig config;
    private SpriteRenderer exclamationRenderer;
    private ParticleSystem flash;
	// Use this for initialization
	void Start ()
	{
		exclamationRenderer = gameObject.GetComponent<SpriteRenderer>();
		// The sign starts fully transparent, so it shows only after the first ready edge.
		exclamationRenderer.color = new Color(1f, 1f, 1f, 0f);
		config = gameObject.GetComponentInParent<CUniversalObject>().config;
        flash = gameObject.GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (timeToEnd > 0f)
        {
            timeToEnd -= Time.deltaTime;
			// Alpha is the remaining time. With showTime 3, alpha stays at 1 or above for two
			// seconds, then falls from 1 to 0 over the last second.
			exclamationRenderer.color = new Color (1f, 1f, 1f, timeToEnd);
        }
        
		if (enoughResources())
		{
			if (!isStillEnoughResources)
			{
				timeToEnd = showTime;
                if (flash)
                {
                    flash.Clear();
                    flash.Play();
                }
                isStillEnoughResources = true;
			}
		}
		else
		{
			isStillEnoughResources = false;
		}
	}

	private bool enoughResources()
	{
		// When stage numbers are listed, readiness means only that the current stage is one of
		// them, and costs are ignored.
		if (stageNumbers.Length > 0)
		{
			foreach (float stageNumber in stageNumbers)
			{
				if (stageNumber == config.current_stage)
				{
					return true;
				}

			}

            return false;
		}
		else
		{
			// A negative stage is checked first, so getCurrentStage is never reached for it.
			if (config.current_stage < 0)
			{
				return false;
			}
			CResource resources = config.getCurrentStage().need.need_res;
			if (!CLevelController.Instance.getResource().isLargerThan(resources)){
				return false;
			}
			foreach (CObjectCount need in config.getCurrentStage().need.need_object)
			{
				if (CLevelController.Instance.getInventoryObjectCount(need.object_name) < need.count)
				{
					return false;
				}
			}
			// A stage that needs no resources and no objects counts as not ready, so no
			// exclamation appears for free stages.
			if (resources.food + resources.gold + resources.wood + resources.repute == 0 &&
				config.getCurrentStage().need.need_object.Count == 0)
			{
				return false;
			}
			return true;
		}

    }
}
}
