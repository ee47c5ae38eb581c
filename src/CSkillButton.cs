/*
 * Drives a skill button through a cooldown. Clicking disables the button, runs the skill callback
 * and starts a timer that drains two fill images. When the timer runs out, the button is enabled
 * again with a particle effect and a ready sound. Child images are found by name in Awake, and
 * setParametrs supplies the sprites, the callback and the cooldown length.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


namespace game
{
    public class CSkillButton : MonoBehaviour
    {

        private Image skillImage;
        private Image inactivImage;
        private Image inactiveSkillImage;
        private Button button;
        private Color dimColor;
        private ParticleSystem particle;
        private float cooldown;
        public float cooldownTime;

        public bool isTimerActive;

        public AudioClip skill_ready_clip;
        public AudioClip skill_press_clip;

        private Button.ButtonClickedEvent onSkillButtonClick;

        public Button.ButtonClickedEvent OnSkillButtonClick
        {
            get { return onSkillButtonClick; }
            set { onSkillButtonClick = value; }
        }

        void Awake()
        {
            button = this.gameObject.GetComponent<Button>();
            // Child images are matched by exact object name; any that is not found stays null.
            foreach (Image image in this.gameObject.GetComponentsInChildren<Image>())
            {
                if (image.name == "SkillImage")
                    skillImage = image;
                if (image.name == "InactivImage")
                    inactivImage = image;
                if (image.name == "InactiveSkillImage")
                    inactiveSkillImage = image;
            }

            particle = this.gameObject.GetComponentInChildren<ParticleSystem>();

            // The skill image's starting color is kept as the dimmed look restored on every
            // deactivation.
            dimColor = skillImage.color;
            button.onClick.AddListener(disactivateButton);
            // This runs before the AudioSource is added below, so the first call plays no press
            // sound unless the object already has an AudioSource.
            disactivateButton();

            // Clearing the flag after that call leaves the button disabled with its timer stopped
            // until isTimerActive is set again from outside.
            isTimerActive = false;

            AudioSource _audio = this.gameObject.AddComponent<AudioSource>();
            _audio.loop = false;
        }

        public void setParametrs(Sprite activeSkill, Sprite inactiveSkill, SkillDelegate _delegate, string f_name, float fullTime)
        {
            cooldownTime = fullTime;
            cooldown = fullTime;
            skillImage.sprite = activeSkill;
            inactiveSkillImage.sprite = inactiveSkill;
            // Listeners run in the order they were added, so disactivateButton from Awake starts
            // the cooldown before the skill callback runs. Each call to this method adds another
            // listener.
            button.onClick.AddListener(
                delegate
                {
                    _delegate(f_name);
                }
            );
        }

        public void setCooldown(float cd)
        {
            if (cd > 1f) cd = 1f;
            if (cd < 0f) cd = 0f;
            // cd is the share of the cooldown already passed: with cooldownTime 10 and cd 0.3, 7
            // seconds remain.
            cooldown = (1f - cd) * cooldownTime;
        }

        void Update()
        {
            if (!isTimerActive) return;

            cooldown -= Time.deltaTime;
            // The fill runs from 1 at the start of the cooldown down to 0 at its end.
            var normalizedT = cooldown / cooldownTime;
            inactivImage.fillAmount = normalizedT;
            inactiveSkillImage.fillAmount = normalizedT;
            

            // Once the remaining time drops below zero the button is enabled again, and this stops
            // the timer.
            if (cooldown < 0)
            {
                activateButton();
            }
        }

        void disactivateButton()
        {
            // Disables the button, restores the dim color, resets the full cooldown and starts the
            // timer, then plays the press clip at the sound manager's volume, or at 1 without one.
            button.interactable = false;
            skillImage.color = dimColor;
            cooldown = cooldownTime;
            particle.Stop();
            isTimerActive = true;

            AudioSource _audio = this.gameObject.GetComponent<AudioSource>();
            if (_audio)
            {
                if (CSoundManager.Instance)
                {
                    _audio.volume = (CSoundManager.Instance.sound_volume);
                }
                else
                {
                    _audio.volume = (1.0f);
                }

                _audio.clip = skill_press_clip;
                _audio.Play();
            }
        }

        void activateButton()
        {
            // The ready clip uses the same volume rule as the press clip.
            particle.Play();
            button.interactable = true;
            skillImage.color = Color.white;
            isTimerActive = false;

            AudioSource _audio = this.gameObject.GetComponent<AudioSource>();
            if (CSoundManager.Instance)
            {
                _audio.volume = (CSoundManager.Instance.sound_volume);
            }
            else
            {
                _audio.volume = (1.0f);
            }
            _audio.clip = skill_ready_clip;
            _audio.Play();
            
        }
    }

}
