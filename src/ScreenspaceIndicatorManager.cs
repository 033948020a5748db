/*
 * Keeps one shared static list of arrow indicators, each at a GUI point or a world position, and
 * draws every one each frame with a bob above the rest of the GUI. World positions go through the
 * main camera and are turned into GUI coordinates. The list is emptied when the registered manager
 * is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The tutorial's bobbing arrows, pointing at world positions or at screen points (GUI
/// coordinates, y down).
/// </summary>
[AddComponentMenu("Interface/Screenspace Indicator Manager")]
public class ScreenspaceIndicatorManager : MonoBehaviour {
	/// <summary>
	/// The first manager to wake; only its destruction clears the list.
	/// </summary>
	static ScreenspaceIndicatorManager instance;
	static List<Indicator> indicators = new List<Indicator>();

	public Texture2D arrow;
	public float bobHeight = 10f;
	public float bobSpeed = 4f;

	/// <summary>
	/// For SCREEN indicators position holds the GUI x and y with z 0; for WORLD ones it is a world
	/// point.
	/// </summary>
	class Indicator {
		public ScreenspaceIndicatorType type;
		public Vector3 position;
	}

	public static void AddIndicator(Vector2 screenPosition) {
		Indicator indicator = new Indicator();
		indicator.type = ScreenspaceIndicatorType.SCREEN;
		indicator.position = new Vector3(screenPosition.x, screenPosition.y, 0);
		indicators.Add(indicator);
	}

	public static void AddIndicator(Vector3 worldPosition) {
		Indicator indicator = new Indicator();
		indicator.type = ScreenspaceIndicatorType.WORLD;
		indicator.position = worldPosition;
		indicators.Add(indicator);
	}

	public static void ClearAllIndicators() {
		indicators.Clear();
	}

	protected void Awake() {
		if (!instance) {
			instance = this;
		} else {
			Debug.LogError("Two ScreenspaceIndicatorManagers: one on " + name, this);
		}
	}

	protected void OnDestroy() {
		if (instance == this) {
			indicators.Clear();
		}
	}

	protected void OnGUI() {
		if (!arrow || indicators.Count == 0) {
			return;
		}
		// Lower depth draws on top, so the arrows cover GUI with higher depth.
		GUI.depth = -200;
		// Real time ignores the time scale; e.g. bobHeight 10 lifts the arrow 0 to 10 pixels, and
		// bobSpeed 4 bounces about every 0.79 seconds.
		float bob = Mathf.Abs(Mathf.Sin(Time.realtimeSinceStartup * bobSpeed)) * bobHeight;
		foreach (Indicator indicator in indicators) {
			Vector2 point;
			if (indicator.type == ScreenspaceIndicatorType.SCREEN) {
				point = new Vector2(indicator.position.x, indicator.position.y);
			} else {
				if (!Camera.main) {
					continue;
				}
				Vector3 screen = Camera.main.WorldToScreenPoint(indicator.position);
				// Behind the camera there is nothing to point at.
				if (screen.z < 0) {
					continue;
				}
				// Screen y runs up and GUI y down, e.g. screen y 100 on a 600-high screen becomes
				// 500.
				point = new Vector2(screen.x, Screen.height - screen.y);
			}
			// The arrow's tip is at the middle of its bottom edge.
			GUI.Label(new Rect(point.x - arrow.width / 2, point.y - arrow.height - bob, arrow.width, arrow.height), arrow);
		}
	}
}
