// Stand-in for the UI kit's tween base (NGUI UITweener); moves a factor from 0 to 1 over its duration in the frame loop.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		/// <summary>Runs from `from` to `to` and back again, without end.</summary>
		PingPong,
	}

	public Method method = Method.Linear;
	public float duration = 1f;

	float mFactor = 0f;
	float mDirection = 1f;

	void Update()
	{
		float delta = (duration > 0f) ? Time.deltaTime / duration : 1f;
		mFactor += delta * mDirection;
		if (method == Method.PingPong)
		{
			if (mFactor > 1f) { mFactor = 2f - mFactor; mDirection = -1f; }
			else if (mFactor < 0f) { mFactor = -mFactor; mDirection = 1f; }
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, false);
			return;
		}
		if (mFactor >= 1f)
		{
			mFactor = 1f;
			Sample(1f, true);
			enabled = false;
			return;
		}
		Sample(mFactor, false);
	}

	/// <summary>Shows the tween at the given factor, eased by its method.</summary>
	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn: val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val)); break;
			case Method.EaseOut: val = Mathf.Sin(0.5f * Mathf.PI * val); break;
			case Method.EaseInOut: val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI); break;
		}
		OnUpdate(val, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>Starts a tween of type T on go (added when missing) from its start.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.duration = duration;
		comp.enabled = true;
		return comp;
	}

	/// <summary>A tween of no length shows its end at once and stops.</summary>
	protected void FinishIfInstant()
	{
		if (duration <= 0f)
		{
			mFactor = 1f;
			Sample(1f, true);
			enabled = false;
		}
	}
}
