/*
 * Tracks which workers and heroes stand inside the slow_zone collider and calls
 * CUnitController.slowUnit with true once when a unit enters and with false once when it leaves.
 * While the ground_image renderer is enabled the effect is off, so every tracked unit is released
 * and the list is emptied.
 */
using UnityEngine;
using System.Collections.Generic;

namespace game {
	public class CSlowEffect : MonoBehaviour {

		/// <summary>
		/// Units currently flagged with slowUnit(unit, true); checking membership keeps the enter
		/// and leave calls from repeating every frame.
		/// </summary>
		private List<GameObject> slow_units;
		
		private PolygonCollider2D zone;

		private SpriteRenderer img;
		
		// Use this for initialization
		void Start () {
			slow_units = new List<GameObject>();
			zone = CommonIncludes.getChildGameObject(gameObject, "slow_zone").GetComponent<PolygonCollider2D>();
			img = CommonIncludes.getChildGameObject(gameObject, "ground_image").GetComponent<SpriteRenderer>();
			gameObject.GetComponent<CUniversalObject>().config.arr_stage[1].stage_time = 100;
		}
		
		// Update is called once per frame
		void Update () {
			if(img.enabled) {
				foreach(var unit in slow_units) {
					CUnitController.Instance.slowUnit(unit, false);
				}
				slow_units.Clear();
				return;
			}
			
			foreach(var worker in CUnitController.Instance.workers) {
				var unit_pos = worker.gameObject.transform.position;
				// Copying the bounds' z makes the containment test depend on x and y alone; bounds
				// is the axis-aligned box around the polygon, not its outline.
				unit_pos.z = zone.bounds.center.z;
				if(zone.bounds.Contains(unit_pos)) {
					if(!slow_units.Contains(worker.gameObject)) {
						slow_units.Add(worker.gameObject);
						CUnitController.Instance.slowUnit(worker.gameObject, true);
					}
				} else {
					if(slow_units.Contains(worker.gameObject)) {
						slow_units.Remove(worker.gameObject);
						CUnitController.Instance.slowUnit(worker.gameObject, false);
					}
				}
			}

			foreach (var hero in CUnitController.Instance.heroes) {
				var unit_pos = hero.gameObject.transform.position;
				unit_pos.z = zone.bounds.center.z;
				if (zone.bounds.Contains(unit_pos)) {
					if (!slow_units.Contains(hero.gameObject)) {
						slow_units.Add(hero.gameObject);
						CUnitController.Instance.slowUnit(hero.gameObject, true);
					}
				} else {
					if (slow_units.Contains(hero.gameObject)) {
						slow_units.Remove(hero.gameObject);
						CUnitController.Instance.slowUnit(hero.gameObject, false);
					}
				}
			}
		}
	}
}
