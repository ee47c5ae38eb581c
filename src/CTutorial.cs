/*
 * Runs a list of tutorial hints strictly in order, one at a time. Each hint waits start_timer
 * seconds, is shown once its start condition holds and is hidden once its finish condition holds,
 * and every hideHint call advances current_hint_index. The shared timer counts first the pre-show
 * delay and then the display duration, and showHint and hideHint both reset it to zero. Nothing
 * advances while a level UI panel is open, and the profile's isShowHint flag only hides the
 * hint_image arrow, not the progress through the list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace game {
  /// <summary>
  /// Configuration for one step. A stage of -1 is passed as is to the level controller's lookups,
  /// and a negative duration means the hint never times out.
  /// </summary>
  [System.Serializable]
  public class TutorialHint {
    public string start_object_name;
    public int start_object_count;
    public CUniversalObject hint_object;
    public RectTransform hint_transform; // for tips in canvas (RectTransform instead of UnityEngine.UI.Image because we need hints on text too)
    public string hint_text;
    public string finish_object_name;
    public int finish_object_count;
    public TutorialArrowType arrow_type;
    public GameObject statick_hint;
    public CUniversalObject hint_static_object;
    public bool hint_to_start_object;
    public float start_timer = 1f;
    public int start_object_stage = -1;
    public Vector3 hint_offset = new Vector3(0f, 0f, 0f);
    public float duration = 1f;
    public int finish_object_stage = -1;
    public bool hide_static_hint = true;
  }

  public class CTutorial : MonoBehaviour {
    public GameObject hint_image;
    public List<TutorialHint> hints;
    private int current_hint_index;
    private bool hint_visible;
    private float timer;

    void Start() {
    }

    void Update() {
      if (CLevelController.Instance.isUIPanelVisible()) {
        return;
      }

      // A click on the visible hint image ends a timed hint early while its timer is below
      // duration. With a negative duration the click only hides the image and leaves the hint
      // active. While a finish_object_name is set the timer stays at zero, so any positive
      // duration lets the click through.
      if (Input.GetMouseButtonDown(0) && hint_image.activeSelf && RectTransformUtility.RectangleContainsScreenPoint(hint_image.GetComponent<RectTransform>(), (Vector2) Input.mousePosition, Camera.main)) {
        if (hints[current_hint_index].duration < 0) {
          hint_image.SetActive(false);
        }
        else if (timer < hints[current_hint_index].duration) {
          hideHint();
        }
      }

      if (CProfileManager.Instance && !CProfileManager.Instance.current_profile.isShowHint) {
        hint_image.SetActive(false);
      }
      if (current_hint_index < hints.Count) {
        var tutorial_hint = hints[current_hint_index];
        if (!hint_visible) {
          if (timer < tutorial_hint.start_timer) {
            timer += Time.deltaTime;
          }
          else {
            // The hint shows when the named object count reaches start_object_count either on the
            // level (at start_object_stage) or in the inventory. For example, a count of 3 with
            // two on the level and three in the inventory shows it. Without a name, the hint shows
            // as soon as its hint_object or hint_transform is active.
            if (hints[current_hint_index].start_object_name != string.Empty) {
              if (tutorial_hint.start_object_count <= CLevelController.Instance.getObjectCount(tutorial_hint.start_object_name, tutorial_hint.start_object_stage)) {
                showHint();
              }
              else if (tutorial_hint.start_object_count <= CLevelController.Instance.getInventoryObjectCount(tutorial_hint.start_object_name)) {
                showHint();
              }
            }
            else {
              if (tutorial_hint.hint_object != null && tutorial_hint.hint_object.gameObject.activeSelf) {
                showHint();
              }
              else if (tutorial_hint.hint_transform != null && tutorial_hint.hint_transform.gameObject.activeSelf) {
                showHint();
              }
            }
          }
        }
        else {
          if (hints[current_hint_index].hint_object != null) {
            // A hint whose target object has reached stage -1 is dropped at once, and the tutorial
            // moves on.
            if (hints[current_hint_index].hint_object.config.current_stage == -1) {
              hideHint();
              return;
            }

            if (hints[current_hint_index].hint_static_object && hints[current_hint_index].hint_static_object.config.current_stage == -1 && hints[current_hint_index].statick_hint) {
              hints[current_hint_index].statick_hint.SetActive(false);
            }
          }

          if (hints[current_hint_index].finish_object_name != string.Empty) {
            if (tutorial_hint.finish_object_count <= CLevelController.Instance.getObjectCount(tutorial_hint.finish_object_name, tutorial_hint.finish_object_stage)) {
              hideHint();
            }
            else if (tutorial_hint.finish_object_count <= CLevelController.Instance.getInventoryObjectCount(tutorial_hint.finish_object_name)) {
              hideHint();
            }
          }
          else {
            // A negative duration with no finish object leaves only the stage -1 check above to
            // end the hint.
            if (tutorial_hint.duration >= 0) {
              if (timer < tutorial_hint.duration) {
                timer += Time.deltaTime;
              }
              else {
                hideHint();
              }
            }
          }
        }
      }
    }

    private void showHint() {
      hint_visible = true;
      if (hints[current_hint_index].statick_hint) {
        if (hints[current_hint_index].hint_static_object) {
          if (hints[current_hint_index].hint_static_object.config.current_stage != -1) {
            hints[current_hint_index].statick_hint.SetActive(true);
          }
        }
        else {
          hints[current_hint_index].statick_hint.SetActive(true);
        }
      }
      timer = 0f;

      // A hint with no target, or whose target is already at stage -1, is skipped right after
      // showing. Its static hint stays on unless hide_static_hint is set.
      if (hints[current_hint_index].hint_object == null && hints[current_hint_index].hint_transform == null) {
        hideHint();
        return;
      }

      if (hints[current_hint_index].hint_object && hints[current_hint_index].hint_object.config.current_stage == -1) {
        hideHint();
        return;
      }

      if (hint_image) {
        if (CProfileManager.Instance) {
          if (CProfileManager.Instance.current_profile.isShowHint) {
            hint_image.SetActive(true);
          }
          else {
            hint_image.SetActive(false);
          }
        }
        else {
          hint_image.SetActive(true);
        }

        if (TextReplaceController.instance) {
          CommonIncludes.getChildGameObject(hint_image, "text").GetComponent<Text>().text = TextReplaceController.instance.getTextByKey(hints[current_hint_index].hint_text);
        }

        // Animator state names equal the arrow type names. Normalized time 0 restarts the arrow
        // animation even when the same state is already playing.
        switch (hints[current_hint_index].arrow_type) {
          case TutorialArrowType.arrow_top:
            hint_image.GetComponent<Animator>().Play("arrow_top", -1, 0f);
            break;
          case TutorialArrowType.arrow_bottom:
            hint_image.GetComponent<Animator>().Play("arrow_bottom", -1, 0f);
            break;
          case TutorialArrowType.arrow_right:
            hint_image.GetComponent<Animator>().Play("arrow_right", -1, 0f);
            break;
          case TutorialArrowType.arrow_left:
            hint_image.GetComponent<Animator>().Play("arrow_left", -1, 0f);
            break;
          case TutorialArrowType.no_arrow:
            hint_image.GetComponent<Animator>().Play("no_arrow", -1, 0f);
            break;
          case TutorialArrowType.arrow_bottom_right:
            hint_image.GetComponent<Animator>().Play("arrow_bottom_right", -1, 0f);
            break;
        }

        if (hints[current_hint_index].hint_object) {
          var hint_pos = hints[current_hint_index].hint_object.transform.position;
          if (hints[current_hint_index].hint_to_start_object) {
            var start_object = CLevelController.Instance.getObjectByName(hints[current_hint_index].start_object_name, hints[current_hint_index].start_object_stage);
            if (start_object) {
              hint_pos = start_object.transform.position;
            }
          }
          var rect = CLevelController.Instance.GetComponent<RectTransform>();
          // The world position goes to viewport coordinates (0..1) and then to canvas units
          // centred on the level controller's rect, with x scaled by the aspect relative to 16:9.
          // For example, viewport x 0.75 on a 1920-wide rect gives 480 at 16:9 and 360 at a 4:3
          // aspect.
          var viewport_pos = (Vector2)Camera.main.WorldToViewportPoint(hint_pos);
          var aspect_modif = Camera.main.aspect / 1.777777777778f;
          var pos2d = new Vector2((viewport_pos.x * rect.sizeDelta.x - rect.sizeDelta.x * 0.5f) * aspect_modif, viewport_pos.y * rect.sizeDelta.y - rect.sizeDelta.y * 0.5f);
          hint_image.GetComponent<RectTransform>().anchoredPosition = pos2d;
        }
        else {
          // Canvas targets are matched in world space, keeping the hint image's own depth.
          var pos = hints[current_hint_index].hint_transform.position;
          pos.z = hint_image.GetComponent<RectTransform>().position.z;
          hint_image.GetComponent<RectTransform>().position = pos;
        }
      }
    }

    private void hideHint() {
      hint_visible = false;
      if (hints[current_hint_index].hide_static_hint && hints[current_hint_index].statick_hint) {
        hints[current_hint_index].statick_hint.SetActive(false);
      }
      timer = 0f;
      if (hint_image) {
        hint_image.SetActive(false);
      }
      // Hiding always moves to the next hint. Once the index passes the end of hints, the list
      // branch of Update stops running.
      current_hint_index++;
    }
  }
}
