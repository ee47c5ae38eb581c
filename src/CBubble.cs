/*
 * Drives an on-screen tooltip panel that is placed over a world object or point and shows a
 * localized title with up to three need and three income resource slots, or a weather icon.
 * Callers pick one of three modes through showObjectBubble, showButtonBubble or showSimpleBubble.
 * Each stores its source in hit_object, hit_button_price or bubble_title, and hideBubble clears
 * all three. Object mode waits half a second in the show coroutine before activating, while the
 * other two modes activate at once. Every frame while the panel is active, Update redraws from
 * whichever source is set, so amounts and the red shortfall colouring follow the player's current
 * stock. Start must run first, because it caches the child widgets and their two starting
 * positions.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Schema;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace game
{
    /// <summary>
    /// Needs a RectTransform on the same object, because its sizeDelta is the reference size for
    /// turning viewport coordinates into the bubble's anchored position.
    /// </summary>
    public class CBubble : MonoBehaviour
    {
        /// <summary>
        /// Root of the tooltip; activating or deactivating it shows or hides the whole panel. It
        /// must carry an Animator and have children named title, need, income and weather.
        /// </summary>
        public GameObject bubble;
        /// <summary>
        /// Source for object mode; Update gives it priority over hit_button_price and bubble_title.
        /// </summary>
        private CUniversalObject hit_object;
        /// <summary>
        /// Localization key for the title in button and simple modes. The string.Empty value that
        /// hideBubble sets means there is no simple-mode content.
        /// </summary>
        private string bubble_title;
        /// <summary>
        /// Source for button mode, drawn by the CStageUpgrade overload of fillBubble.
        /// </summary>
        private CStageUpgrade hit_button_price;

        /// <summary>
        /// Cached in Start. The objects of need and income are panels that each hold image slots
        /// res1 to res3 and text slots count1 to count3.
        /// </summary>
        Text title;
        Text need;
        Text income;
        Image weather;

        /// <summary>
        /// Positions of the need and income panels as laid out at startup. fillBubble moves a panel
        /// that shows alone to pos_top, and when both panels show it puts income at pos_bottom.
        /// </summary>
        private Vector3 pos_top;
        private Vector3 pos_bottom;
        /// <summary>
        /// Shared by every running show coroutine. hideBubble and each new coroutine reset it to
        /// zero, which also restarts the wait of any coroutine still counting.
        /// </summary>
        private float show_elapsed_time;
        // Use this for initialization
        void Start()
        {
            // Children are looked up by name under bubble. The panel positions are read here
            // before bubble is deactivated.
            title = CommonIncludes.getChildGameObject(bubble, "title").GetComponent<Text>();
            need = CommonIncludes.getChildGameObject(bubble, "need").GetComponent<Text>();
            pos_top = need.rectTransform.anchoredPosition;
            income = CommonIncludes.getChildGameObject(bubble, "income").GetComponent<Text>();
            pos_bottom = income.rectTransform.anchoredPosition;
            weather = CommonIncludes.getChildGameObject(bubble, "weather").GetComponent<Image>();

            // Starts hidden; only the show methods and the show coroutine turn it on.
            bubble.SetActive(false);
        }
        /// <summary>
        /// Shows the tooltip for a world object after the show coroutine's delay, at the object's
        /// position plus a bubble offset. Objects with current_stage -1 or an empty name_title are
        /// ignored, which matches the check that makes Update hide the bubble.
        /// </summary>
        public void showObjectBubble(CUniversalObject _object)
        {
            if (_object.config.current_stage == -1 || _object.config.name_title == string.Empty)
                return;
            // Clears any previous mode and hides the panel, so the new content only appears when
            // the coroutine activates it.
            hideBubble();
            // StartCoroutine runs show at once up to its first yield. show only reads hit_object
            // after its wait, so assigning the field on the next line is early enough.
            StartCoroutine(show());
            hit_object = _object;

            // The current stage's offset wins unless it is exactly the zero vector, which counts
            // as unset. For example, an object offset of (0,2,0) with a stage offset of (0,0,0)
            // gives (0,2,0).
            Vector3 offset = _object.config.bubble_offset; 
            if (!_object.config.getCurrentStage().bubble_offset.Equals(new Vector3(0f, 0f, 0f))) {
                 offset = _object.config.getCurrentStage().bubble_offset;
            }
            
            var worldObject_position = _object.transform.position + offset;
            var rectTransform = GetComponent<RectTransform>();

            // Viewport coordinates run from 0 to 1 across the main camera's view; the conversion
            // to Vector2 drops the depth component.
            Vector2 ViewportPosition = Camera.main.WorldToViewportPoint(worldObject_position);
            // Scales x by the camera aspect relative to 16:9. For example, 4:3 gives 1.333 / 1.778
            // = 0.75, and 16:9 gives 1.
            float ratio = Camera.main.aspect / (16.0f / 9.0f);
            // Maps viewport 0..1 onto this rect's size with 0 at its centre. For sizeDelta
            // 1920x1080 and viewport (0.75, 0.5) at 16:9, x = (1440 - 960) * 1 = 480 and y = 540 -
            // 540 = 0.
            Vector2 WorldObject_ScreenPosition = new Vector2(
                ((ViewportPosition.x * rectTransform.sizeDelta.x) - (rectTransform.sizeDelta.x * 0.5f)) * ratio,
                (ViewportPosition.y * rectTransform.sizeDelta.y) - (rectTransform.sizeDelta.y * 0.5f));

            // The result is an offset from the centre of this rect and is applied as the bubble's
            // anchored position.
            bubble.GetComponent<RectTransform>().anchoredPosition = WorldObject_ScreenPosition;
        }
        /// <summary>
        /// Shows a text-only tooltip at once at a world position. It clears the other two sources
        /// itself instead of calling hideBubble, so Update draws only the localized title.
        /// </summary>
        public void showSimpleBubble(string _title, Vector3 _position)
        {
            hit_object = null;
            hit_button_price = null;
            bubble_title = _title;
            bubble.SetActive(true);

            var rectTransform = GetComponent<RectTransform>();

            // Same viewport-to-rect mapping as in showObjectBubble, without any offset.
            Vector2 ViewportPosition = Camera.main.WorldToViewportPoint(_position);
            float ratio = Camera.main.aspect / (16.0f / 9.0f);
            Vector2 WorldObject_ScreenPosition = new Vector2(
                ((ViewportPosition.x * rectTransform.sizeDelta.x) - (rectTransform.sizeDelta.x * 0.5f)) * ratio,
                (ViewportPosition.y * rectTransform.sizeDelta.y) - (rectTransform.sizeDelta.y * 0.5f));

            bubble.GetComponent<RectTransform>().anchoredPosition = WorldObject_ScreenPosition;
        }
        /// <summary>
        /// Shows an upgrade's needs and income at once at a world position; Update then redraws it
        /// each frame through the CStageUpgrade overload of fillBubble.
        /// </summary>
        public void showButtonBubble(CStageUpgrade _price, string _title, Vector3 _position)
        {
            // hideBubble clears both hit_button_price and bubble_title, so the new values must be
            // stored after this call.
            hideBubble();
            bubble.SetActive(true);
            hit_button_price = _price;
            bubble_title = _title;

            var rectTransform = GetComponent<RectTransform>();

            Vector2 ViewportPosition = Camera.main.WorldToViewportPoint(_position);
            float ratio = Camera.main.aspect / (16.0f / 9.0f);
            Vector2 WorldObject_ScreenPosition = new Vector2(
                ((ViewportPosition.x * rectTransform.sizeDelta.x) - (rectTransform.sizeDelta.x * 0.5f)) * ratio,
                (ViewportPosition.y * rectTransform.sizeDelta.y) - (rectTransform.sizeDelta.y * 0.5f));

            bubble.GetComponent<RectTransform>().anchoredPosition = WorldObject_ScreenPosition;
        }

        /// <summary>
        /// Waits about half a second of frame time. It then shows the bubble unless hideBubble has
        /// cleared every source in the meantime, and it pre-fills object content first.
        /// </summary>
        IEnumerator show()
        {
            float max_timer = 0.5f;
            show_elapsed_time = 0.0f;

            while (show_elapsed_time < max_timer)
            {
                show_elapsed_time += Time.deltaTime;
                // Each pass adds one frame's deltaTime, so the loop ends on the first frame where
                // the total reaches 0.5 seconds, which is about 30 frames at 60 fps.
                yield return new WaitForEndOfFrame();
            }

            // All three sources being empty means hideBubble ran during the wait and nothing
            // replaced its sources, so the bubble stays hidden.
            if (hit_object == null && hit_button_price == null && bubble_title == string.Empty)
            {
                bubble.SetActive(false);
                yield break;
            }

            // Fills the content once before activation so the first visible frame is current.
            // Stage 0 is not pre-filled here; Update fills it from the next frame.
            if (hit_object && hit_object.config.current_stage > 0)
            {
                CStage stage = hit_object.config.getCurrentStage();
                fillBubble(stage);
            }
            // Also reached in button and simple modes, where the bubble is already active.
            bubble.SetActive(true);

            yield break;
        }
        /// <summary>
        /// Clears every mode so that neither Update nor a pending show coroutine draws anything,
        /// and restarts the shared wait timer.
        /// </summary>
        public void hideBubble()
        {
            bubble.SetActive(false);
            hit_object = null;
            hit_button_price = null;
            bubble_title = string.Empty;
            show_elapsed_time = 0;
        }
        /// <summary>
        /// Reads the bubble's own active flag, so it can return true while an inactive parent keeps
        /// the bubble off screen.
        /// </summary>
        public bool isBubbleVisible()
        {
            return bubble.activeSelf;
        }
        /// <summary>
        /// Redraws the bubble each frame in priority order: object first, then upgrade button, then
        /// plain title.
        /// </summary>
        void Update()
        {
            if (bubble.activeSelf)
            {
                if (hit_object != null)
                {
                    // The object can change stage or lose its title while shown; if so, the bubble
                    // closes instead of drawing stale data.
                    if (hit_object.config.current_stage == -1 || hit_object.config.name_title == string.Empty)
                    {
                        hideBubble();
                        return;
                    }
                    // Re-read every frame so that a stage change updates the content in place.
                    CStage stage = hit_object.config.getCurrentStage();
                    fillBubble(stage);
                }
                else if (hit_button_price != null)
                {
                    // hit_button_price is non-null here only after showButtonBubble, because
                    // hideBubble and showSimpleBubble set it to null.
                    fillBubble(hit_button_price);
                }
                else if (bubble_title != string.Empty)
                {
                    // Title-only mode hides both resource panels and the weather icon.
                    income.gameObject.SetActive(false);
                    need.gameObject.SetActive(false);
                    weather.gameObject.SetActive(false);

                    // Without a TextReplaceController instance, the title is left blank.
                    if (TextReplaceController.instance)
                        title.text = TextReplaceController.instance.getTextByKey(bubble_title);
                    else
                        title.text = string.Empty;
                    // Animator.Play with normalized time 0 restarts the state on each call, so
                    // running it every frame holds the one-line layout at its first frame while
                    // visible.
                    bubble.GetComponent<Animator>().Play("line1", -1, 0f);
                }
            }
        }

        /// <summary>
        /// Fills the title, income and need panels from a stage. It then either swaps both panels
        /// for a weather icon or picks an Animator layout state from the number of panels and the
        /// widest panel. It reads hit_object for the fallback title, so it is only called in object
        /// mode.
        /// </summary>
        void fillBubble(CStage stage)
        {
            //title
            if (TextReplaceController.instance){
                // A stage title of "-" or an empty one falls back to the object's name_title; both
                // values are keys passed to TextReplaceController.
                if (stage.stage_title != "-" && stage.stage_title != string.Empty)
                    title.text = TextReplaceController.instance.getTextByKey(stage.stage_title);
                else {
                    title.text = TextReplaceController.instance.getTextByKey(hit_object.config.name_title);
                }
            }
            else
                title.text = string.Empty;

            // Slot width used in the layout state name: 2, unless the slot check of either panel
            // lands in its three-slot branch, which sets it to 3.
            int element_count= 2;
            if (stage.income.isNotEmpty())
            {
                income.gameObject.SetActive(true);

                // count is the next free slot, from 1 to 3. Each non-zero resource takes a slot
                // and advances count, and the count < 4 guards stop at three, so any further
                // resources are dropped. Food needs no guard because it is always checked first.
                int count = 1;
                if (stage.income.income_res.food != 0) {
                    // Sprites are loaded from a Resources folder by name; Resources.Load returns
                    // null for a name it cannot find.
                    CommonIncludes.getChildGameObject(income.gameObject, "res" + count).GetComponent<Image>().sprite = Resources.Load<Sprite>("food");
                    CommonIncludes.getChildGameObject(income.gameObject, "count" + count).GetComponent<Text>().text = stage.income.income_res.food.ToString();
                    count++;
                }
                if (stage.income.income_res.wood != 0 && count < 4)
                {
                    CommonIncludes.getChildGameObject(income.gameObject, "res" + count).GetComponent<Image>().sprite = Resources.Load<Sprite>("wood");
                    CommonIncludes.getChildGameObject(income.gameObject, "count" + count).GetComponent<Text>().text = stage.income.income_res.wood.ToString();
                    count++;
                }
                if (stage.income.income_res.gold != 0 && count < 4)
                {
                    CommonIncludes.getChildGameObject(income.gameObject, "res" + count).GetComponent<Image>().sprite = Resources.Load<Sprite>("gold");
                    CommonIncludes.getChildGameObject(income.gameObject, "count" + count).GetComponent<Text>().text = stage.income.income_res.gold.ToString();
                    count++;
                }
                if (stage.income.income_res.repute != 0 && count < 4)
                {
                    CommonIncludes.getChildGameObject(income.gameObject, "res" + count).GetComponent<Image>().sprite = Resources.Load<Sprite>("repute");
                    CommonIncludes.getChildGameObject(income.gameObject, "count" + count).GetComponent<Text>().text = stage.income.income_res.repute.ToString();
                    count++;
                }
                // Inventory items fill the slots left after the four resources, using each item's
                // object_name as the sprite path. The loop stops at the end of the list or once
                // slot 3 is used.
                for (int i = 0; i < stage.income.income_object.Count && count < 4; i++, count++)
                {
                    CommonIncludes.getChildGameObject(income.gameObject, "res" + count).GetComponent<Image>().sprite = Resources.Load<Sprite>(stage.income.income_object[i].object_name);
                    CommonIncludes.getChildGameObject(income.gameObject, "count" + count).GetComponent<Text>().text = stage.income.income_object[i].count.ToString();
                }
                // Slot 1 is always switched on; only slots 2 and 3 depend on count.
                CommonIncludes.getChildGameObject(income.gameObject, "res1").GetComponent<Image>().enabled = true;
                CommonIncludes.getChildGameObject(income.gameObject, "count1").GetComponent<Text>().enabled = true;

                // After filling, count is one more than the number of slots used. For example,
                // food 5 and gold 3 leave count at 3, so slot 3 is switched off. Unused slots keep
                // their old sprite and text but are disabled.
                if (count == 2)
                {
                    CommonIncludes.getChildGameObject(income.gameObject, "res2").GetComponent<Image>().enabled = false;
                    CommonIncludes.getChildGameObject(income.gameObject, "count2").GetComponent<Text>().enabled = false;
                    CommonIncludes.getChildGameObject(income.gameObject, "res3").GetComponent<Image>().enabled = false;
                    CommonIncludes.getChildGameObject(income.gameObject, "count3").GetComponent<Text>().enabled = false;
                }
                else if (count == 3)
                {
                    CommonIncludes.getChildGameObject(income.gameObject, "res2").GetComponent<Image>().enabled = true;
                    CommonIncludes.getChildGameObject(income.gameObject, "count2").GetComponent<Text>().enabled = true;
                    CommonIncludes.getChildGameObject(income.gameObject, "res3").GetComponent<Image>().enabled = false;
                    CommonIncludes.getChildGameObject(income.gameObject, "count3").GetComponent<Text>().enabled = false;
                }
                else
                {
                    // Reached when three slots are used (count 4); a count left at 1 also lands
                    // here.
                    element_count = 3;
                    CommonIncludes.getChildGameObject(income.gameObject, "res2").GetComponent<Image>().enabled = true;
                    CommonIncludes.getChildGameObject(income.gameObject, "count2").GetComponent<Text>().enabled = true;
                    CommonIncludes.getChildGameObject(income.gameObject, "res3").GetComponent<Image>().enabled = true;
                    CommonIncludes.getChildGameObject(income.gameObject, "count3").GetComponent<Text>().enabled = true;
                }
            }else income.gameObject.SetActive(false);

            // Uses the same slot scheme as income, plus a red count wherever the required amount
            // exceeds what CLevelController reports the player has.
            if (stage.need.isNotEmpty())
            {
                need.gameObject.SetActive(true);

                int count = 1;
                // Colours are reset on each call before red is applied. Update calls this every
                // frame, so a shortfall that has since been covered turns back to dark grey.
                CommonIncludes.getChildGameObject(need.gameObject, "res2").GetComponent<Image>().color = CommonIncludes.ConvertColor(255, 255, 255, 255);
                CommonIncludes.getChildGameObject(need.gameObject, "count1").GetComponent<Text>().color = CommonIncludes.ConvertColor(50, 50, 50, 255);
                CommonIncludes.getChildGameObject(need.gameObject, "count2").GetComponent<Text>().color = CommonIncludes.ConvertColor(50, 50, 50, 255);
                CommonIncludes.getChildGameObject(need.gameObject, "res3").GetComponent<Image>().color = CommonIncludes.ConvertColor(255, 255, 255, 255);
                CommonIncludes.getChildGameObject(need.gameObject, "count3").GetComponent<Text>().color = CommonIncludes.ConvertColor(50, 50, 50, 255);
                if (stage.need.need_res.food != 0) {
                    CommonIncludes.getChildGameObject(need.gameObject, "res" + count).GetComponent<Image>().sprite = Resources.Load<Sprite>("food");
                    CommonIncludes.getChildGameObject(need.gameObject, "count" + count).GetComponent<Text>().text = stage.need.need_res.food.ToString();
                    if (stage.need.need_res.food > CLevelController.Instance.getResourceByType(RESOURCE_TYPE.E_FOOD))
                        CommonIncludes.getChildGameObject(need.gameObject, "count" + count).GetComponent<Text>().color = CommonIncludes.ConvertColor(169, 34, 34, 255);
                    count++;
                }
                if (stage.need.need_res.wood != 0 && count < 4)
                {
                    CommonIncludes.getChildGameObject(need.gameObject, "res" + count).GetComponent<Image>().sprite = Resources.Load<Sprite>("wood");
                    CommonIncludes.getChildGameObject(need.gameObject, "count" + count).GetComponent<Text>().text = stage.need.need_res.wood.ToString();
                    if (stage.need.need_res.wood > CLevelController.Instance.getResourceByType(RESOURCE_TYPE.E_WOOD))
                        CommonIncludes.getChildGameObject(need.gameObject, "count" + count).GetComponent<Text>().color = CommonIncludes.ConvertColor(169, 34, 34, 255);
                    count++;
                }
                if (stage.need.need_res.gold != 0 && count < 4)
                {
                    CommonIncludes.getChildGameObject(need.gameObject, "res" + count).GetComponent<Image>().sprite = Resources.Load<Sprite>("gold");
                    CommonIncludes.getChildGameObject(need.gameObject, "count" + count).GetComponent<Text>().text = stage.need.need_res.gold.ToString();
                    if (stage.need.need_res.gold > CLevelController.Instance.getResourceByType(RESOURCE_TYPE.E_GOLD))
                        CommonIncludes.getChildGameObject(need.gameObject, "count" + count).GetComponent<Text>().color = CommonIncludes.ConvertColor(169, 34, 34, 255);
                    count++;
                }
                if (stage.need.need_res.repute != 0 && count < 4)
                {
                    CommonIncludes.getChildGameObject(need.gameObject, "res" + count).GetComponent<Image>().sprite = Resources.Load<Sprite>("repute");
                    CommonIncludes.getChildGameObject(need.gameObject, "count" + count).GetComponent<Text>().text = stage.need.need_res.repute.ToString();
                    if (stage.need.need_res.repute > CLevelController.Instance.getResourceByType(RESOURCE_TYPE.E_REPUTE))
                        CommonIncludes.getChildGameObject(need.gameObject, "count" + count).GetComponent<Text>().color = CommonIncludes.ConvertColor(169, 34, 34, 255);
                    count++;
                }

                // Items are compared against the inventory count for their object_name rather than
                // against a resource total.
                for (int i = 0; i < stage.need.need_object.Count && count < 4; i++, count++)
                {
                    CommonIncludes.getChildGameObject(need.gameObject, "res" + count).GetComponent<Image>().sprite = Resources.Load<Sprite>(stage.need.need_object[i].object_name);
                    CommonIncludes.getChildGameObject(need.gameObject, "count" + count).GetComponent<Text>().text = stage.need.need_object[i].count.ToString();
                    if (stage.need.need_object[i].count > CLevelController.Instance.getInventoryObjectCount(stage.need.need_object[i].object_name))
                        CommonIncludes.getChildGameObject(need.gameObject, "count" + count).GetComponent<Text>().color = CommonIncludes.ConvertColor(169, 34, 34, 255);
                }
                CommonIncludes.getChildGameObject(need.gameObject, "res1").GetComponent<Image>().enabled = true;
                CommonIncludes.getChildGameObject(need.gameObject, "count1").GetComponent<Text>().enabled = true;

                if (count == 2)
                {
                    CommonIncludes.getChildGameObject(need.gameObject, "res2").GetComponent<Image>().enabled = false;
                    CommonIncludes.getChildGameObject(need.gameObject, "count2").GetComponent<Text>().enabled = false;
                    CommonIncludes.getChildGameObject(need.gameObject, "res3").GetComponent<Image>().enabled = false;
                    CommonIncludes.getChildGameObject(need.gameObject, "count3").GetComponent<Text>().enabled = false;
                }
                else if (count == 3)
                {
                    CommonIncludes.getChildGameObject(need.gameObject, "res2").GetComponent<Image>().enabled = true;
                    CommonIncludes.getChildGameObject(need.gameObject, "count2").GetComponent<Text>().enabled = true;
                    CommonIncludes.getChildGameObject(need.gameObject, "res3").GetComponent<Image>().enabled = false;
                    CommonIncludes.getChildGameObject(need.gameObject, "count3").GetComponent<Text>().enabled = false;
                }
                else{
                    element_count = 3;
                    CommonIncludes.getChildGameObject(need.gameObject, "res2").GetComponent<Image>().enabled = true;
                    CommonIncludes.getChildGameObject(need.gameObject, "count2").GetComponent<Text>().enabled = true;
                    CommonIncludes.getChildGameObject(need.gameObject, "res3").GetComponent<Image>().enabled = true;
                    CommonIncludes.getChildGameObject(need.gameObject, "count3").GetComponent<Text>().enabled = true;
                }
            }else need.gameObject.SetActive(false);

            // A stage tied to a specific weather shows only that weather's icon. E_ANY_WEATHER and
            // E_NULL_WEATHER fall through to the resource layout instead.
            if (stage.weather != E_WEATHER_STATES.E_ANY_WEATHER && stage.weather != E_WEATHER_STATES.E_NULL_WEATHER)
            {
                // Each gold weather shows the plain weather's sprite when CWeatherController
                // reports that plain weather as gold, and the gold sprite otherwise.
                // E_GOLD_RAINBOW is paired with E_SUPER_SUN.
                if (stage.weather == E_WEATHER_STATES.E_GOLD_WIND) {
                    if (CWeatherController.Instance.isGoldWeather(E_WEATHER_STATES.E_WIND)) {
                        weather.sprite = Resources.Load<Sprite>(CommonIncludes.weatherAsString(E_WEATHER_STATES.E_WIND));
                    }else{
                        weather.sprite = Resources.Load<Sprite>(CommonIncludes.weatherAsString(E_WEATHER_STATES.E_GOLD_WIND));
                    }
                }else if (stage.weather == E_WEATHER_STATES.E_GOLD_WAVE) {
                    if (CWeatherController.Instance.isGoldWeather(E_WEATHER_STATES.E_WAVE)) {
                        weather.sprite = Resources.Load<Sprite>(CommonIncludes.weatherAsString(E_WEATHER_STATES.E_WAVE));
                    }else{
                        weather.sprite = Resources.Load<Sprite>(CommonIncludes.weatherAsString(E_WEATHER_STATES.E_GOLD_WAVE));
                    }
                }else if (stage.weather == E_WEATHER_STATES.E_GOLD_RAIN) {
                    if (CWeatherController.Instance.isGoldWeather(E_WEATHER_STATES.E_RAIN_CLOUD)) {
                        weather.sprite = Resources.Load<Sprite>(CommonIncludes.weatherAsString(E_WEATHER_STATES.E_RAIN_CLOUD));
                    }else{
                        weather.sprite = Resources.Load<Sprite>(CommonIncludes.weatherAsString(E_WEATHER_STATES.E_GOLD_RAIN));
                    }
                }else if (stage.weather == E_WEATHER_STATES.E_GOLD_SUN) {
                    if (CWeatherController.Instance.isGoldWeather(E_WEATHER_STATES.E_SUN)) {
                        weather.sprite = Resources.Load<Sprite>(CommonIncludes.weatherAsString(E_WEATHER_STATES.E_SUN));
                    }else{
                        weather.sprite = Resources.Load<Sprite>(CommonIncludes.weatherAsString(E_WEATHER_STATES.E_GOLD_SUN));
                    }
                }else if (stage.weather == E_WEATHER_STATES.E_GOLD_RAINBOW) {
                    if (CWeatherController.Instance.isGoldWeather(E_WEATHER_STATES.E_SUPER_SUN)) {
                        weather.sprite = Resources.Load<Sprite>(CommonIncludes.weatherAsString(E_WEATHER_STATES.E_SUPER_SUN));
                    }else{
                        weather.sprite = Resources.Load<Sprite>(CommonIncludes.weatherAsString(E_WEATHER_STATES.E_GOLD_RAINBOW));
                    }
                }else if (stage.weather == E_WEATHER_STATES.E_GOLD_MOON) {
                    if (CWeatherController.Instance.isGoldWeather(E_WEATHER_STATES.E_MOON)) {
                        weather.sprite = Resources.Load<Sprite>(CommonIncludes.weatherAsString(E_WEATHER_STATES.E_MOON));
                    }else{
                        weather.sprite = Resources.Load<Sprite>(CommonIncludes.weatherAsString(E_WEATHER_STATES.E_GOLD_MOON));
                    }
                }else weather.sprite = Resources.Load<Sprite>(CommonIncludes.weatherAsString(stage.weather));

                // The panels filled above are hidden here, so a weather stage shows only the title
                // and the icon, laid out by the line3res2 state.
                weather.gameObject.SetActive(true);
                need.gameObject.SetActive(false);
                income.gameObject.SetActive(false);

                bubble.GetComponent<Animator>().Play("line3res2", -1, 0f);
            }
            else
            {
                weather.gameObject.SetActive(false);
                // With both panels, need goes to pos_top and income to pos_bottom in a three-line
                // state. For example, income with three slots and need with one gives "line3res3".
                if (stage.income.isNotEmpty() && stage.need.isNotEmpty())
                {
                    bubble.GetComponent<Animator>().Play("line3res" + element_count, -1, 0f);
                    need.rectTransform.anchoredPosition = pos_top;
                    income.rectTransform.anchoredPosition = pos_bottom;
                }
                else if (stage.income.isNotEmpty())
                {
                    // A lone panel is moved to pos_top so that no gap is left where the other
                    // panel would be.
                    bubble.GetComponent<Animator>().Play("line2res" + element_count, -1, 0f);
                    income.rectTransform.anchoredPosition = pos_top;
                }
                else if (stage.need.isNotEmpty())
                {
                    bubble.GetComponent<Animator>().Play("line2res" + element_count, -1, 0f);
                    need.rectTransform.anchoredPosition = pos_top;
                }
                else
                {
                    // With neither panel, only the title is shown.
                    bubble.GetComponent<Animator>().Play("line1", -1, 0f);
                }
            }
        }
        /// <summary>
        /// Upgrade-button counterpart of the CStage overload. The title comes from bubble_title,
        /// and need is drawn first with the same slots and red shortfall colouring. Income comes
        /// from a plain resource set without items, and no weather icon is used.
        /// </summary>
        void fillBubble(CStageUpgrade stage)
        {
            //title
            if (TextReplaceController.instance)
                title.text = TextReplaceController.instance.getTextByKey(bubble_title);
            else
                title.text = string.Empty;

            weather.gameObject.SetActive(false);
            int element_count= 2;
            if (stage.need.isNotEmpty())
            {
                need.gameObject.SetActive(true);
                CommonIncludes.getChildGameObject(need.gameObject, "res2").GetComponent<Image>().color = CommonIncludes.ConvertColor(255, 255, 255, 255);
                CommonIncludes.getChildGameObject(need.gameObject, "count1").GetComponent<Text>().color = CommonIncludes.ConvertColor(50, 50, 50, 255);
                CommonIncludes.getChildGameObject(need.gameObject, "count2").GetComponent<Text>().color = CommonIncludes.ConvertColor(50, 50, 50, 255);
                CommonIncludes.getChildGameObject(need.gameObject, "res3").GetComponent<Image>().color = CommonIncludes.ConvertColor(255, 255, 255, 255);
                CommonIncludes.getChildGameObject(need.gameObject, "count3").GetComponent<Text>().color = CommonIncludes.ConvertColor(50, 50, 50, 255);

                int count = 1;
                // count starts at 1, so a non-zero food amount always lands in slot 1.
                if (stage.need.need_res.food != 0)
                {
                    CommonIncludes.getChildGameObject(need.gameObject, "res" + count).GetComponent<Image>().sprite = Resources.Load<Sprite>("food");
                    CommonIncludes.getChildGameObject(need.gameObject, "count" + count).GetComponent<Text>().text = stage.need.need_res.food.ToString();
                    if (stage.need.need_res.food > CLevelController.Instance.getResourceByType(RESOURCE_TYPE.E_FOOD))
                        CommonIncludes.getChildGameObject(need.gameObject, "count" + count).GetComponent<Text>().color = CommonIncludes.ConvertColor(169, 34, 34, 255);
                    count++;
                }
                if (stage.need.need_res.wood != 0 && count < 4)
                {
                    CommonIncludes.getChildGameObject(need.gameObject, "res" + count).GetComponent<Image>().sprite = Resources.Load<Sprite>("wood");
                    CommonIncludes.getChildGameObject(need.gameObject, "count" + count).GetComponent<Text>().text = stage.need.need_res.wood.ToString();
                    if (stage.need.need_res.wood > CLevelController.Instance.getResourceByType(RESOURCE_TYPE.E_WOOD))
                        CommonIncludes.getChildGameObject(need.gameObject, "count" + count).GetComponent<Text>().color = CommonIncludes.ConvertColor(169, 34, 34, 255);
                    count++;
                }
                if (stage.need.need_res.gold != 0 && count < 4)
                {
                    CommonIncludes.getChildGameObject(need.gameObject, "res" + count).GetComponent<Image>().sprite = Resources.Load<Sprite>("gold");
                    CommonIncludes.getChildGameObject(need.gameObject, "count" + count).GetComponent<Text>().text = stage.need.need_res.gold.ToString();
                    if (stage.need.need_res.gold > CLevelController.Instance.getResourceByType(RESOURCE_TYPE.E_GOLD))
                        CommonIncludes.getChildGameObject(need.gameObject, "count" + count).GetComponent<Text>().color = CommonIncludes.ConvertColor(169, 34, 34, 255);
                    count++;
                }
                if (stage.need.need_res.repute != 0 && count < 4)
                {
                    CommonIncludes.getChildGameObject(need.gameObject, "res" + count).GetComponent<Image>().sprite = Resources.Load<Sprite>("repute");
                    CommonIncludes.getChildGameObject(need.gameObject, "count" + count).GetComponent<Text>().text = stage.need.need_res.repute.ToString();
                    if (stage.need.need_res.repute > CLevelController.Instance.getResourceByType(RESOURCE_TYPE.E_REPUTE))
                        CommonIncludes.getChildGameObject(need.gameObject, "count" + count).GetComponent<Text>().color = CommonIncludes.ConvertColor(169, 34, 34, 255);
                    count++;
                }

                // Item requirements are checked against the player's inventory count for each
                // object_name.
                for (int i = 0; i < stage.need.need_object.Count && count < 4; i++, count++)
                {
                    CommonIncludes.getChildGameObject(need.gameObject, "res" + count).GetComponent<Image>().sprite = Resources.Load<Sprite>(stage.need.need_object[i].object_name);
                    CommonIncludes.getChildGameObject(need.gameObject, "count" + count).GetComponent<Text>().text = stage.need.need_object[i].count.ToString();
                    if (stage.need.need_object[i].count > CLevelController.Instance.getInventoryObjectCount(stage.need.need_object[i].object_name))
                        CommonIncludes.getChildGameObject(need.gameObject, "count" + count).GetComponent<Text>().color = CommonIncludes.ConvertColor(169, 34, 34, 255);
                }
                CommonIncludes.getChildGameObject(need.gameObject, "res1").GetComponent<Image>().enabled = true;
                CommonIncludes.getChildGameObject(need.gameObject, "count1").GetComponent<Text>().enabled = true;

                // As in the CStage overload, count 2 means one slot used and count 3 means two.
                // Any other value enables all three slots and sets element_count to 3.
                if (count == 2)
                {
                    CommonIncludes.getChildGameObject(need.gameObject, "res2").GetComponent<Image>().enabled = false;
                    CommonIncludes.getChildGameObject(need.gameObject, "count2").GetComponent<Text>().enabled = false;
                    CommonIncludes.getChildGameObject(need.gameObject, "res3").GetComponent<Image>().enabled = false;
                    CommonIncludes.getChildGameObject(need.gameObject, "count3").GetComponent<Text>().enabled = false;
                }
                else if (count == 3)
                {
                    CommonIncludes.getChildGameObject(need.gameObject, "res2").GetComponent<Image>().enabled = true;
                    CommonIncludes.getChildGameObject(need.gameObject, "count2").GetComponent<Text>().enabled = true;
                    CommonIncludes.getChildGameObject(need.gameObject, "res3").GetComponent<Image>().enabled = false;
                    CommonIncludes.getChildGameObject(need.gameObject, "count3").GetComponent<Text>().enabled = false;
                }
                else
                {
                    CommonIncludes.getChildGameObject(need.gameObject, "res2").GetComponent<Image>().enabled = true;
                    CommonIncludes.getChildGameObject(need.gameObject, "count2").GetComponent<Text>().enabled = true;
                    CommonIncludes.getChildGameObject(need.gameObject, "res3").GetComponent<Image>().enabled = true;
                    CommonIncludes.getChildGameObject(need.gameObject, "count3").GetComponent<Text>().enabled = true;
                    element_count = 3;
                }
            }
            else need.gameObject.SetActive(false);

            // Income here is tested with isNotNull and read from direct food, wood, gold and
            // repute fields; there are no item slots.
            if (stage.income.isNotNull())
            {
                income.gameObject.SetActive(true);

                int count = 1;
                if (stage.income.food != 0)
                {
                    CommonIncludes.getChildGameObject(income.gameObject, "res" + count).GetComponent<Image>().sprite = Resources.Load<Sprite>("food");
                    CommonIncludes.getChildGameObject(income.gameObject, "count" + count).GetComponent<Text>().text = stage.income.food.ToString();
                    count++;
                }
                if (stage.income.wood != 0 && count < 4)
                {
                    CommonIncludes.getChildGameObject(income.gameObject, "res" + count).GetComponent<Image>().sprite = Resources.Load<Sprite>("wood");
                    CommonIncludes.getChildGameObject(income.gameObject, "count" + count).GetComponent<Text>().text = stage.income.wood.ToString();
                    count++;
                }
                if (stage.income.gold != 0 && count < 4)
                {
                    CommonIncludes.getChildGameObject(income.gameObject, "res" + count).GetComponent<Image>().sprite = Resources.Load<Sprite>("gold");
                    CommonIncludes.getChildGameObject(income.gameObject, "count" + count).GetComponent<Text>().text = stage.income.gold.ToString();
                    count++;
                }
                if (stage.income.repute != 0 && count < 4)
                {
                    CommonIncludes.getChildGameObject(income.gameObject, "res" + count).GetComponent<Image>().sprite = Resources.Load<Sprite>("repute");
                    CommonIncludes.getChildGameObject(income.gameObject, "count" + count).GetComponent<Text>().text = stage.income.repute.ToString();
                    count++;
                }
                CommonIncludes.getChildGameObject(income.gameObject, "res1").GetComponent<Image>().enabled = true;
                CommonIncludes.getChildGameObject(income.gameObject, "count1").GetComponent<Text>().enabled = true;

                if (count == 2)
                {
                    CommonIncludes.getChildGameObject(income.gameObject, "res2").GetComponent<Image>().enabled = false;
                    CommonIncludes.getChildGameObject(income.gameObject, "count2").GetComponent<Text>().enabled = false;
                    CommonIncludes.getChildGameObject(income.gameObject, "res3").GetComponent<Image>().enabled = false;
                    CommonIncludes.getChildGameObject(income.gameObject, "count3").GetComponent<Text>().enabled = false;
                }
                else if (count == 3)
                {
                    CommonIncludes.getChildGameObject(income.gameObject, "res2").GetComponent<Image>().enabled = true;
                    CommonIncludes.getChildGameObject(income.gameObject, "count2").GetComponent<Text>().enabled = true;
                    CommonIncludes.getChildGameObject(income.gameObject, "res3").GetComponent<Image>().enabled = false;
                    CommonIncludes.getChildGameObject(income.gameObject, "count3").GetComponent<Text>().enabled = false;
                }
                else
                {
                    element_count = 3;
                    CommonIncludes.getChildGameObject(income.gameObject, "res2").GetComponent<Image>().enabled = true;
                    CommonIncludes.getChildGameObject(income.gameObject, "count2").GetComponent<Text>().enabled = true;
                    CommonIncludes.getChildGameObject(income.gameObject, "res3").GetComponent<Image>().enabled = true;
                    CommonIncludes.getChildGameObject(income.gameObject, "count3").GetComponent<Text>().enabled = true;
                }
            }
            else income.gameObject.SetActive(false);

            // Chooses the layout the same way as the CStage overload, with isNotNull for income.
            // For example, need with two slots and no income gives "line2res2".
            if (stage.income.isNotNull() && stage.need.isNotEmpty())
            {
                bubble.GetComponent<Animator>().Play("line3res" + element_count, -1, 0f);
                need.rectTransform.anchoredPosition = pos_top;
                income.rectTransform.anchoredPosition = pos_bottom;
            }
            else if (stage.income.isNotNull())
            {
                bubble.GetComponent<Animator>().Play("line2res" + element_count, -1, 0f);
                income.rectTransform.anchoredPosition = pos_top;
            }
            else if (stage.need.isNotEmpty())
            {
                bubble.GetComponent<Animator>().Play("line2res" + element_count, -1, 0f);
                need.rectTransform.anchoredPosition = pos_top;
            }
            else
            {
                bubble.GetComponent<Animator>().Play("line1", -1, 0f);
            }
        }  
    }
}
