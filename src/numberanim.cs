/*
 * On spawn, eases its object to a fixed position over one second while shrinking it to 0.01 scale
 * over four seconds.
 */
using UnityEngine;

public class numberanim : MonoBehaviour {
	

	// Use this for initialization
	void Start () {
		
		iTween.MoveTo(this.gameObject,iTween.Hash("position",new Vector3(-3f,7.5f,2f),"time",1,"loopType","none",
		                                          "easeType","easeInOutQuad"));
		iTween.ScaleTo(this.gameObject,iTween.Hash("x",0.01f,"y",0.01f,"z",0.01f,"time",4));

	}
}
