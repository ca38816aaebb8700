/*
 * Stretches its sprite once at Start so it exactly fills the main camera's orthographic view;
 * objects without a SpriteRenderer are left alone.
 */
using UnityEngine;

public class Scale : MonoBehaviour
{
    void Start()
    {
        Resize();
    }

    private void Resize(){
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		if (sr == null) return;

		transform.localScale = new Vector3 (1, 1, 1);

		float width = sr.sprite.bounds.size.x;
		float height = sr.sprite.bounds.size.y;

		float worldScreenHeight = Camera.main.orthographicSize * 2.0f;
		// Example: orthographicSize 5 on a 1920 by 1080 screen gives a view of 10 by about 17.8
		// world units.
		float worldScreenWidth = ((worldScreenHeight / Screen.height) * Screen.width);

		Vector3 xScale = transform.localScale;
		xScale.x = worldScreenWidth / width;
		transform.localScale = xScale;

		Vector3 yScale = transform.localScale;
		yScale.y = worldScreenHeight / height;
		transform.localScale = yScale;
	}
}
