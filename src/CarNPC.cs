using UnityEngine;

/// <summary>
/// A visitor that a car leaves on a special square of the grid (CarController.SpawnNPC). The
/// visitors that do something when talked to derive from it; a visitor that ends its own visit
/// leaves and sends its car on.
/// </summary>
[AddComponentMenu("Scripts/Car NPC")]
public class CarNPC : MonoBehaviour
{
	public CarController car;

	protected bool showWindow;
	private bool left;

	/// <summary>
	/// Called by the car once the visitor stands on its square.
	/// </summary>
	public virtual void OnArrival()
	{
	}

	/// <summary>
	/// Closes the visitor's window and takes it off the grid; the car is not told.
	/// </summary>
	public virtual void Leave()
	{
		if (left)
		{
			return;
		}
		left = true;
		CloseWindow();
		SquareItem item = (SquareItem)GetComponent(typeof(SquareItem));
		if (item && item.square && item.square.item == item)
		{
			Grid.DestroyItem(item.square.location);
			// Cleared at once, so the car's blockers being swapped back this frame do not put the
			// dying item on the new square.
			item.square.item = null;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	protected void EndVisit()
	{
		Leave();
		if (car)
		{
			car.Continue();
		}
	}

	/// <summary>
	/// Pauses the game behind the window, as the other menus do; false when no menu may open now.
	/// </summary>
	protected bool OpenWindow()
	{
		if (showWindow || !InterfaceStates.AllowedAction(InterfaceAction.MENUOPEN))
		{
			return false;
		}
		showWindow = true;
		TimeManager.Pause();
		InterfaceStates.SetAndPush(InterfaceState.MENU);
		return true;
	}

	protected void CloseWindow()
	{
		if (!showWindow)
		{
			return;
		}
		showWindow = false;
		TimeManager.UnPause();
		InterfaceStates.Pop();
	}

	/// <summary>
	/// Starts the visitor's window in the middle of the screen, under a header when one is given;
	/// the caller ends it with GUILayout.EndArea.
	/// </summary>
	protected void BeginWindow(Vector2 size, string header)
	{
		GUI.skin = GraveyardGUI.skin;
		GUI.depth = -1;
		GUILayout.BeginArea(GUIUtilityx.CentredRect(size), GUI.skin.box);
		if (header != null)
		{
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.Label(header, "Header");
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
	}
}
