/*
 * On each left-button press, raycasts from the mouse and raises the static onClick event with the
 * hit object, unless GameManager.facebookLoginChk is set.
 */
using UnityEngine;

public class playscreen : MonoBehaviour {
	
	public delegate void onclickevent(GameObject go);
	
	public static event onclickevent onClick;
	
	// Update is called once per frame
	void Update ()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		if (Input.GetMouseButtonDown(0) && Physics.Raycast(ray, out hit))
		{
			if(!GameManager.facebookLoginChk)
			{
				if (onClick != null)
					onClick(hit.transform.gameObject);
			}
		}
	}
}
