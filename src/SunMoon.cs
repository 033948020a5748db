using UnityEngine;

/// <summary>
/// Day and night: turns the sun's light with the clock and tints its light from night through dawn and
/// day to dusk.
/// </summary>
[AddComponentMenu("Scripts/SunMoon")]
public class SunMoon : MonoBehaviour {
	public static SunMoon instance;

	public Light sun;
	public Color nightColor = new Color(0.3f, 0.35f, 0.6f);
	public Color dawnColor = new Color(1f, 0.7f, 0.5f);
	public Color dayColor = Color.white;
	public Color duskColor = new Color(1f, 0.6f, 0.4f);
	/// Hours of the clock.
	public float dawn = 6f;
	public float dusk = 18f;
	public float twilight = 1.5f;

	private Color lightColor = Color.white;

	public Color LightColor {
		get { return lightColor; }
	}

	protected void Awake() {
		if (!instance) {
			instance = this;
		} else {
			Debug.LogError("Two SunMoon objects: one on " + name, this);
		}
	}

	protected void Update() {
		if (!TimeManager.instance) {
			return;
		}
		float hour = TimeManager.TimeOfDay / 3600f;
		lightColor = ColorAt(hour);

		if (sun) {
			// A full turn a day, with the sun straight overhead at noon.
			sun.transform.rotation = Quaternion.Euler((hour - 6f) * 15f, 0, 0);
			sun.color = lightColor;
		}
	}

	Color ColorAt(float hour) {
		if (hour < dawn - twilight || hour > dusk + twilight) {
			return nightColor;
		}
		if (hour < dawn) {
			return Color.Lerp(nightColor, dawnColor, Mathf.InverseLerp(dawn - twilight, dawn, hour));
		}
		if (hour < dawn + twilight) {
			return Color.Lerp(dawnColor, dayColor, Mathf.InverseLerp(dawn, dawn + twilight, hour));
		}
		if (hour < dusk - twilight) {
			return dayColor;
		}
		if (hour < dusk) {
			return Color.Lerp(dayColor, duskColor, Mathf.InverseLerp(dusk - twilight, dusk, hour));
		}
		return Color.Lerp(duskColor, nightColor, Mathf.InverseLerp(dusk, dusk + twilight, hour));
	}
}
