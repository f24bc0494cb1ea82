using UnityEngine;

public class Character : MonoBehaviour
{

	/// <summary>
	/// Hit points held by this character.
	/// </summary>
	public int hp;
	public float speed;

	public Transform bullet;
	float cooldown;
	public float cooldownSet;

	DinoGame manager;
	
	void Start ()
	{
		manager = GameObject.Find ("Main Camera").GetComponent<DinoGame> ();
	}
	
	void Update ()
	{
		// The ship follows the finger, or the editor's mouse, while it is down.
		if (manager.mainTouchState != "Ended")
		{
			transform.position = Vector3.MoveTowards (transform.position, manager.mainTouchLocation, speed * Time.deltaTime);
		}

		if (manager.started && !manager.gameOver)
		{
			cooldown -= 1 * Time.deltaTime;
			if (cooldown < 0)
			{
				Instantiate (bullet, transform.position, Quaternion.identity);
				cooldown = cooldownSet;
			}
		}
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if (other.tag == "Bullet" && other.GetComponent<Bullet> ().isPlayer == false)
		{
			Hurt ();
			// Lasers pass through; ordinary bullets are used up.
			if (other.GetComponent<Bullet> ().isLaser == false)
			{
				Destroy (other.gameObject);
			}
		}
	}
	
	void Hurt ()
	{
		hp -= 1;
		// Only the hit that reaches zero ends the run, so two hits in one frame save the score once.
		if (hp == 0)
		{
			Die ();
		}
	}
	
	void Die ()
	{
		manager.SaveScore ();
		Destroy (gameObject);
	}
}
