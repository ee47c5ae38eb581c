/*
 * Counts named achievements during a level in a dictionary that addProgress increases. At the end
 * of the level, saveResults adds the level's resource totals and any first gold medal. It then
 * adds every counter onto the profile property of the same name, picks newly reached medals with
 * considerAwardMedals, and saves the profile. The extra-award and treasure counts from
 * saveLevelArtef reach the profile only if it runs before saveResults.
 */
using UnityEngine;
using System.Collections.Generic;

namespace game{
/// <summary>
/// подсчет всех работ за время игры
/// </summary>
public class CInGameAwards : MonoBehaviour 
{
	/// <summary>
	/// текущие достижения , перенесеннным в Профиль уровня после конца уровня
	/// </summary>
		Dictionary<string,int> level_awards;
		
		/// <summary>
		/// Holds the keys of medals newly earned in this save. considerAwardMedals rebuilds it on
		/// each call.
		/// </summary>
		public List<string> award_medal_image;//should be shown ?
		
		public static CInGameAwards Instance{get;private set;}
		void OnEnable()
		{
			Instance=this;
			award_medal_image=new List<string>();
			// Every enable builds a new dictionary, so all counters restart from zero.
			level_awards=new Dictionary<string, int>(); // инициалиация текущих работ на уровне
			level_awards.Add("food_ready",0);
			level_awards.Add("wood_ready",0);
			level_awards.Add("gold_ready",0);
			level_awards.Add("repute_ready",0);
			level_awards.Add("demon_level_ready",0);
			level_awards.Add("building_ready",0);
			level_awards.Add("dam_ready",0);
			level_awards.Add("craft_ready",0);
			level_awards.Add("treasure_ready",0);
			level_awards.Add("npc_ready",0);
			level_awards.Add("enemy_kill",0);
			level_awards.Add("level_gold_medal",0);
			level_awards.Add("workers_ready",0);
			level_awards.Add("sun_ready",0);
			level_awards.Add("rain_ready",0);
			level_awards.Add("wind_ready",0);
			level_awards.Add("rainbow_ready",0);
			level_awards.Add("wave_ready",0);
			level_awards.Add("moon_ready",0);
			level_awards.Add("bonus_ready",0);
			level_awards.Add("fairy_ready",0);
			
			level_awards.Add("extra_award1",0);
			level_awards.Add("extra_award2",0);
			level_awards.Add("extra_award3",0);
			level_awards.Add("extra_award4",0);
			level_awards.Add("extra_award5",0);
			level_awards.Add("extra_award6",0);

		}
		
		/// <summary>
		/// сохранить резльтаты игры всех работ , которые произошли в игровом врмени и 
		/// перенести в профиль уровня,если надо
		/// </summary>
		public void saveResults()
		{
			// Without a profile, nothing is added, not even the resource totals.
			if(CProfileManager.Instance==null) //не надо ничего сохранять , если текущего Профилья нет
				return;			
			addProgress("food_ready",CLevelController.Instance.all_level_resource.food);
			addProgress("wood_ready",CLevelController.Instance.all_level_resource.wood);
			addProgress("gold_ready",CLevelController.Instance.all_level_resource.gold);
			addProgress("repute_ready",CLevelController.Instance.all_level_resource.repute);
			int current_level=CGameController.Instance.current_level;
			// Gold counts only when the stored medal for this level is below 3, so replaying an
			// already golden level adds nothing. For example, gold on level 150 also adds
			// demon_level_ready.
			if(CLevelTiming.Instance.medal==3 && CProfileManager.Instance.current_profile.getProperty("level"+current_level+"_medal")<3)// выиграл Золодую медаль за игру
			{	addProgress("level_gold_medal",1);
                if (current_level > 100 && current_level < 200) //demon award
                    addProgress("demon_level_ready",1);
            }

            foreach(KeyValuePair<string,int> pair in level_awards)
			{
				// Level counts are added to the profile totals, not written over them. For
				// example, a stored food_ready of 40 plus 25 this level becomes 65.
				CProfileManager.Instance.current_profile.setProperty(pair.Key,CProfileManager.Instance.current_profile.getProperty(pair.Key)+pair.Value);
			}
				considerAwardMedals();
			// This single save also stores the "_is_show" flags set while medals were considered.
			CProfileManager.Instance.saveProfile();
		}
		/// <summary>
		/// добавил достижение from trigger in CUniversalObject
		/// </summary>
		/// <param name="_name">Name.</param>
		/// <param name="_count">Count.</param>
		public void addProgress(string _name, int _count)
		{
			// Names that OnEnable did not register are dropped without effect.
			if(level_awards.ContainsKey(_name))
				level_awards[_name]+=_count;
		}
		
	/// <summary>
	/// признать Артефакт , которые герои нашли на уровнее в конце
	/// </summary>
	/// <returns>The level artef.</returns>
		public string saveLevelArtef()
		{
			if(CProfileManager.Instance==null || CGameController.Instance==null)
				return string.Empty;
			string art=string.Empty;
			// A level maps to an artifact key, to an extra-award counter, or to nothing. Extra
			// awards and unlisted levels leave art empty, so the method returns an empty string.
			switch(CGameController.Instance.current_level)
			{
				case 3:
					art="artef1";
				break;
				case 8:
					art="artef7";
				break;
				case 9:
					art="artef8";
				break;
				
				case 13:
					art="artef2";
				break;
				case 15:
					art="artef3";
				break;
				case 19:
					art="artef5";
				break;
				case 23:
					art="artef6";
				break;

				case 28:
					art="artef4";
				break;

				case 33:
					art="artef9";
				break;
				case 6:
					addProgress("extra_award1",1);
				break;
				case 11:
					addProgress("extra_award2",1);
				break;

				case 16:
					addProgress("extra_award3",1);
				break;

				case 25:
					addProgress("extra_award4",1);
					break;
				
				case 31:
					addProgress("extra_award5",1);
					break;

				case 41:
					addProgress("extra_award6",1);
					break;

			}
			if(art!=string.Empty) //загрузить Артефакт , если его еще нет в профиле
			{
				// An artifact the profile already owns returns empty and adds no treasure
				// progress.
				if(CProfileManager.Instance.current_profile.getProperty(art)!=0)
						return string.Empty;

				addProgress("treasure_ready",1);
				// The artifact flag is saved at once, while the treasure_ready count waits for
				// saveResults.
				CProfileManager.Instance.current_profile.setProperty(art,1);
				CProfileManager.Instance.saveProfile();
			}
				return art;
		}
		
		//if award will change , we should resave our profile data !!!
		/// <summary>
		/// Признать все медали 
		/// </summary>
		private void considerAwardMedals()
		{
			if(CProfileManager.Instance==null)
				return;
			
			if(CAwardLevelsHolder.Instance==null)
				return;

			// The list is cleared before the collector-mode check, so it stays empty when that
			// mode is off.
			award_medal_image.Clear();
			
			if(!CGameController.Instance.COLLECTOR_MODE) //не собираем медали пока в этом режиме
				return;
			
			foreach(KeyValuePair<string,int> pair in level_awards)
			{
				int current_property=CProfileManager.Instance.current_profile.getProperty(pair.Key);
				
				if(pair.Key.Contains("extra"))	//extra award check if we already show you them.
								{
					// An extra award is listed once: the first time its profile count is positive
					// and its "_is_show" flag is still zero.
					if(current_property>0 && CProfileManager.Instance.current_profile.getProperty(pair.Key+"_is_show")==0)
					{
						CProfileManager.Instance.current_profile.setProperty(pair.Key+"_is_show",1);
					award_medal_image.Add(pair.Key);
					}
				}
				else
				
				if(current_property>=CAwardLevelsHolder.Instance.getLevelByName(pair.Key+"_gold"))
				{
					// Only the highest tier reached is considered. Reaching it also marks every
					// lower tier as shown, so those tiers are never listed later. For example,
					// with bronze at 10, silver at 50 and a count of 60, only "_silver" is added,
					// and bronze is flagged as shown.
					if(CProfileManager.Instance.current_profile.getProperty(pair.Key+"_gold_is_show")==0)
					{
								CProfileManager.Instance.current_profile.setProperty(pair.Key+"_gold_is_show",1);
								CProfileManager.Instance.current_profile.setProperty(pair.Key+"_silver_is_show",1);
						CProfileManager.Instance.current_profile.setProperty(pair.Key+"_bronze_is_show",1);
							award_medal_image.Add(pair.Key+"_gold");
					}
				}
				else if(current_property>=CAwardLevelsHolder.Instance.getLevelByName(pair.Key+"_silver"))
				{
					if(CProfileManager.Instance.current_profile.getProperty(pair.Key+"_silver_is_show")==0)
					{
								CProfileManager.Instance.current_profile.setProperty(pair.Key+"_silver_is_show",1);
								CProfileManager.Instance.current_profile.setProperty(pair.Key+"_bronze_is_show",1);
							award_medal_image.Add(pair.Key+"_silver");
					}
				}
				else if(current_property>=CAwardLevelsHolder.Instance.getLevelByName(pair.Key+"_bronze"))
				{
					// Bronze is reached only when neither the gold nor the silver threshold was
					// met.
					if(CProfileManager.Instance.current_profile.getProperty(pair.Key+"_bronze_is_show")==0)
					{
								CProfileManager.Instance.current_profile.setProperty(pair.Key+"_bronze_is_show",1);
							award_medal_image.Add(pair.Key+"_bronze");
					}
				}
			}
		}
}
}
