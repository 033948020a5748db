/*
 * Stock box for one category. Its clip plays forward as the player approaches, it takes back a
 * held item of its category, and otherwise it opens a paused menu of owned items. OnSpecial opens
 * the menu by setting showMenu, pausing time and pushing the menu state. OnGUI draws the menu
 * while showMenu is set and undoes all three when an item is taken or the menu is closed. Taking
 * an item decrements its owned count and puts a new instance in the player's hands.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/StockedLocation")]
public class StockedLocation : MonoBehaviour {
	public string emptyStockString = "Your stock is empty. Visit Bingo the Delivery Man to get more supplies.";
	public string closeString = "Close";
	public StockCategory category;
	
	/// <summary>
	/// Filled once in Start, so Stock must already be initialised when this object starts.
	/// </summary>
	private List<SquareItemType> items;
	
	private bool showMenu = false;
	private Vector2 scrollPosition;
	
	public AudioClip soundIfEmpty;
	
	public Animation anim;
	public AnimationClip clip;
	private bool playerNear = false;
	
	private static bool showedGraveBoxTutorial = false;
	private static bool showedPickGraveTutorial = false;
	private static bool showedStructuresBoxTutorial = false;
	private static bool showedPickStructureTutorial = false;
	
	public static int graveBoxTutorialIndex;
	public static int pickGraveTutorialIndex;
	public static int structureBoxTutorialIndex;
	public static int pickStructureTutorialIndex;
	
	private void Start() {
		items = new List<SquareItemType>();
		
		List<IStockable> stockables = Stock.GetStockablesByType(category);
		foreach (IStockable s in stockables) {
			if (s != null) {
				// The as cast stores null for stockables that are not square item types, and the
				// menu loops skip those entries.
				items.Add(s as SquareItemType);
			}
		}
	}
	
	public List<SquareItemType> GetItems() {
		return items;
	}
		
	/// <summary>
	/// Plays the clip forward while the player is near and backward otherwise, clamped so that it
	/// holds at its first or last frame.
	/// </summary>
	private void Update() {
		if (anim == null || clip == null) return;
		
		AnimationState state = anim[clip.name];
		
		state.enabled = true;
		state.weight = 1;
		
		if (playerNear) {
			state.speed = 1;
		} else {
			state.speed = -1;
		}
		
		// Keeping time between 0 and 1 lets a change of direction take effect at once instead of
		// first running back from beyond an end.
		if (state.normalizedTime < 0) {
			state.normalizedTime = 0;
		}
		
		if (state.normalizedTime > 1) {
			state.normalizedTime = 1;
		}
		
		state.wrapMode = WrapMode.ClampForever;
	}
	
	private void OnTriggerEnter(Collider info) {
		if (info.gameObject == Player.gameObject) {
			playerNear = true;
		}
	}
	
	private void OnTriggerExit(Collider info) {
		if (info.gameObject == Player.gameObject) {
			playerNear = false;
		}
	}
	
	private void OnSpecial() {
		if (!Tutorials.AllowedToAccessStock(category)) return;
		// A held item of this category goes back into stock; a held item of any other category
		// does nothing here.
		if (Player.holding != null) {
			if (Player.holding.type != null && Player.holding.type.Category == category) {
				if (Stock.stock != null) {
					if (Stock.stock[Player.holding.type] != null) {
						Stock.stock[Player.holding.type].owned++;
					}
				}
				
				Destroy(Player.holding.gameObject);
				Player.holding = null;
				if (Player.representation && Player.representation.charAnim) {
					Player.representation.charAnim.SetMovementMode("normal");
				}
			}
		} else {
			if (InterfaceStates.AllowedAction(InterfaceAction.MENUOPEN) && !showMenu) {
				showMenu = true;
				TimeManager.Pause();
				InterfaceStates.SetAndPush(InterfaceState.MENU);
				bool hadItem = false;
				if (Stock.stock == null) return;
				// When nothing is owned, a sound plays; the menu still opens and shows the empty
				// message.
				foreach (SquareItemType type in items) {
					if (type && Stock.stock[type] != null && Stock.stock[type].owned != 0) {
						hadItem = true;
						break;
					}
				}
				
				if (!hadItem && Player.transform) {
					AudioSource.PlayClipAtPoint(soundIfEmpty, Player.transform.position);
				}
			}
		}
	}
	
	private void OnGUI() {
		if (!showMenu) return;
		
		bool hadItem = false;
		GUI.skin = GraveyardGUI.skin;
		GUI.depth = -1;
		// Centres a 365 by 362 box, so on a 1024 by 768 screen it starts at x 329.5, y 203.
		Rect screenRect = new Rect((Screen.width / 2) - 365 / 2f, (Screen.height / 2) - 362 / 2, 365, 362);
		GUILayout.BeginArea(screenRect, GUI.skin.box);
		
		int columnIndex = 0;
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(Localization.Translate(StockStrings.StockNamePlural(category)), "Header");
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		GUILayout.BeginHorizontal();
		foreach (SquareItemType type in items) {
			// Only items with a nonzero owned count get a button.
			if (!type || Stock.stock == null || Stock.stock[type] == null || Stock.stock[type].owned == 0) {
				continue;
			}
		
			hadItem = true;
			// An item without an icon shows its short name and owned count as text.
			if (type.icon == null && GUILayout.Button(type.ShortName + "(" + Stock.stock[type].owned + ")", "ImageWell") ||
				type.icon != null && GUILayout.Button(type.icon, "ImageWell")) {
				
				// Also closes the menu, unpausing time and popping the state pushed in OnSpecial.
				Player.tools.SwitchTool("Hand");
				Player.SetHolding(type.CreateInstance(Vector3.zero, Quaternion.identity));
				Stock.stock[type].owned--;
				showMenu = false;
				TimeManager.UnPause();
				InterfaceStates.Pop();
				
				if (Tutorials.instance) {
					if (type.Category == StockCategory.Headstone) {
						Tutorials.Action(Tutorials.instance.tookGraveIndex);
					}
					if (type.Category == StockCategory.Structure) {
						Tutorials.Action(Tutorials.instance.tookStructureIndex);
					}
					if (type.Category == StockCategory.Flower) {
						Tutorials.Action(Tutorials.instance.tookFlowerIndex);
					}
				}
			}
			Rect r = GUILayoutUtility.GetLastRect();
			// The button rect is relative to the scroll view, so the hover test offsets it by the
			// view's screen corner minus the scroll; at 1024 by 768 that corner is 359, 246.
			IntVector2 topLeft = new IntVector2((Screen.width / 2) - 175 + 22, 
									(Screen.height / 2) - 200 + 62);
			if (GraveyardGUI.MouseOver(r, topLeft - (IntVector2)scrollPosition)) {
				Tooltips.Set(type);
			} else {
				Tooltips.Unset(type);
			}
			
			columnIndex++;
			// Four buttons per row, so six items fill rows of four and two.
			if (columnIndex == 4) {
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				columnIndex = 0;
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.EndScrollView();
		
		if (!hadItem) {
			GUILayout.Label(Localization.Translate(emptyStockString));
		}
		// While tutorials forbid cancelling, a greyed button-styled label replaces Close, so
		// taking an item is the only way out.
		if (Tutorials.CanCancelBuyOrTake()) {
			if (GUILayout.Button(Localization.Translate(closeString))) {
				showMenu = false;
				TimeManager.UnPause();
				InterfaceStates.Pop();
			}
		} else {
			GUILayout.Label(Localization.Translate(closeString), "Button");
			Tutorials.GrayOutLastRect();
		}

		GUILayout.EndArea();
	}
}
