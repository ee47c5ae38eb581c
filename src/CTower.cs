/*
 * Fires one reusable bullet sprite at enemies. Start caches the bullet child and its starting
 * world position, sets up a non-looping sound and launches blast. blast asks CEnemyController for
 * a free enemy whose weather matches the current stage, then runs bulletFly to completion before
 * it checks again. Only one bullet exists, so shots never overlap; with the defaults a shot cycle
 * lasts at least 7 + 1.5 + 0.5 = 9 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace game {
	public class CTower : MonoBehaviour {

		private GameObject bullet;

		private Vector3 bullet_start_pos;
		
		public float cd_timer = 1.5f;
		
		public float bullet_timer = 7f;

		public float wait_timer = 0.5f;

		private AudioSource audio;
		
		// Use this for initialization
		void Start () {
			bullet = CommonIncludes.getChildGameObject(gameObject, "bullet");
			bullet_start_pos = bullet.transform.position;
			audio = gameObject.AddComponent<AudioSource> ();
			audio.loop = false;
			audio.clip = Resources.Load("Fireball_Hit") as AudioClip;
			if(CSoundManager.Instance) audio.volume = CSoundManager.Instance.sound_volume;
			StartCoroutine(blast());
		}
		
		// Update is called once per frame
		void Update () {
		
		}
		
		/// <summary>
		/// Endless loop: polls every wait_timer seconds and, after a shot, waits for the single
		/// bullet's flight and cd_timer more before the next poll.
		/// </summary>
		IEnumerator blast() {
			var conf = gameObject.GetComponent<CUniversalObject>().config;
			while(true) {
				if(gameObject.GetComponent<CUniversalObject>().is_object_work && conf.getCurrentStage().stage_name == "work_stage") {
					var enemy = CEnemyController.Instance.getFreeEnemy();
					if (enemy && enemy.weather == conf.getCurrentStage().weather) {
						audio.Play();
						enemy.setWeather();
						yield return StartCoroutine(bulletFly(enemy));
						yield return new WaitForSeconds(cd_timer);
					}
				}
				yield return new WaitForSeconds(wait_timer );
			}
		}
		
		
		IEnumerator bulletFly(CEnemy enemy) {
			var elapsed_time = 0f;
			// The target position is taken once at launch, so the bullet flies to where the enemy
			// stood then. Lerp clamps the fraction at 1, so with bullet_timer 7 the bullet is
			// halfway after 3.5 s and ends exactly on the target.
			var enemy_pos = enemy.gameObject.transform.position;
			enemy_pos.z = bullet_start_pos.z;

			bullet.GetComponent<SpriteRenderer>().enabled = true;
			while(elapsed_time < bullet_timer) {
				elapsed_time += Time.deltaTime;
				bullet.transform.position = Vector3.Lerp(bullet_start_pos, enemy_pos, elapsed_time / bullet_timer);
				yield return new WaitForEndOfFrame();
			}
			enemy.deathEnemy();
			bullet.GetComponent<SpriteRenderer>().enabled = false;
			yield break;
		}
	}
}
