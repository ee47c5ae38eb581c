using UnityEngine;

/// <summary>
/// Скрипт анимирует пеншение ворот при подъеме ворот
/// </summary>
public class CDoor : MonoBehaviour 
{
	private Transform Flap;///<часть дверки, которая крутиться относительно себя
	public float speed;///<скорость вращения рфдмаисра сек
	public float minAngle;///<минимальный угол поворота вокруг себя
	public float maxAngle;///<максимальны угол поворота вокруг себя
	public Material FlapMaterial;///<материал с растением на поверхности
	public Vector2 minOffset=new Vector2(-0.35f,0);///<значения для раступа текстуры
	public Vector2 maxOffset=new Vector2(-0.22f,0.24f);///<значения для раступа текстуры
	private float yAngle=0;///<текущий угол вращения по оси 
	private float openSign=-1;///<направление вращения при подйеме
	private float closeSign=1;
	private float sign=0;
	void Awake()
	{
		// Index 2 takes the third Transform found, counting this object first, so the flap must
		// sit at that position in the hierarchy.
		Flap=GetComponentsInChildren<Transform>()[2]; //получить объект вращения
		MeshRenderer flap_mesh = Flap.gameObject.GetComponent<MeshRenderer>();
		// Writing to .material already hands back a per-renderer copy; the explicit copy makes
		// sure the texture offset changes only this gate.
		flap_mesh.material=new Material(flap_mesh.material); // создания нового материала ,старый материал влиет на все объекты на сцене, которым была назначена
		FlapMaterial=flap_mesh.material;
		setShadowOffset();
	}
	
	// Update is called once per frame
	/// <summary>
	/// Update this instance.
	/// поворот дверки вокруг свой оси
	/// </summary>
	void Update () 
	{
		// sign is 0 until StartAnimation or ContinueAnimation sets it, and while it is 0 the gate
		// does not move.
		yAngle+=Time.deltaTime*speed*sign;//угол для вращения
		setShadowOffset();
		Flap.localRotation=Quaternion.Euler(0,yAngle,0);//поворачиваем
		// Reaching a limit turns the motion around; a sign forced to 0 by OpenAndStop or
		// CloseAndStop stops it at that limit instead.
		if(yAngle<=minAngle) // изменение ненаправления вращения
			sign=closeSign;
		if(yAngle>=maxAngle)
			sign=openSign;
	}
	/// <summary>
	/// Start this instance.
	/// </summary>
		void Start()
		{
			StartAnimation();
		}
		
	/// <summary>
	/// Start closing animation.
	/// </summary>
		public void StartAnimation()
		{
			yAngle=maxAngle;
		resetSigns();
		}
	/// <summary>
	/// Stops the animation.
	/// </summary>
		public void StopAnimation()
		{
			sign=0;
		}
	/// <summary>
	/// Continues the animation.
	/// в том направление, какое ближник
	/// </summary>
		public void ContinueAnimation()
		{
			if(sign!=0)
				return;
			// Turns toward whichever limit is nearer, then restores both turn-around signs.
			if((yAngle-minAngle)>(maxAngle-yAngle))
				sign=1;
			else
				sign=-1;
		resetSigns();
		}
	
	/// <summary>
	/// Opens animation this and stop.
	/// открыть и остановиться, если враг пойдет назад 
	/// </summary>
		public void OpenAndStop()
		{
			closeSign=0;
		}
	/// <summary>
	/// Closes animation this and stop.
	/// закрыть и остановиться, если враг пойдет вперед
	/// </summary>
		public void CloseAndStop()
		{
			openSign=0;
		}

	private void resetSigns()
	{
		openSign=-1;
		closeSign=1;
	}
		
/// <summary>
/// смещаем текстуру, чтобы КУСТИК опускался 
/// </summary>
	void setShadowOffset()
	{
		// ratio runs 0 at minAngle to 1 at maxAngle; minAngle equal to maxAngle divides by zero.
		float ratio=(yAngle-minAngle)/(maxAngle-minAngle);//выичсялем коэффициент текущего угла от 0.0 до 1.0
		float ratioSqr=ratio*ratio;
		// This blends by ratio squared, so it is not linear: at ratio 0.5 the offset is
		// 0.75*maxOffset+0.25*minOffset.
		Vector2 offset=maxOffset*(1-ratioSqr)+minOffset*ratioSqr;//линейные приближение от min до max
		FlapMaterial.SetTextureOffset("_DetailAlbedoMap",offset);//задание преловое смещению
	}
}
