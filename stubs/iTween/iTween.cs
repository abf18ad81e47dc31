// Stands in for the tweening library iTween: ValueTo and ColorTo with the Hash of arguments the
// callers give. A tween is a component on the target object that runs frame by frame for "time"
// seconds. ValueTo moves a number from "from" to "to" in a straight line and sends it each frame
// to the "onupdate" method of the target; ColorTo only takes its time, since nothing is drawn.
// At the end "oncomplete" is sent to "oncompletetarget" (the target when not given), by
// SendMessage, and the tween removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	float from;
	float to;
	float time;
	float elapsed;
	string onupdate;
	string oncomplete;
	GameObject oncompletetarget;

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) {
			hash[args[i]] = args[i + 1];
		}
		return hash;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, args);
		tween.from = Convert.ToSingle(args["from"]);
		tween.to = Convert.ToSingle(args["to"]);
		tween.onupdate = args["onupdate"] as string;
	}

	public static void ColorTo(GameObject target, Hashtable args)
	{
		Launch(target, args);
	}

	static iTween Launch(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.time = Convert.ToSingle(args["time"]);
		tween.oncomplete = args["oncomplete"] as string;
		tween.oncompletetarget = (args["oncompletetarget"] as GameObject) ?? target;
		return tween;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = elapsed >= time ? 1f : elapsed / time;
		if (onupdate != null) {
			gameObject.SendMessage(onupdate, from + (to - from) * t, SendMessageOptions.DontRequireReceiver);
		}
		if (t >= 1f) {
			Destroy(this);
			if (oncomplete != null) {
				oncompletetarget.SendMessage(oncomplete, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
