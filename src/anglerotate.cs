using UnityEngine;

public class anglerotate : MonoBehaviour {


	/// <summary>
	/// The input is a whole-number turn from -9 to 8. Each band maps to a fixed arrow angle, and 0
	/// points straight at 90°. A non-integer between bands, such as -5.5, leaves the rotation
	/// unchanged.
	/// </summary>
	public void arrowRotate(float valuse){
	if (valuse <= -6.0f && valuse >= -9.0f) {
		transform.rotation = Quaternion.Euler (0, 0, 180);
			} else if (valuse <= -3.0f && valuse >= -5.0f) {
		transform.rotation = Quaternion.Euler (0, 0, 120);
			} else if (valuse < 0.0f && valuse >= -2.0f) {
		transform.rotation = Quaternion.Euler (0, 0, 105);
			} else if (valuse <= 2.0f && valuse > 0.0f) {
		transform.rotation = Quaternion.Euler (0, 0, 75);
			} else if (valuse == 0.0f) {
		transform.rotation = Quaternion.Euler (0, 0, 90);
			} else if (valuse <= 5.0f && valuse >= 3.0f) {
		transform.rotation = Quaternion.Euler (0, 0, 60);
			} else if (valuse <= 9.0f && valuse >=6.0f) {
		transform.rotation = Quaternion.Euler (0, 0, 30);
			}

		


	}



}
