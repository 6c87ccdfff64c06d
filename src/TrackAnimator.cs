/*
 * Scrolls the main texture leftward; with speed 10, the offset grows 0.1 each physics step.
 */
using UnityEngine;

public class TrackAnimator : MonoBehaviour {
	private Renderer rend;
	private float offset;
	private string textureName = "_MainTex";
	public float speed = 10f;

	void Start()
	{
		rend = GetComponent<Renderer>();
	}

	void FixedUpdate()
	{
		offset += speed * 0.01f;
		rend.material.SetTextureOffset(textureName, new Vector2(-offset, 0));
	}
}
