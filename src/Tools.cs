using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The player's tool belt: holds the tools, keeps the current one (never null, "Walk" when no tool
/// is picked), feeds it the mouse over the ground, and draws the toolbar with money, lithodes and
/// reputation.
/// </summary>
[AddComponentMenu("Interface/Tools")]
public class Tools : MonoBehaviour, IMouseMover, ICursorOccluding {
	public static Tools instance;
	/// <summary>
	/// Set while something else points the player at the lithode count, which flashes meanwhile.
	/// </summary>
	public static bool indicateLithodes;
	private static float lithodeFlashEnd;

	/// <summary>
	/// Every tool the player can pick, in toolbar order; "Walk" is the one picked when no tool is.
	/// </summary>
	public Tool[] tools;
	public float selectionDistance = 1f;
	public bool hasZombieGone;

	public Map map;
	public Texture2D lithodeIcon;
	public Texture2D zombGoneIcon;
	public Color lithodeFlashColor = Color.yellow;
	public float lithodeFlashTime = 2f;
	public int toolbarWidth = 720;
	public int toolbarHeight = 64;
	public GUIStyle reputationBG;
	public GUIStyle reputationFill;
	public int reputationWidth = 100;

	public string zombGoneString = "Zomb-B-Gone";
	public string mapString = "Map";
	public string zoomInString = "+";
	public string zoomOutString = "-";
	public string levelString = "Level {0}";

	private Tool currentTool;
	private List<Tool> toolbar = new List<Tool>();
	private Rect toolbarRect;

	private bool pressed;
	private Square pressSquare;
	private Square lastSquare;
	private Square specialTarget;

	public Tool CurrentTool {
		get { return currentTool; }
	}

	public static void FlashLithode() {
		lithodeFlashEnd = Time.realtimeSinceStartup + (instance ? instance.lithodeFlashTime : 2f);
	}

	protected void Awake() {
		if (!instance) {
			instance = this;
		} else {
			Debug.LogError("Two Tools objects: one on " + name, this);
		}

		foreach (Tool tool in tools) {
			if (tool && tool.ShortName != "Walk") {
				toolbar.Add(tool);
			}
		}

		currentTool = GetTool("Walk");
	}

	protected void Start() {
		InterfaceStates.RegisterCursorOcclusion(this);
	}

	public Tool GetTool(string toolName) {
		foreach (Tool tool in tools) {
			if (tool && tool.ShortName == toolName) {
				return tool;
			}
		}
		return null;
	}

	public void SwitchTool(string toolName) {
		SwitchTool(toolName, false);
	}

	/// <summary>
	/// Unless forced, the tutorial may refuse the tool, and nothing but the Hand is picked while an
	/// item is held.
	/// </summary>
	public void SwitchTool(string toolName, bool force) {
		if (!force) {
			if (Tutorials.instance && !Tutorials.AllowedToPickTool(toolName)) {
				return;
			}
			if (Player.holding != null && toolName != "Hand") {
				return;
			}
		}

		Tool tool = GetTool(toolName);
		if (!tool) {
			Debug.LogError("No tool named " + toolName, this);
			return;
		}
		if (tool == currentTool) {
			return;
		}

		pressed = false;
		if (currentTool) {
			currentTool.OnSwitchAway();
		}
		currentTool = tool;
		currentTool.OnSwitchTo(SubtoolName(currentTool));
	}

	public void SelectNoTool() {
		SwitchTool("Walk", true);
	}

	string SubtoolName(Tool tool) {
		if (tool.subtools == null || tool.SubtoolIndex >= tool.SubtoolCount) {
			return "";
		}
		return tool.SubtoolNames[tool.SubtoolIndex];
	}

	/// <summary>
	/// A toolbar pick toggles: picking the current tool again puts it away.
	/// </summary>
	void PickFromToolbar(Tool tool) {
		bool indicated = Tutorials.instance && Tutorials.ShouldIndicate(tool.ShortName);
		SwitchTool(tool == currentTool ? "Walk" : tool.ShortName);
		if (indicated && currentTool == tool) {
			Tutorials.ClickedIndicatedTool();
		}
	}

	protected void Update() {
		if (!currentTool || !InterfaceStates.instance) {
			return;
		}

		bool toolsAllowed = InterfaceStates.AllowedAction(InterfaceAction.TOOLS);
		if (toolsAllowed) {
			HotKeys();
		}

		Square square = null;
		Vector3 ground;
		if (toolsAllowed && !InterfaceStates.CursorOccluded && MouseOnGround(out ground)) {
			square = currentTool.ShowSelection(ground);
		}
		if (!square) {
			GridSelection.HideSelection(GridSelection.Layer.Third);
		}

		if (square && Input.GetMouseButtonDown(0)) {
			pressed = true;
			pressSquare = square;
			lastSquare = square;
			if (!square.Special) {
				currentTool.MouseDown(square);
			}
		} else if (pressed && square && Input.GetMouseButton(0)) {
			lastSquare = square;
			currentTool.MouseDrag(square);
		}

		if (pressed && Input.GetMouseButtonUp(0)) {
			pressed = false;
			// Released over the interface, the drag ends on the last square it crossed.
			Square released = square ? square : lastSquare;
			if (released && released.Special && released == pressSquare) {
				UseSpecial(released);
			} else {
				currentTool.MouseUp(released);
			}
			pressSquare = null;
			lastSquare = null;
		}
	}

	/// <summary>
	/// Number keys pick the toolbar's tools in order.
	/// </summary>
	void HotKeys() {
		for (int i = 0; i < toolbar.Count && i < 9; i++) {
			if (Input.GetKeyDown((i + 1).ToString())) {
				PickFromToolbar(toolbar[i]);
			}
		}
	}

	/// <summary>
	/// Where the mouse ray from the main camera meets the ground plane y = 0.
	/// </summary>
	bool MouseOnGround(out Vector3 point) {
		point = Vector3.zero;
		Camera cam = Camera.main;
		if (!cam) {
			return false;
		}
		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		if (ray.direction.y >= 0) {
			return false;
		}
		point = ray.origin + ray.direction * (-ray.origin.y / ray.direction.y);
		return true;
	}

	void UseSpecial(Square square) {
		if (!MoveControllerPathfinder.instance) {
			square.CallSpecial();
			return;
		}
		specialTarget = square;
		MoveControllerPathfinder.instance.MoveNextToSquare(square, this);
	}

	public void Arrived() {
		Square target = specialTarget;
		specialTarget = null;
		if (target) {
			target.CallSpecial();
		}
	}

	public void Failed() {
		specialTarget = null;
	}

	static bool LithodesFlashing {
		get { return indicateLithodes || Time.realtimeSinceStartup < lithodeFlashEnd; }
	}

	GUIContent ToolContent(Tool tool) {
		bool hasIcon = tool.tractorMode || (tool.subtools != null && tool.SubtoolCount > 0);
		Texture2D icon = hasIcon ? tool.Icon : null;
		string tip = Localization.Translate(SubtoolName(tool) != "" ? SubtoolName(tool) : tool.FullName);
		return new GUIContent(icon ? "" : Localization.Translate(tool.FullName), icon, tip);
	}

	protected void OnGUI() {
		if (!InterfaceStates.instance || !InterfaceStates.AllowedAction(InterfaceAction.SHOWGAMEGUI)) {
			toolbarRect = new Rect(0, 0, 0, 0);
			return;
		}

		GUI.skin = GraveyardGUI.skin;
		GUI.depth = -10;

		// Centred along the bottom edge with a 10-pixel margin.
		toolbarRect = new Rect((Screen.width - toolbarWidth) / 2, Screen.height - toolbarHeight - 10, toolbarWidth, toolbarHeight);
		GUILayout.BeginArea(toolbarRect, GUI.skin.box);
		GUILayout.BeginHorizontal();

		GUILayout.Label("$" + GraveyardGUI.Cash(Player.money));
		Color oldColor = GUI.color;
		if (LithodesFlashing) {
			GUI.color = Color.Lerp(Color.white, lithodeFlashColor, Mathf.PingPong(Time.realtimeSinceStartup * 4, 1));
		}
		if (lithodeIcon) {
			GUILayout.Label(lithodeIcon);
		}
		GUILayout.Label(Player.lithodes.ToString());
		GUI.color = oldColor;

		if (JobManager.instance) {
			// The bar fills with the reputation earned within the land level; a medal for each level reached.
			GUILayout.Label(Localization.Translate(JobManager.instance.reputationString));
			GUILayout.BeginHorizontal(reputationBG, GUILayout.Width(reputationWidth));
			GUILayout.Label("", reputationFill, GUILayout.Width(reputationWidth * Mathf.Clamp01(JobManager.instance.repLength)));
			GUILayout.EndHorizontal();
			GUILayout.Label(string.Format(Localization.Translate(levelString), JobManager.GetLevel() + 1));
			DifficultyDef difficulty = Difficulty.Get();
			for (int level = 1; level <= JobManager.instance.jobTypeDef.Length; level++) {
				if (JobManager.HasMedal(level) && difficulty != null && difficulty.medalGraphic) {
					GUILayout.Label(difficulty.medalGraphic);
				}
			}
		}

		GUILayout.FlexibleSpace();

		foreach (Tool tool in toolbar) {
			bool indicated = Tutorials.instance && Tutorials.ShouldIndicate(tool.ShortName);
			if (indicated) {
				GUI.color = Color.Lerp(Color.white, Color.yellow, Mathf.PingPong(Time.realtimeSinceStartup * 2, 1));
			}
			// Each tool is a one-button toolbar of its own, so its rect can be found for the
			// tutorial's indicator.
			int selected = tool == currentTool ? 0 : -1;
			int picked = GraveyardGUI.DeselectToolbar(selected, new GUIContent[] { ToolContent(tool) }, GUI.skin.button);
			GUI.color = oldColor;
			if (picked != selected) {
				PickFromToolbar(tool);
			}
			if (indicated && Tutorials.requestIndicator && Event.current.type == EventType.Repaint) {
				Rect r = GUILayoutUtility.GetLastRect();
				ScreenspaceIndicatorManager.AddIndicator(new Vector2(toolbarRect.x + r.x + r.width / 2, toolbarRect.y + r.y));
				Tutorials.requestIndicator = false;
			}
		}

		GUILayout.FlexibleSpace();

		if (hasZombieGone && GUILayout.Button(new GUIContent(Localization.Translate(zombGoneString), zombGoneIcon, ""), GUI.skin.button)) {
			hasZombieGone = false;
			ZombieManager.ZomBGone();
		}
		if (map && GUILayout.Button(Localization.Translate(mapString))) {
			map.ToggleMap();
		}
		if (PlayerCameraControl.instance) {
			if (GUILayout.Button(Localization.Translate(zoomInString))) {
				PlayerCameraControl.instance.StepZoom(true);
			}
			if (GUILayout.Button(Localization.Translate(zoomOutString))) {
				PlayerCameraControl.instance.StepZoom(false);
			}
		}

		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}

	public bool OccludesPosition(Vector2 position) {
		return toolbarRect.Contains(position);
	}

	/// <summary>
	/// Written straight after the player element, as a sibling of it: the Zomb-B-Gone charge and
	/// which tools have the tractor.
	/// </summary>
	public void SaveToXml(XmlWriter writer) {
		writer.WriteStartElement("tools");
		writer.WriteStartAttribute("hasZombieGone");
		writer.WriteValue(hasZombieGone);
		writer.WriteEndAttribute();
		foreach (Tool tool in tools) {
			if (!tool) {
				continue;
			}
			writer.WriteStartElement("tool");
			writer.WriteStartAttribute("name");
			writer.WriteValue(tool.ShortName);
			writer.WriteEndAttribute();
			writer.WriteStartAttribute("tractorMode");
			writer.WriteValue(tool.tractorMode);
			writer.WriteEndAttribute();
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Expects the reader on the tools element and leaves it on the element after it.
	/// </summary>
	public void LoadFromXml(XmlReader reader) {
		if (reader.LocalName != "tools") {
			Debug.LogError("Unexpected Xml State near tools : token " + reader.LocalName);
			return;
		}
		hasZombieGone = bool.Parse(reader.GetAttribute("hasZombieGone"));
		if (reader.IsEmptyElement) {
			reader.Read();
			return;
		}

		reader.ReadStartElement("tools");
		while (reader.NodeType == XmlNodeType.Element && reader.LocalName == "tool") {
			Tool tool = GetTool(reader.GetAttribute("name"));
			if (tool) {
				tool.tractorMode = bool.Parse(reader.GetAttribute("tractorMode"));
			}
			reader.Read();
		}
		reader.ReadEndElement();
	}
}
