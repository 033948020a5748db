/// <summary>
/// Six job states, declared in order from New to Finished.
/// </summary>
public enum JobState {New, Accepted, Assigned, FuneralStart, Buried, Finished}
