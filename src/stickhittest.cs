/*
 * Reports collisions with the object named cricketBall by sending that ball msgfromstick with this
 * stick's name.
 */
using UnityEngine;

public class stickhittest : MonoBehaviour {

	GameObject ballscript;
	void Start () {
		ballscript = GameObject.Find ("cricketBall");
	}
	void OnCollisionEnter(Collision other){
				if (other.gameObject.name == "cricketBall") {
						ballscript.SendMessage ("msgfromstick", gameObject.transform.gameObject.name);
				
				}

		}
}
