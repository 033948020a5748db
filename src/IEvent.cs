/// <summary>
/// Implementers react to Trigger calls, each carrying an integer id.
/// </summary>
public interface IEvent
{
	void Trigger( int id );
}
