/// <summary>
/// Ten entry kinds, from NoGrave to But, valued zero to nine by default.
/// </summary>
public enum EntryType
{
	NoGrave,
	NotExpensiveEnough,
	CantReach,
	TooExpensive,
	MagicItem,
	LikeSatisfied,
	DislikeUnsatisfied,
	Zombies,
	NiceThing,
	But
}
