using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace game
{
	/// <summary>
	/// The level's skill panel. At Start the CSkillButtons below it are given the skills of
	/// CLevelConfig.skills in order, one each, with their sprites, reload time and useSkill, and
	/// start their cooldown; buttons left over are hidden, and skills past the last button are left
	/// out. A skill whose effect lasts keeps it for skill_time seconds of level time.
	/// </summary>
	public class CSkillPanel : MonoBehaviour
	{
		/// <summary>
		/// Seconds that the fast speed, the frozen level timer and the magick worker last.
		/// </summary>
		public float skill_time = 10f;

		private Dictionary<string, CSkillButton> skill_buttons = new Dictionary<string, CSkillButton>();

		void Start()
		{
			List<CLevelConfig.Skill> skills = CLevelConfig.Instance ? CLevelConfig.Instance.skills : new List<CLevelConfig.Skill>();
			CSkillButton[] buttons = GetComponentsInChildren<CSkillButton>(true);
			for (int i = 0; i < buttons.Length; i++)
			{
				if (i >= skills.Count)
				{
					buttons[i].gameObject.SetActive(false);
					continue;
				}
				// The function name is the skill's enum name; its sprites are that name in lower
				// case, e.g. "e_skill_freeze" and "e_skill_freeze_inactive".
				string skill_name = skills[i].skill.ToString();
				Sprite active_sprite = Resources.Load<Sprite>(skill_name.ToLowerInvariant());
				Sprite inactive_sprite = Resources.Load<Sprite>(skill_name.ToLowerInvariant() + "_inactive");
				buttons[i].setParametrs(active_sprite, inactive_sprite, useSkill, skill_name, skills[i].reloadTime);
				// The button's Awake leaves its timer stopped; this starts the first cooldown.
				buttons[i].isTimerActive = true;
				skill_buttons[skill_name] = buttons[i];
			}
		}

		/// <summary>
		/// The SkillDelegate of every button: runs the skill named f_name, an E_SKILL_TYPE name.
		/// </summary>
		public void useSkill(string f_name)
		{
			switch ((E_SKILL_TYPE)System.Enum.Parse(typeof(E_SKILL_TYPE), f_name))
			{
				case E_SKILL_TYPE.E_SKILL_FAST_SPEED:
					StartCoroutine(fastSpeed());
					break;
				case E_SKILL_TYPE.E_SKILL_FREEZE:
					StartCoroutine(freezeTimer());
					break;
				case E_SKILL_TYPE.E_SKILL_RANDOM_RES:
					CLevelController.Instance.addRandomRes(skill_buttons[f_name].transform.position);
					break;
				case E_SKILL_TYPE.E_SKILL_PLUS_WORKER:
					StartCoroutine(magickWorker());
					break;
				case E_SKILL_TYPE.E_SKILL_MORE_RES_FOOD:
					addResource(RESOURCE_TYPE.E_FOOD);
					break;
				case E_SKILL_TYPE.E_SKILL_MORE_RES_WOOD:
					addResource(RESOURCE_TYPE.E_WOOD);
					break;
				case E_SKILL_TYPE.E_SKILL_MORE_RES_GOLD:
					addResource(RESOURCE_TYPE.E_GOLD);
					break;
				case E_SKILL_TYPE.E_SKILL_MORE_RES_REPUTE:
					addResource(RESOURCE_TYPE.E_REPUTE);
					break;
			}
		}

		/// <summary>
		/// The amount rule of CLevelController.addRandomRes: 20 to 45 in steps of 5.
		/// </summary>
		private void addResource(RESOURCE_TYPE type)
		{
			CLevelController.Instance.addResourceByType(type, Random.Range(0, 6) * 5 + 20);
		}

		private IEnumerator fastSpeed()
		{
			CUnitController.Instance.speedUp(true);
			yield return new WaitForSeconds(skill_time);
			CUnitController.Instance.speedUp(false);
		}

		private IEnumerator freezeTimer()
		{
			StartCoroutine(CLevelTiming.Instance.setFreezePause(true));
			yield return new WaitForSeconds(skill_time);
			StartCoroutine(CLevelTiming.Instance.setFreezePause(false));
		}

		private IEnumerator magickWorker()
		{
			CUnitController.Instance.addMagickWorker();
			yield return new WaitForSeconds(skill_time);
			CUnitController.Instance.remMagickWorker();
		}
	}
}
