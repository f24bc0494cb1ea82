using UnityEngine;

public class Character : MonoBehaviour
{

	/// <summary>
	/// Hit points held by this character.
	/// </summary>
	public int hp;
	
	void Start ()
	{
	}
	
	void Update ()
	{
		
	}
	
	void Hurt ()
	{
	}
	
	void Die ()
	{
				
	}
}
