// Replacement for the iTween tweening library (third-party, served by no registry): the calls the game's
// scripts make. A tween moves or turns its object over "time" seconds, frame by frame; a new move replaces a
// running move on the same object; "oncomplete" names a message no script here has, so it is left alone.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {

	public enum LoopType { pingPong }

	public enum EaseType { easeInOutSine }

	bool rotate;
	bool pingPong;
	bool sine;
	Vector3 from;
	Vector3 to;
	float time;
	float elapsed;

	public static Hashtable Hash(params object[] args) {
		Hashtable hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		Launch(target, false, target.transform.position, (Vector3)args["position"], args);
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) {
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveAdd(GameObject target, Hashtable args) {
		Launch(target, false, target.transform.position, target.transform.position + (Vector3)args["amount"], args);
	}

	public static void RotateTo(GameObject target, Hashtable args) {
		Launch(target, true, target.transform.eulerAngles, (Vector3)args["rotation"], args);
	}

	static void Launch(GameObject target, bool rotate, Vector3 from, Vector3 to, Hashtable args) {
		iTween tween = null;
		foreach (iTween running in target.GetComponents<iTween>()) {
			if (running.rotate == rotate)
				tween = running;
		}
		if (tween == null)
			tween = target.AddComponent<iTween>();
		tween.rotate = rotate;
		tween.from = from;
		tween.to = to;
		tween.time = (float)args["time"];
		tween.elapsed = 0;
		tween.pingPong = Equals(args["looptype"], LoopType.pingPong);
		tween.sine = Equals(args["easetype"], EaseType.easeInOutSine);
	}

	void Update() {
		elapsed += Time.deltaTime;
		float t = elapsed / time;
		if (pingPong) {
			t %= 2;
			if (t > 1)
				t = 2 - t;
		} else if (t >= 1) {
			t = 1;
			gameObject.components.Remove(this);
		}
		if (sine)
			t = (1 - (float)Math.Cos(t * Math.PI)) / 2;
		Vector3 value = Vector3.Lerp(from, to, t);
		if (rotate)
			transform.eulerAngles = value;
		else
			transform.position = value;
	}
}
