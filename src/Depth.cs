/*
 * Each frame sets z to y/100 plus offset, tying draw depth to height.
 */
using UnityEngine;

public class Depth : MonoBehaviour
{
	public float offset;
	
	void Start ()
	{

	}
	
	void Update ()
	{
		transform.position = new Vector3 (transform.position.x, transform.position.y, ((transform.position.y/100) + offset));
	}
}
