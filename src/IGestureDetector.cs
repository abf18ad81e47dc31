/// <summary>
/// Declares a single method, Enqueue, which accepts a CustomInput value.
/// </summary>
public interface IGestureDetector
{
	void Enqueue(CustomInput currentInput);
}
