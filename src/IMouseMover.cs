/// <summary>
/// Callbacks an implementer receives when a move arrives or fails.
/// </summary>
public interface IMouseMover
{
	void Arrived();
	void Failed();
}
