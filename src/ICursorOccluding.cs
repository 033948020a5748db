/*
 * Lets an implementer report whether it occludes a given Vector2 position.
 */
using UnityEngine;

public interface ICursorOccluding
{
	bool OccludesPosition( Vector2 position );
}
