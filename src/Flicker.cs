/*
 * Pulses the object's x and y scale around its starting size as a sawtooth, growing linearly from
 * size − range to size + range and then jumping back.
 */
using UnityEngine;

public class Flicker : MonoBehaviour {

	private float sizeXX;
	private float sizeYY;
	private float t;
	
	private float sizeX = 10f;
	private float sizeY = 5f;
	
	public float speed = 10f;
	public float range = 1f;

	private void Start ()
	{
		sizeX = transform.localScale.x;
		sizeY = transform.localScale.y;
	}

	private void FixedUpdate ()
	{
		t += speed * Time.deltaTime;
		// t wraps into [0, 1), so a speed of 10 gives ten cycles per second.
		t %= 1f;
	
		sizeXX = Mathf.Lerp(sizeX-range, sizeX+range, t);
		sizeYY = Mathf.Lerp(sizeY-range, sizeY+range, t);
		transform.localScale = new Vector3(sizeXX, sizeYY, 1f);
	}
}
