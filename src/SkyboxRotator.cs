/*
 * Turns the scene's skybox material over time.
 */
using UnityEngine;

public class SkyboxRotator : MonoBehaviour {

	public float speed = 5f;

	private void Start () {
	
	}
	
	private void Update () {
		// The value grows without limit, for example 50 at 10 s with speed 5.
		RenderSettings.skybox.SetFloat("_Rotation", Time.time * speed);
	}
}
