/*
 * Stretches this object's sprite once at start so that it fills the main orthographic camera's
 * view.
 */
using UnityEngine;

public class screenResolution : MonoBehaviour 
{
	void Start()
	{
		Resize();
	}
	void Update()
	{
		
	}
	void Resize()
	{
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		if (sr == null) return;
		
		transform.localScale = new Vector3(1, 1, 1);
		
		float width = sr.sprite.bounds.size.x;
		float height = sr.sprite.bounds.size.y;
		
		// Example: orthographic size 5 on a 1920x1080 screen gives a 10 by 17.78 world view, so a
		// 2 by 1 sprite scales by 8.89 on x and 10 on y.
		float worldScreenHeight = Camera.main.orthographicSize * 2;
		
		float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;
		
		Vector3 xWidth = transform.localScale;
		xWidth.x = worldScreenWidth / width;
		transform.localScale = xWidth;
		
		Vector3 yHeight = transform.localScale;
		yHeight.y = worldScreenHeight / height;
		transform.localScale = yHeight;
	}
	
}
