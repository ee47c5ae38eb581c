/*
 * Lists up to five local player profiles, lets the player create, select and delete them, and
 * switches the active profile's difficulty. Names live in preference keys PlayerName0, PlayerName1
 * and so on, which are kept contiguous by rewriting them from the in-memory playersNames list
 * after every change. Start rebuilds that list, then reloads the last used profile through
 * safetyLoadProfile, which decides whether this panel, the create panel or the error message is
 * shown. activeIndex equal to playersNames.Count means nothing is selected, and the delete and
 * select handlers rely on that.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace game
{
	public class NewPlayerControl : MonoBehaviour
	{
		public List<UnityEngine.UI.Text> textFields;
		public Image border;
		public CMainMenuScene main;
		public GameObject deletePanel;
		public GameObject createPanel;
		
		public Button createPanelCanselButton;
		public Button createPanelOkButton;
		
		public GameObject mesagePanel;
		
		public InputField inputField;
		public Text messageField;
		public List<Toggle> modeButtons;
		
		/// <summary>
		/// Vertical tolerance, in world units, that OnMouseDown allows between a click and a name
		/// row.
		/// </summary>
		private float epsilon = 0.5f;
		private string key = "PlayerName";
		private List<String> playersNames;
		private int activeIndex;
		private int maxPlayerCount = 5;
		private bool flagNotReSetDifficulty = false;
		/// <summary>
		/// Sentinel returned when no last player is stored; safetyLoadProfile treats it as a
		/// successful load so that no error is shown on first launch.
		/// </summary>
		private string defaultValue = "%#$!";
		
		
		
		// Use this for initialization
		void Start ()
		{            
		    loadPlayersName();
		    fillPlayersName();	    
		    // Only letters and digits are accepted; returning '\0' makes the InputField drop the
		    // typed character.
		    inputField.onValidateInput += delegate(string input, int charIndex, char addedChar) {return char.IsLetterOrDigit(addedChar) ? addedChar : '\0';}; 
		    transform.position = new Vector3(0, 0, 0);
		    
		    // The stored difficulty sets the mode toggles before the load, so the toggles match
		    // the profile being loaded.
		    string name = CProfileManager.GetString("last_player_name", defaultValue);
		    int difficilty = CProfileManager.GetInt("last_player_Difficulty", 0);
            setActivModeButtons(difficilty);
            safetyLoadProfile(name, difficilty);
		}
		
		/// <summary>
		/// Loads a profile and then arranges the panels: with no players the create panel is forced
		/// open; otherwise this panel is hidden, then shown again if the load failed. The selection
		/// is then moved to the loaded name, or to row 0 when the name is missing.
		/// </summary>
		private bool safetyLoadProfile(string profileName, int profileDifficulty)
		{
		    bool loadResult = tryLoadProfile(profileName, profileDifficulty);
            CGameController.Instance.setSystemCursor(CProfileManager.Instance.current_profile.isSystemCursor);
            // Any result or error message that tryLoadProfile produced for the sentinel name is
            // overridden here.
            if (defaultValue == profileName)
            {
                loadResult = true;
                mesagePanel.SetActive(false);
            }
		    
		    if (playersNames.Count <= 0)
		    {
		        main.showPanel(gameObject);
		        activateCreatePanel(true);
		    }
		    else
		    {
		        gameObject.SetActive(false);
		    }
		        
		    if(!loadResult)
		    {
		        main.showPanel(gameObject);
		    }
		    
		    findActiveIndex(profileName);
		    // findActiveIndex leaves Count when the name is absent, so selection falls back to the
		    // first row, even when the list is empty.
		    if(activeIndex >= playersNames.Count)	setActiveIndex(0);
            
            return loadResult;
		}
		
		/// <summary>
		/// Reads keys from PlayerName0 upward and stops at the first missing index. Names whose
		/// profile does not read back as READ_SUCCESS are dropped and their profile deleted, and
		/// fillPlayersName then rewrites the keys without gaps. Example: "Ann" reads, "Bob" fails,
		/// so the list becomes [Ann] and key 1 is removed.
		/// </summary>
		private void loadPlayersName()
		{
            playersNames = new List<string>();

		    for(int i = 0; CProfileManager.HasKey(key + i); ++i)
		    {
		        string name = CProfileManager.GetString(key + i, string.Empty);
		        if (CProfileManager.Instance.checkProfile(name) == READ_PROFILE_RESULT.READ_SUCCESS)
		        {   
		            playersNames.Add(name);
		        }
		        else
		        {
		            CProfileManager.Instance.deleteProfile(name);
		        }
		    }
		    
		    fillPlayersName();
		    if (playersNames.Count >= maxPlayerCount)
		        CommonIncludes.getChildGameObject(this.gameObject, "create_button").GetComponent<Button>().interactable = false;
        }
		
		/// <summary>
		/// Selects the row holding searchName; if none matches, activeIndex becomes Count, meaning
		/// no selection.
		/// </summary>
		private void findActiveIndex(string searchName)
		{
		    for(int i = 0; i < playersNames.Count; ++i)
		    {
		        if(playersNames[i] == searchName)
		        {
		            setActiveIndex(i);
		            return;
		        }
		    }
            
            setActiveIndex(playersNames.Count);
		}
		
		private void setActiveIndex(int index)
		{
		    activeIndex = index;
		    // The border only moves for indices that have a text field, so Count as the 'no
		    // selection' index with five players leaves it where it was.
		    if(index < textFields.Count)
		        border.transform.position = textFields[index].transform.position;
		}
		
		/// <summary>
		/// textFields needs at least as many entries as playersNames, otherwise indexing it fails;
		/// extra fields are blanked and their keys deleted before the preferences are saved.
		/// </summary>
		private void fillPlayersName()
		{
		     for(int i = 0; i < playersNames.Count; ++i)
		    {
		        CProfileManager.DeleteKey(key + i);
		        textFields[i].text = playersNames[i];
                CProfileManager.SetString(key + i, playersNames[i]);
		    }
		    for(int i = playersNames.Count; i < textFields.Count; ++i)
		    {
		        CProfileManager.DeleteKey(key + i);
		        textFields[i].text = string.Empty; 
		    }
		    CProfileManager.SavePlayerPrefs();
        }

		/// <summary>
		/// Ignored while any modal panel is open. The click's world y is compared with each filled
		/// row; a row at y=1.2 and a click at y=1.5 differ by 0.3, under 0.5, so that row is
		/// selected and the search stops.
		/// </summary>
		private void OnMouseDown()
		{
		    if(deletePanel.activeSelf)  return;
		    if(createPanel.activeSelf)  return;
		    if(mesagePanel.activeSelf)  return;
		    
		    float mouseY = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
		    for(int i = 0; i < playersNames.Count; ++i)
		    {
		        if(Math.Abs(textFields[i].transform.position.y - mouseY) < epsilon)
		        {
		            setActiveIndex(i);
		            break;
		        }
		    }
		}
		
		/// <summary>
		/// With no players, Cancel is disabled and main.isIgnorEsc is set, so the panel can only be
		/// left by creating a profile; closing clears the flag again.
		/// </summary>
		public void activateCreatePanel(bool isActivate)
		{
		    createPanel.SetActive(isActivate);
   		    if(isActivate)
            {
		        inputField.ActivateInputField();
                createPanelCanselButton.interactable = playersNames.Count > 0;
                if(playersNames.Count <= 0)
                {
                    main.isIgnorEsc = true;	            
                }
                OnTextChange();
            }
            else
            {
                main.isIgnorEsc = false;
            }
		}
         
		/// <summary>
		/// OK is enabled only for non-empty text that matches no existing name exactly; the
		/// comparison is case-sensitive.
		/// </summary>
		public void OnTextChange()
		{
		    createPanelOkButton.interactable = inputField.text.Length > 0;
		    for(int i = 0; i < playersNames.Count; ++i)
		    {
		        if(playersNames[i] == inputField.text)
		        {
		            createPanelOkButton.interactable = false;
		        }
		    }
		    
		}
		
		/// <summary>
		/// Repeats the OnTextChange checks, since the method can also be reached while OK would
		/// have been disabled.
		/// </summary>
		public void createNewPlayer()
		{
		    string newPlayerName = inputField.text;
		    if(newPlayerName == string.Empty)   return;
		    
		    foreach(string n in playersNames)
		    {
		        if(n == newPlayerName)
		        {
		            return;
		        }
		    }
		    if(playersNames.Count < maxPlayerCount)
		    {
		        // Set before Add, so Count still equals the index the new name is about to take.
		        setActiveIndex(playersNames.Count);
		        playersNames.Add(newPlayerName);
		        fillPlayersName();

                CProfileManager.Instance.createProfile(newPlayerName);
		        CProfileManager.SetString("last_player_name", newPlayerName);
		        
		        if (playersNames.Count >= maxPlayerCount)
		            CommonIncludes.getChildGameObject(this.gameObject, "create_button").GetComponent<Button>().interactable = false;
			}
		    // The panel closes and the input is cleared even when the limit prevented adding the
		    // name.
		    activateCreatePanel(false);
		    inputField.text = string.Empty;
		}

		public void activateDeletePanel(bool isActivate)
		{
		    deletePanel.SetActive(isActivate);
		}
		
		/// <summary>
		/// Removes the selected name and moves the selection back one row if it pointed past the
		/// new end: with [A,B,C] and row 2 deleted, the list is [A,B] and row 1 is selected. Keys
		/// are rewritten before the profile itself is deleted.
		/// </summary>
		public void deleteActivePlayer()
		{
			if(activeIndex >= playersNames.Count)	return;
		    
		    string playerName = playersNames[activeIndex];
		    playersNames.RemoveAt(activeIndex);
		    if(activeIndex >= playersNames.Count && activeIndex > 0)
		        setActiveIndex(activeIndex - 1);
		    
		    fillPlayersName();
		    activateDeletePanel(false);
		    
		    CProfileManager.Instance.deleteProfile(playerName);
		    if (playersNames.Count <= 0)
	        {
	            activateCreatePanel(true);
	        }
		    
	    	if (playersNames.Count < maxPlayerCount)
        		CommonIncludes.getChildGameObject(this.gameObject, "create_button").GetComponent<Button>().interactable = true;
		}
		
		/// <summary>
		/// Selecting a player always loads difficulty 0 and resets the mode toggles to match; the
		/// panel closes only on a successful load.
		/// </summary>
		public void selectActivePlayer()
		{
		    if(activeIndex >= playersNames.Count)	return;
		    
		    string playerName = playersNames[activeIndex];
		    if(safetyLoadProfile(playerName, 0))
            {
                CProfileManager.SetInt("last_player_Difficulty", 0);
                setActivModeButtons(0);
                main.hideCurrentPanel();
            }
		}
        
        public void activateMessagePanel(string mesage)
        {
            mesagePanel.SetActive(true);
            messageField.text = TextReplaceController.instance.getTextByKey(mesage);
        }
        
        /// <summary>
        /// On FILE_NOT_FOUND or HASH_DOES_NOT_MATCH the profile is deleted and its name is removed
        /// through findActiveIndex and deleteActivePlayer, which moves the selection. The error is
        /// then shown and the last name forgotten. HASH_NOT_FOUND falls to the default branch and
        /// is handled like success, which saves the profile and stores it as the last one.
        /// </summary>
        private bool tryLoadProfile(string name, int difficulty)
        {
            switch (CProfileManager.Instance.loadProfile(name, difficulty))
            {
                case READ_PROFILE_RESULT.FILE_NOT_FOUND:
                case READ_PROFILE_RESULT.HASH_DOES_NOT_MATCH:
                    CProfileManager.Instance.deleteProfile(name);
                    findActiveIndex(name);
                    deleteActivePlayer();
                    activateMessagePanel("ErrorSaveGameMessage");
                    CProfileManager.DeleteKey("last_player_name");
                    return false;
                case READ_PROFILE_RESULT.READ_SUCCESS:
                default:
                    CProfileManager.Instance.saveProfile();
                    CProfileManager.SetString("last_player_name", name);
                    CProfileManager.SetInt("last_player_Difficulty", difficulty);
                    return true;
            }
        }
        
        /// <summary>
        /// While the flag is set, reSetDifficulty returns at once, so the toggles can be switched
        /// here without reloading a profile.
        /// </summary>
        private void setActivModeButtons(int index)
        {
            flagNotReSetDifficulty = true;

            for(int i = 0; i < modeButtons.Count; ++i)
                modeButtons[i].isOn = (index == i);
            
            flagNotReSetDifficulty = false;
        }
        
        /// <summary>
        /// Reloads the last named player at the new difficulty, then copies cursor, hint and volume
        /// settings from the profile that was active before. Those settings therefore carry over,
        /// and the volumes are applied if a sound manager exists. prof must be read before
        /// safetyLoadProfile replaces current_profile.
        /// </summary>
        public void reSetDifficulty(int difficulty)
        {
            if (flagNotReSetDifficulty)
            {
                return;
            }

            CUserProfile prof = CProfileManager.Instance.current_profile;
            string name = CProfileManager.GetString("last_player_name", String.Empty);
            safetyLoadProfile(name, difficulty);
            CUserProfile newProfile = CProfileManager.Instance.current_profile;
            newProfile.isSystemCursor = prof.isSystemCursor;
            newProfile.isShowHint = prof.isShowHint;
            newProfile.music_volume = prof.music_volume;
            newProfile.sound_volume = prof.sound_volume;
            if (CSoundManager.Instance)
            {
                CSoundManager.Instance.setMusicVolume(newProfile.music_volume);
                CSoundManager.Instance.setSoundVolume(newProfile.sound_volume);
            }

            CProfileManager.Instance.saveProfile();
        }
        
    }
}
