// Stands in for the UI library's SpringPanel: while enabled it pulls its object's local position toward
// target, each frame by a share that grows with strength, and moves the panel's clip offset the
// other way so the clip region stays put; close enough, it snaps and disables itself.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = new Vector3(0f, 0f, 0f);
	public float strength = 10f;

	void Update()
	{
		UIPanel panel = GetComponent<UIPanel>();
		Vector3 before = transform.localPosition;
		float share = 1f - (float)System.Math.Exp(-strength * Time.deltaTime);
		Vector3 after = new Vector3(
			before.x + (target.x - before.x) * share,
			before.y + (target.y - before.y) * share,
			before.z + (target.z - before.z) * share);

		Vector3 left = new Vector3(target.x - after.x, target.y - after.y, target.z - after.z);
		bool done = left.x * left.x + left.y * left.y + left.z * left.z < 0.01f;
		if (done) after = target;

		transform.localPosition = after;
		if (panel != null)
		{
			Vector2 offset = panel.clipOffset;
			panel.clipOffset = new Vector2(offset.x - (after.x - before.x), offset.y - (after.y - before.y));
		}

		if (done) enabled = false;
	}

	/// Starts (or retargets) the spring on go toward pos.
	public static void Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
	}
}
