/*
 * Binds the settings panel's sliders and toggles to the current profile and to the sound, cursor
 * and screen controllers. Two flags keep programmatic assignments from being handled as user
 * edits: isLoaded gates applySettings and isChangeVideoMode gates changeVideoMode. applySettings
 * changes the profile only in memory, and saveSettings writes it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
	public class SettingsPanelControl : MonoBehaviour 
	{
		public Slider soundSlider;
		public Slider misucSlider;
		public Toggle cursorButton;
		public Toggle full_screen_button;
		public Toggle hints_button;
		public GameObject warningPanel;
		
		private bool isLoaded = false;
		private bool isChangeVideoMode = false;

		// Use this for initialization
		void Start () 
		{
            // The guard is lowered while the toggle is set from the real screen mode, so
            // changeVideoMode returns without acting.
            isChangeVideoMode = false;
            full_screen_button.isOn = CScreenResolutionController.Instance.IsFullScreen;
		    isChangeVideoMode = true;
		}
		
		/// <summary>
		/// isLoaded starts false, so applySettings does nothing until this has run at least once;
		/// it is also false while the controls are filled from the profile.
		/// </summary>
		public void loadSettings()
		{
            CUserProfile profile = CProfileManager.Instance.current_profile;
		    isLoaded = false;
            soundSlider.value = profile.sound_volume;
            misucSlider.value = profile.music_volume;
            cursorButton.isOn = profile.isSystemCursor;
		    hints_button.isOn = profile.isShowHint;
		    isLoaded = true;
		}
		
	    public void applySettings()
	    {
            if(!isLoaded)    return;
            
            CUserProfile profile = CProfileManager.Instance.current_profile;
		    profile.music_volume = misucSlider.value;
		    profile.sound_volume = soundSlider.value;
            profile.isSystemCursor = cursorButton.isOn;
            profile.isShowHint = hints_button.isOn;
	        CSoundManager.Instance.setMusicVolume(misucSlider.value);
	        CSoundManager.Instance.setSoundVolume(soundSlider.value);
            CGameController.Instance.setSystemCursor(cursorButton.isOn);
       }

	    /// <summary>
	    /// Needs an AudioSource on the same object; a click while the sample is still playing is
	    /// ignored, and the sample uses the current sound slider value.
	    /// </summary>
	    public void playExampleSound()
	    {
            if (!this.gameObject.GetComponent<AudioSource>().isPlaying)
            {
                this.gameObject.GetComponent<AudioSource>().volume = soundSlider.value;
                this.gameObject.GetComponent<AudioSource>().Play();
            }

	    }
	    
	    
	    public void saveSettings()
	    {
	        CProfileManager.Instance.saveProfile();
	    }
	    
	    /// <summary>
	    /// When windowed mode is not available, the warning is shown and the toggle is forced back
	    /// on; the guard keeps that assignment from re-entering this method.
	    /// </summary>
	    public void changeVideoMode ()
	    {
            if (!isChangeVideoMode)
            {
                return;
            }
	        
	        isChangeVideoMode = false;
            
            CScreenResolutionController res_controller = CScreenResolutionController.Instance;
            if(res_controller.IsFailWindowed)
            {
                warningPanel.SetActive(true);
                full_screen_button.isOn = true;
            }
            else
                res_controller.IsFullScreen = full_screen_button.isOn;
            
            isChangeVideoMode = true;
	    }

	}
}
