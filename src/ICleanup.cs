/// <summary>
/// Declares two cleanup methods, Cleanup and CleanupForLoad, for implementers to provide.
/// </summary>
public interface ICleanup
{
	void Cleanup();
	void CleanupForLoad();
}
