/*
 * Shows a percentage that counts up in three stages above a skill icon. start turns a four-value
 * array into three targets and runs setValue. setValue fades and slides the label in, then raises
 * the number each frame and changes its color at each new stage. stop fades the label out and
 * clears it.
 */
using UnityEngine;
using System.Collections;

public class SkillPopup : MonoBehaviour {
	private int id;
	public int idx;
	public float[] max;
	public float dlt;
	public float now;
	private Color32[] textColor = { new Color32(255, 255, 255, 255), new Color32(255, 255, 140, 255), new Color32(255, 255, 0, 255) };

	protected void Start() {
		id = System.Convert.ToInt32(name);
		Vector3 pos = new Vector3(-281 + id * 80, 0);
		transform.localPosition = pos;
		TweenPosition tp = Utility.GetObject<TweenPosition>(gameObject);
		tp.from = pos;
		tp.to = pos + new Vector3(0, 80);
		Utility.SetLabelText(gameObject, null, string.Empty, false);
	}

	public void start(float[] num) {
		float dem = num[1];
		if (dem < 1F) {
			dem = 1F;
		}
		max = new float[3];
		// The denominator is clamped to at least 1. For example, num {2,3,1.5,2} gives targets
		// 150, 225 and 450.
		max[0] = dem / num[0] * 100;
		max[1] = dem / num[0] * num[2] * 100;
		max[2] = dem / num[0] * num[2] * num[3] * 100;
		StartCoroutine(setValue());
	}

	public void stop() {
		Utility.StartTween<TweenAlpha>(gameObject, 1, delegate() {
			Utility.SetLabelText(gameObject, null, string.Empty, false);
		});
	}

	private IEnumerator setValue() {
		Utility.GetObject<UILabel>(gameObject).color = textColor[0];
		setNumber(0F);
		Utility.StartTween<TweenAlpha>(gameObject);
		Utility.StartTween<TweenPosition>(gameObject);

		yield return new WaitForSeconds(0.068F);

		idx = 0;
		now = 0F;
		// The first stage takes 19 steps, and each later stage takes 17 steps from the current
		// value.
		dlt = max[0] / 19F;
		while (true) {
			if ((now += dlt) >= max[idx]) {
				now = max[idx];
				if (++idx >= 3) {
					idx = 2;
					break;
				} else if (now == max[idx]) {
					now /= 2F;
				} else {
					Utility.GetObject<UILabel>(gameObject).color = textColor[idx];
				}
				dlt = (max[idx] - now) / 17F;
			}
			setNumber(now);
			yield return null;
		}
		setNumber(now);
	}

	private void setNumber(float num) {
		if (num < 0F) {
			Utility.SetLabelText(gameObject, null, string.Empty, true);
		} else {
			Utility.SetLabelText(gameObject, null, string.Format("{0}%", (int)num), true);
		}
	}
}
