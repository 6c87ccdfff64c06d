using UnityEngine;

public class TrackAnimator : MonoBehaviour {
	private Renderer rend;
	private float offset;
	private string text = "_MainTex";
	public float speed = 10f;

	void Start()
	{
		rend = GetComponent<Renderer>();
	}

	void FixedUpdate()
	{
		offset += speed * 0.01f;
		rend.material.SetTextureOffset(text, new Vector2(-offset, 0));
	}
}
