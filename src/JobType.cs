/// <summary>
/// Values of Job.type, which indexes JobManager.jobTypeDef from 0, the poorest, up. QUEST is the
/// highest type that a player who still follows the tutorials may accept; the rich types above it
/// wait until the tutorials end.
/// </summary>
public class JobType {
	public const int QUEST = 1;
}
