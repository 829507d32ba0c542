// Stand-in for the tweening library (iTween): linear move, scale and fade tweens run by game time.
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour {
	enum Kind { Move, Scale, Fade }

	Kind kind;
	bool isLocal;
	float duration = 1f;
	float elapsed;
	Vector3 from;
	Vector3 to;
	string onComplete;
	GameObject onCompleteTarget;
	bool finished;

	public static Hashtable Hash(params object[] args) {
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) {
		iTween tween = Launch(target, args, Kind.Move);
		tween.from = tween.isLocal ? target.transform.localPosition : target.transform.position;
		tween.to = End(args, "position", tween.from);
	}

	public static void ScaleTo(GameObject target, Hashtable args) {
		iTween tween = Launch(target, args, Kind.Scale);
		tween.from = target.transform.localScale;
		tween.to = End(args, "scale", tween.from);
	}

	// The whole target under key, or the current value with any of x, y, z given.
	static Vector3 End(Hashtable args, string key, Vector3 current) {
		Vector3 end = args[key] is Vector3 ? (Vector3)args[key] : current;
		if (args["x"] != null)
			end.x = ToFloat(args["x"]);
		if (args["y"] != null)
			end.y = ToFloat(args["y"]);
		if (args["z"] != null)
			end.z = ToFloat(args["z"]);
		return end;
	}

	// Nothing is drawn, so a fade only waits out its time.
	public static void FadeTo(GameObject target, Hashtable args) {
		Launch(target, args, Kind.Fade);
	}

	// A new tween replaces the unfinished ones of the same kind on the object.
	static iTween Launch(GameObject target, Hashtable args, Kind kind) {
		foreach (iTween old in target.GetComponents<iTween>()) {
			if (old.kind == kind && !old.finished) {
				old.finished = true;
				Destroy(old);
			}
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.isLocal = args["islocal"] is bool && (bool)args["islocal"];
		if (args["time"] != null)
			tween.duration = ToFloat(args["time"]);
		tween.onComplete = args["oncomplete"] as string;
		tween.onCompleteTarget = args["oncompletetarget"] as GameObject;
		if (tween.onCompleteTarget == null)
			tween.onCompleteTarget = target;
		return tween;
	}

	static float ToFloat(object number) {
		return Convert.ToSingle(number, CultureInfo.InvariantCulture);
	}

	void Update() {
		if (finished)
			return;
		elapsed += Time.deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		Apply(t >= 1f ? to : Vector3.Lerp(from, to, t));
		if (t < 1f)
			return;
		finished = true;
		Destroy(this);
		if (!string.IsNullOrEmpty(onComplete) && onCompleteTarget != null)
			onCompleteTarget.SendMessage(onComplete);
	}

	void Apply(Vector3 value) {
		if (kind == Kind.Move) {
			if (isLocal)
				transform.localPosition = value;
			else
				transform.position = value;
		} else if (kind == Kind.Scale) {
			transform.localScale = value;
		}
	}
}
