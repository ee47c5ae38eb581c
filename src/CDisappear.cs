/*
 * Places the image at a given position and fades its alpha from showTime down toward zero each
 * frame, keeping a white tint.
 */
using UnityEngine;
using UnityEngine.UI;

public class CDisappear : MonoBehaviour {
	public Image image;
	public float showTime = 3.0f;
	float timeToEnd=-1;

	void Start () {

	}

	public void Show(Vector2 position)
	{
		transform.position = position;
		timeToEnd = showTime;
	}

	//Opacity
	void Update () {
		if(timeToEnd > 0)
		{
			timeToEnd-=Time.deltaTime;
			image.color = new Color(1,1,1,timeToEnd);
		}
	}
}
