/*
 * Keeps a static list of components that react to a level number. InitializeStatics stores the
 * array, and UpdateAllWithEffects or UpdateAllInstant passes the level to each entry's override.
 * Subclasses can call SwapBlockers to set every grid square under unpassableArea to the blocking
 * type or back to the normal type.
 */
using UnityEngine;

public abstract class LevelUpdater : MonoBehaviour
{
	protected abstract void UpdateWithEffects(int level);

	protected abstract void UpdateInstant(int level);
	
	public static LevelUpdater[] levelUpdaters;

	public static void InitializeStatics(LevelUpdater[] levelUpdaters)
	{
		LevelUpdater.levelUpdaters = levelUpdaters;
	}

	public static void UpdateAllWithEffects(int level)
	{
		// levelUpdaters is null until InitializeStatics runs, so calling either UpdateAll method
		// before that throws.
		foreach (LevelUpdater levelUpdater in levelUpdaters)
		{
			levelUpdater.UpdateWithEffects(level);
		}
	}

	public static void UpdateAllInstant(int level)
	{
		foreach (LevelUpdater levelUpdater in levelUpdaters)
		{
			levelUpdater.UpdateInstant(level);
		}
	}
	
	/// <summary>
	/// The area which becomes passable or impassable
	/// </summary>
	public Rect unpassableArea;
	
	/// <summary>
	/// Swaps the blocker type for the normal type
	/// </summary>
	protected void SwapBlockers(bool on)
	{
		// Only squares of a different type are replaced, and null entries in the flattened
		// selection are skipped.
		if (on)
		{
			Square[] squares = Grid.FlattenSquareArray(GridSelection.GetSquaresFromSelection(unpassableArea));
			foreach (Square square in squares)
			{
				if (square)
				{
					if (square.type != Grid.blockingType)
					{
						Grid.ReplaceSquare(square.location, Grid.blockingType);
					}
				}
			}
		}
		if (!on)
		{
			Square[] squares = Grid.FlattenSquareArray(GridSelection.GetSquaresFromSelection(unpassableArea));
			foreach (Square square in squares)
			{
				if (square)
				{
					if (square.type != Grid.normalType)
					{
						Grid.ReplaceSquare(square.location, Grid.normalType);
					}
				}
			}
		}
	}
}
