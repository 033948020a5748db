/// <summary>
/// Gives like and dislike description strings plus an integer value.
/// </summary>
public interface IValuable
{
	string				LikeDescription		{ get; }
	string				DislikeDescription	{ get; }
	int					Value				{ get; }
}
