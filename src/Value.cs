/*
 * Scores a grave for a job as the headstone's value plus the value of each square and its
 * non-headstone item in the surrounding selection. It adds bonuses for having no neighbouring
 * grave and for the best connected path, subtracts a zombie penalty and floors the total at 0. All
 * bonuses scale with the job type's lowerPrice and the Difficulty settings.
 */
using UnityEngine;

[AddComponentMenu( "Scripts/Value" )]
public class Value : MonoBehaviour {

	public static int ScoreGrave( Grave grave, Job j )
	{
		// for bestNearPathType, '0' is no path, '1' is dirt path, '2' is...cobble path
		int bestNearPathType = 0;
		bool graveNear = false;
		int retVal = 0;

		if( grave == null || j == null ) { return 0; }

		if( grave.headStone != null ) {
			retVal += ScoreItem( grave.headStone.type, j );
		}

		Rect bounds = Grave.GetSurroundingSelection( grave );

		Square [] area = Grid.FlattenSquareArray( GridSelection.GetSquaresFromSelection( bounds ) );

		foreach( Square square in area ) {
			if( square == null )
				continue;

			// Dirt is set only if nothing was found yet, and cobble always overrides, so any
			// cobble square gives 2 whatever the scan order.
			if( square.tileType == TileType.DirtPath && square.ConnectedPath && bestNearPathType == 0 ) {
				bestNearPathType = 1;
			}

			if( square.tileType == TileType.CobblePath && square.ConnectedPath ) {
				bestNearPathType = 2;
			}

			if( square.HasGrave && square.grave != grave ) {
				graveNear = true;
			}

			retVal += ScoreItem( square.type, j );

			// Headstones are skipped here because the headstone was already scored above.
			if( square.item != null && square.item.type.category != StockCategory.Headstone ) {
				retVal += ScoreItem( square.item.type, j );
			}
		}

		retVal += ScoreGraveNearby( graveNear, j );
		retVal += ScorePathNearby( bestNearPathType, j );

		// if they saw the zombie, reduce their score.
		if( j != null && j.sawZombie ) {
			// The penalty is at least 1: a total of 10 at 0.25 loses 2, while a total of 2 gives
			// (int)0.5 = 0, which becomes 1.
			retVal -= Mathfx.Max( 1, (int)( retVal * Difficulty.Get().sawZombiePercentage ) );
		}

		// give them at least a 0.
		retVal = Mathfx.Max( 0, retVal );

		return retVal;
	}

	public static int ScoreGraveNearby( bool graveNearby, Job j )
	{
		if( !graveNearby && j != null )
			return Mathfx.Max( 1, (int)( j.GetTypeDef().lowerPrice * Difficulty.Get().spaceBonus ) );
		return 0;
	}

	/// <summary>
	/// The minimum is the path type itself: with lowerPrice 100, pathBonus 0.05 and cobble (2), the
	/// bonus is 10.
	/// </summary>
	public static int ScorePathNearby( int bestNearPathType, Job j )
	{
		if( bestNearPathType > 0 && j != null )
			return Mathfx.Max( bestNearPathType, (int) ( j.GetTypeDef().lowerPrice
				* Difficulty.Get().pathBonus * bestNearPathType ) );
		return 0;
	}

	public static int ScoreItem( SquareType type, Job j )
	{
		return type.Value;
	}

	/// <summary>
	/// Checks run in order: no job gives the raw value, magic replaces the value with its bonus,
	/// and likes win over dislikes. A disliked item returns only a negative penalty and drops its
	/// own value.
	/// </summary>
	public static int ScoreItem( SquareItemType type, Job j )
	{
		// if we don't have a job, this person is zombie food
		if( j == null ) { return type.Value; }

		// if it's magical, they always like it.
		if( type.magic ) { return Mathfx.Max( 1, (int)( j.GetTypeDef().lowerPrice * type.magicMultiplier ) ); }

		bool likes = false;
		bool dislikes = false;

		for( int i = 0; i < j.likes.Length; i++ ) {
			if( j.likes != null && type == j.likes[i] ) {
				likes = true;
			}
		}
		for( int i = 0; i < j.dislikes.Length; i++ ) {
			if( j.dislikes != null && type == j.dislikes[i] ) {
				dislikes = true;
			}
		}

		if( likes == true ) {
			return type.Value + Mathfx.Max( 1, (int)( j.GetTypeDef().lowerPrice * Difficulty.Get().likeBonus ) );
		} else if( dislikes == true ) {
			return -Mathfx.Max( 1, (int)( j.GetTypeDef().lowerPrice * Difficulty.Get().dislikeBonus ) );
		}

		return type.Value;
	}
}
