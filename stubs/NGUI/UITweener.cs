// Stands in for the UI library's UITweener: the base of the tweens. While enabled it advances its factor
// each frame by Time.deltaTime / duration (after delay), forward or in reverse, and hands it to
// the tween's OnUpdate; a tween that reaches its end disables itself and then runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	float mDelayLeft;
	float mFactor;
	float mDirection = 1f;

	protected virtual void Update()
	{
		float delta = Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}

		mFactor += (duration > 0f ? 1f / duration : 1000f) * mDirection * delta;

		if (duration == 0f || mFactor > 1f || mFactor < 0f)
		{
			mFactor = mFactor < 0f ? 0f : (mFactor > 1f ? 1f : mFactor);
			OnUpdate(mFactor, true);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else
		{
			OnUpdate(mFactor, false);
		}
	}

	public void PlayForward()
	{
		mDirection = 1f;
		enabled = true;
	}

	public void PlayReverse()
	{
		mDirection = -1f;
		enabled = true;
	}

	/// Goes back to the start of the current direction (from, or to when reversed) and
	/// waits out the delay again on the next frame.
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		OnUpdate(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// Gets or adds the T on go and starts it from the beginning over duration seconds.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.duration = duration;
		comp.enabled = true;
		return comp;
	}
}
