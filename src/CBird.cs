/*
 * Flies a sprite in a straight diagonal line across the main camera's view and respawns it on the
 * edge of a padded screen rectangle whenever it leaves that rectangle. Start computes the
 * rectangle and picks the animation set, Update moves the sprite and checks bounds, and respawning
 * picks a new direction and entry point.
 */
using UnityEngine;
using System.Collections.Generic;

public class CBird : MonoBehaviour {

	Animator animator;
	SpriteRenderer renderer;

	Vector2 screenBorderLeftDown, screenBorderRightUp;//первое - координаты левого нижнего угла, второе - координаты правого верхнего
	int directionCount = 4;
	string[] trigers = new string[4]{"FlyLB", "FlyLT", "FlyRB", "FlyRT" };
	
	public float speed = 10f;
	public float saveDistanse = 1f;
	float speedBalance = 0.6f;

	public List<RuntimeAnimatorController> BirdAnimations = new List<RuntimeAnimatorController>();
	public enum Bird {bird1=1, bird2=2, bird3=3, parrot=4, seagull=5 };
	public Bird birdType;

	public bool isLowerBg;//false == top // если птичка рисуется над задним фоном. False - отображается перед всеми объектами
	
	Vector3 flyDirection;
	float stableZ;
	Vector2 baseScale;

	void Awake() {
		animator = GetComponent<Animator>();
		renderer = GetComponent<SpriteRenderer>();
	}

// начальная инициализация 
	void Start () 
	{

		// The depth depends on isLowerBg and is applied to every respawn position.
		stableZ = (isLowerBg) ? 101 : 0.001f;
		baseScale = (Vector2)transform.localScale;
		screenBorderLeftDown = (Vector2)Camera.main.ScreenToWorldPoint(new Vector3(x:0, y:0));
		// The saveDistanse margin widens the rectangle on all sides, so the sprite is off-screen
		// before respawning.
		screenBorderLeftDown -= new Vector2(saveDistanse, saveDistanse);
		screenBorderRightUp = (Vector2)Camera.main.ScreenToWorldPoint(new Vector3(x:Screen.width, y:Screen.height));
		screenBorderRightUp += new Vector2(saveDistanse, saveDistanse);

		if (animator) {
			// Enum values start at 1, so seagull (5) needs a fifth list entry.
			animator.runtimeAnimatorController = BirdAnimations[(int)birdType-1];
		}

		generateRandomStartPosition();
	}

	void setFlyDirection(int direction) {
		// Direction 0..3: direction/2 gives the x sign and direction%2 the y sign. With speed 10
		// and direction 3, dirX = 0.5*2*10*0.6 = 6 and dirY = 3, so horizontal speed is twice
		// vertical.
		float dirX = (direction/2 - 0.5f) * 2 * speed * speedBalance;
		float dirY = (direction%2 - 0.5f) * speed * speedBalance;
		flyDirection = new Vector3(x:dirX, y:dirY); 
		if (animator) {
			animator.SetTrigger(name: trigers[direction]);
		} else {
			// Without an animator, negative scale mirrors the sprite to face its direction.
			transform.localScale = new Vector3(x:baseScale.x*Mathf.Sign(dirX), y:baseScale.y*Mathf.Sign(dirY), z:1);
		}
	}

//цикл обработки поведения объекта
	void Update () {

        // A hidden sprite does not move or respawn.
        if (!renderer.enabled) {
            return;
        }
        
        transform.position += flyDirection * Time.deltaTime;

		if (outOfScreen()) {
			generateRandomStartPosition();
		}
	}

	bool outOfScreen() {
		if (transform.position.x < screenBorderLeftDown.x) return true;
		if (transform.position.y < screenBorderLeftDown.y) return true;	
		if (transform.position.x > screenBorderRightUp.x) return true;
		if (transform.position.y > screenBorderRightUp.y) return true;
		return false;
	}

	void generateRandomStartPosition () {
		setFlyDirection( direction : Random.Range(0, directionCount) );
		Vector2 areaSize = screenBorderRightUp - screenBorderLeftDown;
		float totalLength = areaSize.x + areaSize.y;
		// A point on half the rectangle's perimeter: up to the width picks a horizontal edge,
		// beyond it a vertical edge. With a 20x10 area, 25 gives a vertical edge 5 units up.
		float fullRandom = Random.Range(0, totalLength);
		Vector3 startPos;
		if (fullRandom <= areaSize.x) {
			if (flyDirection.y < 0) {
				startPos = new Vector2(x:screenBorderLeftDown.x + fullRandom, y:screenBorderRightUp.y);
			} else {
				startPos = new Vector2(x:screenBorderLeftDown.x + fullRandom, y:screenBorderLeftDown.y);
			}
		} else {
			fullRandom -= areaSize.x;
			if (flyDirection.x < 0) {
				startPos = new Vector2(x:screenBorderRightUp.x, y:screenBorderLeftDown.y + fullRandom);
			} else {
				startPos = new Vector2(x:screenBorderLeftDown.x, y:screenBorderLeftDown.y + fullRandom);
			}
		}
		// A Vector2 has no z, so the depth is set afterwards.
		startPos.z = stableZ;
		transform.position = startPos;
	}
}
