/*
 * Creates and coordinates the level's weather icons. Start moves the controller to a fixed
 * position and instantiates one icon per entry in weather_types, from a Resources prefab named
 * after the weather plus _weather. Index i links weather_types, the icon in weathers and the
 * children weather0_pos, image0 and so on. Icons call weatherReady when they finish appearing, and
 * setGoldWeather upgrades an icon after a flying animation; both play the shared ready sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace game
{
    public class CWeatherController : MonoBehaviour
    {
        /// <summary>
        /// Order decides each icon's slot index.
        /// </summary>
        public List<E_WEATHER_STATES> weather_types ;
        private List<CWeather> weathers;
        public AudioClip ready_sound_clip;
        private AudioSource audio_source;
        /// <summary>
        /// Appearance times read by each CWeather. fast_show_timer applies when an artefact speeds
        /// up the icon's type.
        /// </summary>
        public float default_show_timer = 5.0f;
        public float fast_show_timer = 3.5f;

        void Start()
        {
            this.transform.position = new Vector3(-0.85f, -4.84f);
            weathers = new List<CWeather>();
            for (int i = 0; i <= weather_types.Count - 1; i++)
            {
                Vector3 pos = this.gameObject.transform.position;
                // Without a matching weather0_pos-style child, the icon spawns at the controller's
                // own position.
                if (CommonIncludes.getChildGameObject(this.gameObject, "weather" + i + "_pos"))
                {
                    pos = CommonIncludes.getChildGameObject(this.gameObject, "weather" + i + "_pos").transform.position;
                }
                GameObject weather = (GameObject)Instantiate(Resources.Load(CommonIncludes.weatherAsString(weather_types[i]) + "_weather"), pos, new Quaternion());
                weathers.Add(weather.GetComponent<CWeather>());
            }
            audio_source = this.gameObject.AddComponent<AudioSource>();
            if(ready_sound_clip){
                audio_source.clip = ready_sound_clip;
                audio_source.loop = false;
            }
        }

		void Update () {
		
		}
        public static CWeatherController Instance { get; private set; }

        /// <summary>
        /// Instance is set here, before Start creates the icons, so each CWeather can read it from
        /// its own Start.
        /// </summary>
        private void OnEnable()
        {
            Instance = this;
        }

        /// <summary>
        /// Only the first icon of the given type is upgraded, and with no match nothing happens.
        /// The matching image child must exist.
        /// </summary>
        public void setGoldWeather(E_WEATHER_STATES _type, Vector3 from_pos)
        {
            for (int i = 0; i < weathers.Count; i++)
            {
                if (weathers[i].weather_type == _type)
                {
                    GameObject to = CommonIncludes.getChildGameObject(this.gameObject, "image" + i);
                    StartCoroutine(flyGold(from_pos, to.transform.position, to, weathers[i]));
                    return;
                }
            }
        }

        /// <summary>
        /// Elapsed time is advanced before each Lerp, so the last frame lands on to_pos because
        /// Lerp clamps past 1. After the flight, the slot's plain sprites are swapped for gold
        /// ones, its particles start emitting and the icon is told to accept its gold type.
        /// </summary>
        private IEnumerator flyGold(Vector3 from_pos, Vector3 to_pos, GameObject to_object, CWeather _weather)
        {
            float elapsed_time = 0.0f;
            float fly_timer = 0.7f;

            GameObject fly_weather = CommonIncludes.getChildGameObject(this.gameObject, "fly_gold_weather");
            fly_weather.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(CommonIncludes.weatherAsString(_weather.weather_type));
            fly_weather.GetComponent<SpriteRenderer>().enabled = true;
            while (elapsed_time < fly_timer)
            {
                elapsed_time += Time.deltaTime;
                fly_weather.transform.position = Vector3.Lerp(from_pos, to_pos, elapsed_time / fly_timer);
                yield return new WaitForEndOfFrame();
            }
            fly_weather.GetComponent<SpriteRenderer>().enabled = false;
            CommonIncludes.getChildGameObject(to_object, "bg").GetComponent<SpriteRenderer>().enabled = false;
            CommonIncludes.getChildGameObject(to_object, "hg").GetComponent<SpriteRenderer>().enabled = false;
            CommonIncludes.getChildGameObject(to_object, "bg_gold").GetComponent<SpriteRenderer>().enabled = true;
            CommonIncludes.getChildGameObject(to_object, "hg_gold").GetComponent<SpriteRenderer>().enabled = true;
            CommonIncludes.getChildGameObject(to_object, "hg_crown").GetComponent<SpriteRenderer>().enabled = true;
            CommonIncludes.getChildGameObject(to_object, "particle").GetComponent<ParticleSystem>().enableEmission = true;
            
            if(CommonIncludes.getChildGameObject(to_object, "anim")){
                CommonIncludes.getChildGameObject(to_object, "anim").GetComponent<Animator>().Play("blast", -1, 0.0f);
            }

            _weather.setGoldState();

            if(CSoundManager.Instance){
                audio_source.volume = CSoundManager.Instance.sound_volume;
            } else {
                audio_source.volume = 1.0f;
            }
            audio_source.Play();
        }

        public bool isGoldWeather(E_WEATHER_STATES _type)
        {
            for (int i = 0; i < weathers.Count; i++)
            {
                if (weathers[i].weather_type == _type && weathers[i].gold_weather)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Every icon of the type flashes, so duplicate types each flash and restart the sound.
        /// </summary>
        public void weatherReady(E_WEATHER_STATES _type){
            for (int i = 0; i < weathers.Count; i++)
            {
                if (weathers[i].weather_type == _type)
                {
                    GameObject flash = CommonIncludes.getChildGameObject(CommonIncludes.getChildGameObject(this.gameObject, "image" + i), "flash");
                    if(flash){
                        flash.GetComponent<ParticleSystem>().Clear();
                        flash.GetComponent<ParticleSystem>().Play();
                    }
                    if(CSoundManager.Instance){
                        audio_source.volume = CSoundManager.Instance.sound_volume;
                    } else {
                        audio_source.volume = 1.0f;
                    }
                    audio_source.Play();
                }
            }
        }
    }
}
