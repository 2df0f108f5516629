// Stand-in for the iTween animation library: MoveTo and ScaleTo really move or scale the object
// to the target over "time" seconds, frame by frame, easeInOutQuad when it is named, linear
// otherwise.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	bool scale, easeInOutQuad;
	Vector3 from, to;
	float duration, elapsed;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Begin(target, args, false, (Vector3)args["position"]);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Vector3 s = target.transform.localScale;
		Begin(target, args, true, new Vector3(Get(args, "x", s.x), Get(args, "y", s.y), Get(args, "z", s.z)));
	}

	static float Get(Hashtable args, string key, float unset)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : unset;
	}

	static void Begin(GameObject target, Hashtable args, bool scale, Vector3 to)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.scale = scale;
		tween.from = scale ? target.transform.localScale : target.transform.position;
		tween.to = to;
		// Keys such as delay or oncomplete are ignored in this stub, while iTween honours them.
		tween.duration = Get(args, "time", 1);
		// Other easeTypes run linear in this stub, while iTween applies them and defaults to
		// easeOutExpo.
		tween.easeInOutQuad = "easeInOutQuad".Equals(args["easeType"]);
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = duration > 0 ? Mathf.Clamp(elapsed / duration, 0, 1) : 1;
		if (easeInOutQuad) t = t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
		Vector3 v = Vector3.Lerp(from, to, t);
		if (scale) transform.localScale = v;
		else transform.position = v;
		if (elapsed >= duration) Destroy(this);
	}
}
