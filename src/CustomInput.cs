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

	/// <summary>
	/// The pointer this frame: pressed, released, still held (while isPressed) or none.
	/// </summary>
	public static CustomInput Read(bool isPressed)
	{
		ePhase phase = ePhase.None;
		if (Input.GetMouseButtonDown(0)) {
			phase = ePhase.Began;
		} else if (Input.GetMouseButtonUp(0)) {
			phase = ePhase.Ended;
		} else if (isPressed) {
			phase = ePhase.Held;
		}
		return new CustomInput(phase, Input.mousePosition, Time.time);
	}
}
