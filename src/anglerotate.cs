/*
 * Turns the arrow to show a throw's turn value: arrowRotate maps bands between -9 and 9 onto fixed
 * z angles, from 180 degrees for -9 to -6 down to 30 for 6 to 9, 90 at zero; values between bands
 * change nothing.
 */
using UnityEngine;

public class anglerotate : MonoBehaviour {


	public void arrowRotate(float turn){
	if (turn <= -6.0f && turn >= -9.0f) {
		transform.rotation = Quaternion.Euler (0, 0, 180);
			} else if (turn <= -3.0f && turn >= -5.0f) {
		transform.rotation = Quaternion.Euler (0, 0, 120);
			} else if (turn < 0.0f && turn >= -2.0f) {
		transform.rotation = Quaternion.Euler (0, 0, 105);
			} else if (turn <= 2.0f && turn > 0.0f) {
		transform.rotation = Quaternion.Euler (0, 0, 75);
			} else if (turn == 0.0f) {
		transform.rotation = Quaternion.Euler (0, 0, 90);
			} else if (turn <= 5.0f && turn >= 3.0f) {
		transform.rotation = Quaternion.Euler (0, 0, 60);
			} else if (turn <= 9.0f && turn >=6.0f) {
		transform.rotation = Quaternion.Euler (0, 0, 30);
			}

		


	}



}
