using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace game{
/// <summary>
/// Skript befindet sich im Panel "Dialog_Panel" . 
/// Haelt alle Aktionen des Dialog-Panels.
/// <para>Skript hole Information aus CLevelConfig. Ziel ist es, dass der Spieler 
/// Dialog liest und im Anschluss die Ressourcen ihn interessieren, was nuetzlich bei einem neuen Artefakt sein kann.</para>
/// </summary>
public class CDialog : MonoBehaviour 
{
	public GameObject dialog_panel;
	public Image pers_left;			///<Bild zur Person links
	public Image pers_right;
	public Image bubble_left;		///<Bild Dialog-Blase zur Person links
	public Image bubble_right;
	private string left_name;		///<Person links Key
	private string right_name;
	private string strings_key;		///<Prefix des Key, textdataset
	private Text text_left;			///<Komponente Text in Dialog links
	private Text text_right;
	private bool is_left_first=true;///<Person links wird als erste reden
	/// <summary>
	/// Starts at 1, so the first line read has key strings_key+"1"; each later line adds one to the
	/// number.
	/// </summary>
	private int current_string=1;	///<Zeile aus dem Textdataset gelesen , Prefix strings_key+current_string

	// Use this for initialization
	/// <summary>
	/// Start this instance.
	/// 
	/// </summary>
	void Start () 
	{
		//wenn Werte in Config stehen, dann nehme die Werte aus Config
		if(CLevelConfig.Instance)
		{
			left_name=CLevelConfig.Instance.dialog_left_name;
			right_name=CLevelConfig.Instance.dialog_right_name;
			strings_key=CLevelConfig.Instance.dialog_key;
			is_left_first=CLevelConfig.Instance.dialog_left_first;
		}
		//wenn Dialog Texte gibt dann starte Dialog
		if(strings_key!=string.Empty)
		{
			//Diealog-Panel anzeigen
			dialog_panel.SetActive(true);
			//Zeit im Levelstopp
			Time.timeScale=0;
			//stelle Bilder des Personen dar
			pers_left.sprite=Resources.Load<Sprite>(left_name);
			if(TextReplaceController.instance)//Namen darstellen
				CommonIncludes.getChildGameObject(dialog_panel,"left_pers_name").GetComponent<Text>().text=getNameByKey(left_name);
			// An empty right name means a single-speaker dialog, so the right portrait and its
			// backgrounds are hidden.
			if(right_name!=string.Empty)
			{
				pers_right.sprite=Resources.Load<Sprite>(right_name);
				if(TextReplaceController.instance)
					CommonIncludes.getChildGameObject(dialog_panel,"right_pers_name").GetComponent<Text>().text=getNameByKey(right_name);
			}
			else //wenn kein Frau sonder Dialog mit nur links dann alle elemete rechts ausblenden
			{
				pers_right.gameObject.SetActive(false);
				CommonIncludes.getChildGameObject(dialog_panel,"right_bg").SetActive(false);
				CommonIncludes.getChildGameObject(dialog_panel,"right_hg").SetActive(false);
			}
			
			// Both text fields are found for either order; line 1 opens in the bubble of the person
			// who speaks first (the left one when is_left_first, else the right one).
			text_left=CommonIncludes.getChildGameObject(bubble_left.gameObject,"text").GetComponent<Text>();
			text_right=CommonIncludes.getChildGameObject(bubble_right.gameObject,"text").GetComponent<Text>();
			{
				//sichtbar machen die Blase der ersten Person
				bubble_left.gameObject.SetActive(is_left_first);
				bubble_right.gameObject.SetActive(!is_left_first);
				//Text aus Sprache holen
				string current_text=string.Empty;
				if(TextReplaceController.instance)
					current_text=TextReplaceController.instance.getTextByKey(strings_key+current_string);
				// An empty string (no text controller) or the "%key%" placeholder (no text for line
				// 1) ends the dialog, as the placeholder does in showNextString.
				if(current_text==string.Empty || current_text==("%"+strings_key+current_string+"%")) //Keine Text gelesen. Verlasse Dialog
				{
					hidePanel();
					return;
				}
				else if(current_text=="-")//nächste Text vorlesen, damit Gui nicht wird
					showNextString();
				else
					(is_left_first?text_left:text_right).text=current_text;
			}
		}
		else //kein Dialog
		{
			Time.timeScale=1; //ausgehaltet Level
			dialog_panel.SetActive(false);
			CLevelController.Instance.gameObject.GetComponentInChildren<СUseArtefactsController>(true).gameObject.SetActive(true);//anzeigen Artefakt Gui
		}
	}

/// <summary>
/// шаблон для ключа в определлении  перед строкой  left_pers_name   right_pers_name
/// </summary>
/// <param name="_name">Persons key dieses Dialegs.</param>
/// <returns>Name der Person zum Persons key.</returns>
	private string getNameByKey(string _name)
	{
		// A key with no text comes back as "%key%"; if that happens, the part after the last
		// underscore is dropped and the lookup tried again, e.g. "hero_2" falls back to
		// "hero_name".
		string ret=TextReplaceController.instance.getTextByKey(_name+"_name");
		if(ret!=("%"+_name+"_name%"))
			return ret;
		// A name with no underscore makes LastIndexOf return -1, and Substring then throws.
		_name=_name.Substring(0,_name.LastIndexOf('_'));
		return TextReplaceController.instance.getTextByKey(_name+"_name");
	}

	/// <summary>
	/// Update this instance.
	/// Maus aktionen werden abzugefangen
	/// </summary>
	void Update () 
	{
		// Update keeps running while timeScale is 0, so clicks still move the dialog on during the
		// pause.
		if(dialog_panel.activeSelf && Input.GetMouseButtonUp(0))
			showNextString();
	}

	/// <summary>
	/// Shows the next string.
	/// Hole die nächste Zeile aus JSON Datei, stelle diese Zeile dar und falls das JSON KEY "-" oder den Text keine länger habe, 
	/// verlass die Dialog-Panel
	/// </summary>
	private void showNextString()
	{
		current_string++;
		string current_text=string.Empty;
		if(TextReplaceController.instance)
			current_text=TextReplaceController.instance.getTextByKey(strings_key+current_string);
		// The end of the dialog is the first number with no text, which comes back as the "%key%"
		// placeholder.
		if(current_text==("%"+strings_key+current_string+"%")) //wenn text  leiste dann verlasse Dialpg
		{
			hidePanel();
			return;
		}
		// Speakers alternate on each line: whichever bubble is visible is hidden and the other one
		// gets the new text.
		if(bubble_left.gameObject.activeSelf) //plaziere Text in DialogBllase links
		{
			bubble_left.gameObject.SetActive(false);
			bubble_right.gameObject.SetActive(true);
			text_right.text=current_text;
		}
		else //plaziere Text in DialogBllase rechts
		{
			bubble_right.gameObject.SetActive(false);
			bubble_left.gameObject.SetActive(true);
			text_left.text=current_text;
		}
		// A "-" line still flips the bubble before the next line is fetched, so it hands the turn
		// to the other speaker.
		if(current_text=="-") //Text ist leer , suche den nächsten
			showNextString();
	}

	/// <summary>
	/// Hides the panel.
	/// alle Dialog Panel-elemete werden nicht sichbar und Zeit im Spiel geht weiter
	/// </summary>
	private void hidePanel()
	{
		Time.timeScale=1;
		dialog_panel.SetActive(false);
		CLevelController.Instance.gameObject.GetComponentInChildren<СUseArtefactsController>(true).gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Shows the bubble.
	/// </summary>
	/// <returns>The bubble.</returns>
	/// <param name="_timer">Timer.</param>
	/// <param name="_bubble">Bubble.</param>
	private IEnumerator showBubble(float _timer, Image _bubble)
	{
		float elapsed_time=0;
		while(elapsed_time<_timer)
		{
			elapsed_time+=Time.deltaTime;
			// Scales the bubble from 0 to 1 over _timer seconds; deltaTime is 0 while timeScale is
			// 0, so the growth stalls during the paused dialog.
			_bubble.rectTransform.localScale=Vector3.Lerp(new Vector3(0,0,1),new Vector3(1,1,1),elapsed_time/_timer);
			yield return new WaitForEndOfFrame();
		}
	}
}
}
