using UnityEngine;

/// <summary>
/// One sample of the pointer, taken once a frame by the gesture input (InputManager,
/// InputManagerUpDown) and handed to an IGestureDetector.
/// </summary>
public class CustomInput
{
	public enum ePhase
	{
		None,		// 離している
		Began,		// 押した
		Held,		// 押している
		Ended,		// 離した
	}

	public ePhase phase;
	public Vector3 position;
	public float time;

	public CustomInput(ePhase phase, Vector3 position, float time)
	{
		this.phase = phase;
		this.position = position;
		this.time = time;
	}
}
