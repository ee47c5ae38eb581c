/*
 * Runs the level's medal countdown: three fill bars drain one after another, gold first, then
 * silver, then bronze. Each bar that empties is hidden and lowers the medal score. Start reads the
 * gold time from CLevelConfig and, in relax mode, hides every child, so that only the total play
 * time keeps counting. Update always advances the total timer, but it advances the phase timer
 * only while not frozen. setFreezePause, run as a coroutine, sets that freeze and fades the frost
 * overlay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace game
{
    public class CLevelTiming : MonoBehaviour
    {
        /// <summary>
        /// Seconds spent in the current medal phase. It is reset to zero whenever a phase ends, so
        /// each medal gets its full span from that moment.
        /// </summary>
        private float game_current_timer;
        private bool freeze_pause = false;

        private float gold_timer;
        private float silver_timer;
        private float bronze_timer;

        public GameObject gold_image;
        public GameObject silver_image;
        public GameObject bronze_image;
        public GameObject freeze_image;

        /// <summary>
        /// Total seconds since the component started, counted even in relax mode and while frozen.
        /// </summary>
        public float game_main_timer { get; private set; }
        /// <summary>
        /// Medal earned so far: 3 while gold is running, 2 after gold runs out, 1 after silver and
        /// still 1 after bronze.
        /// </summary>
        public int medal { get; private set; }

        public ParticleSystem snow_particle;

        public GameObject gold_star_image;
        public GameObject silver_star_image;

        public static CLevelTiming Instance { get; private set; }

        void OnEnable()
        {
            Instance = this;
            medal = 3;
        }

        // Use this for initialization
        void Start()
        {
            if (CLevelConfig.Instance)
            {
                gold_timer = CLevelConfig.Instance.Gold_time;
                // Silver and bronze spans are fixed at 30 and 60 seconds; only the gold span comes
                // from the level config.
                silver_timer = 30;
                bronze_timer = 60;

                // Relax mode means profile difficulty 1. With no profile manager it is off, and
                // with no level config the flag is never set.
                isRelaxMode = CProfileManager.Instance ? CProfileManager.Instance.current_profile.getProperty("difficulty") == 1 : false;
                if (isRelaxMode)
                {
                    for(int i=0; i<this.transform.childCount; i++)
                    {
                        this.transform.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
        }

        private bool isRelaxMode;
        
        // Update is called once per frame
        void Update()
        {
            game_main_timer += Time.deltaTime;

            if (isRelaxMode)
                return;

            if (freeze_pause)
                return;

            game_current_timer += Time.deltaTime;
            // Only the first bar that is still visible is updated each frame, so hiding a bar is
            // what moves the countdown on to the next medal.
            if (gold_image.activeSelf)
            {
                // Fraction of the gold span still left. With a 40 second gold time and 10 seconds
                // elapsed it is (40 - 10) / 40 = 0.75, which becomes the image fill.
                float remaining = ((gold_timer - game_current_timer) / gold_timer);
                if (remaining <= 0)
                {
                    gold_image.SetActive(false);
                    gold_star_image.GetComponent<Animator>().Play("fall", -1, 0.0f);

                    medal = 2;//silver

                    game_current_timer = 0;
                }
                else
                {
                    gold_image.GetComponent<Image>().fillAmount = remaining;
                }
            }
            else
                if (silver_image.activeSelf)
            {
                float remaining = ((silver_timer - game_current_timer)/  silver_timer);
                if (remaining <= 0)
                {
                    silver_image.SetActive(false);
                    silver_star_image.GetComponent<Animator>().Play("fall", -1, 0.0f);
                    medal = 1;
                    game_current_timer = 0;
                }
                else
                {
                    silver_image.GetComponent<Image>().fillAmount = remaining;
                }
            }
            else
                if(bronze_image.activeSelf)
            {
                float remaining = ((bronze_timer - game_current_timer) / bronze_timer);
                if (remaining <= 0)
                {
                    bronze_image.SetActive(false);
                    medal = 1;
                    game_current_timer = 0;
                }
                else
                {
                    bronze_image.GetComponent<Image>().fillAmount = remaining;
                }
            }
            

        }

        public IEnumerator setFreezePause(bool b)
        {
            // The flag changes at once, so the countdown stops before the fade finishes; this runs
            // only when started with StartCoroutine.
            freeze_pause = b;

            Color _color = freeze_image.GetComponent<Image>().color;

            if (b)
            {
                snow_particle.Play();
                // Alpha steps by 0.05 every 0.05 seconds, so the overlay fades in over roughly one
                // second; the fade-out below mirrors it.
                for (float f = 0.0f; f <= 1.0f; f += 0.05f)
                {
                    _color.a = f;
                    freeze_image.GetComponent<Image>().color = _color;
                    yield return new WaitForSeconds(0.05f);
                }                
            }
            else
            {
                snow_particle.Stop();
                for (float f = 1.0f; f >= 0.0f; f -= 0.05f)
                {
                    _color.a = f;
                    freeze_image.GetComponent<Image>().color = _color;
                    yield return new WaitForSeconds(0.05f);
                }                
            }
        }
    }
}
