using UnityEngine;

/// <summary>
/// The delivery man's shop: today's offer of each category in categories, bought with the player's
/// money, and the next land level once the reputation allows it. Opened through OpenMenu.
/// </summary>
[AddComponentMenu("Interface/BuyMenu")]
public class BuyMenu : MonoBehaviour {
	public static BuyMenu instance;
	public static int benchTutorialIndex;
	
	/// <summary>
	/// One tab per entry, in this order, each listing the stockables of its category.
	/// </summary>
	public CategoryInfo[] categories;
	
	public string titleString = "Bingo the Delivery Man";
	public string priceString = "${0} x{1}";
	public string soldOutString = "Nothing of this kind for sale today.";
	public string expansionString = "Your reputation has earned you more land.";
	public string buyLandString = "Buy Land";
	public string closeString = "Close";
	
	public int width = 420;
	public int height = 480;
	public int columns = 4;
	
	[HideInInspector]
	public bool showMenu = false;
	
	private SubMenu[] subMenus;
	private int selectedMenu;
	private Vector2 scrollPosition;
	private Rect listRect;
	
	protected void Awake() {
		if (!instance) {
			instance = this;
		} else {
			Debug.LogError("Two BuyMenu objects: one on " + name, this);
		}
	}
	
	/// <summary>
	/// Pauses the game and pushes the menu state until Close or a purchase closes it again; the
	/// lists are built here because the offer changes every day.
	/// </summary>
	public void OpenMenu() {
		if (showMenu || !InterfaceStates.AllowedAction(InterfaceAction.MENUOPEN)) return;
		
		showMenu = true;
		Tutorials.storeMenuOpen = true;
		TimeManager.Pause();
		InterfaceStates.SetAndPush(InterfaceState.MENU);
		
		int count = categories != null ? categories.Length : 0;
		subMenus = new SubMenu[count];
		for (int i = 0; i < count; i++) {
			SubMenu subMenu = new SubMenu();
			subMenu.name = StockStrings.StockName(categories[i].category);
			subMenu.items = Stock.GetStockablesByType(categories[i].category);
			subMenu.image = categories[i].image;
			subMenus[i] = subMenu;
		}
		
		if (ShowingStoreHelp() && Tutorials.instance.storeAudio && Tutorials.instance.speaker) {
			Tutorials.instance.speaker.Stop();
			Tutorials.instance.speaker.clip = Tutorials.instance.storeAudio;
			Tutorials.instance.speaker.Play();
		}
	}
	
	void CloseMenu() {
		if (showMenu) {
			showMenu = false;
			Tutorials.storeMenuOpen = false;
			Tooltips.UnsetAll();
			TimeManager.UnPause();
			InterfaceStates.Pop();
		}
	}
	
	bool ShowingStoreHelp() {
		return Tutorials.displayStoreHelp && Tutorials.PlayerWantsTutorials;
	}
	
	void Buy(IStockable item) {
		Player.AddMoney(-item.Cost);
		item.Buy();
		if (Tutorials.instance) {
			Tutorials.Action(benchTutorialIndex);
		}
		// While a tutorial forbids cancelling, a purchase ends the visit, as taking an item from a
		// depot does.
		if (!Tutorials.CanCancelBuyOrTake()) {
			CloseMenu();
		}
	}
	
	/// <summary>
	/// The shop closes first, so that the prize menu IncreaseLevel opens finds the game's own
	/// interface state and the fences change in view.
	/// </summary>
	void BuyLand() {
		CloseMenu();
		JobManager.IncreaseLevel();
		LevelUpdater.UpdateAllWithEffects(JobManager.GetLevel());
	}
	
	private void OnGUI() {
		if (!showMenu) return;
		
		GUI.skin = GraveyardGUI.skin;
		GUI.depth = -1;
		Rect screenRect = new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height);
		GUILayout.BeginArea(screenRect, GUI.skin.box);
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(Localization.Translate(titleString), "Header");
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		if (JobManager.GetLevel() + 1 < JobManager.instance.jobTypeDef.Length && JobManager.ReadyToBuyLevel(JobManager.GetLevel() + 1) && Tutorials.CanBuyExpansion()) {
			GUILayout.BeginHorizontal();
			GUILayout.Label(Localization.Translate(expansionString));
			GUILayout.FlexibleSpace();
			if (GUILayout.Button(Localization.Translate(buyLandString))) {
				BuyLand();
			}
			GUILayout.EndHorizontal();
		}
		
		if (subMenus.Length > 0) {
			GUIContent[] tabs = new GUIContent[subMenus.Length];
			for (int i = 0; i < subMenus.Length; i++) {
				tabs[i] = new GUIContent(Localization.Translate(subMenus[i].name), subMenus[i].image, "");
			}
			selectedMenu = Mathf.Clamp(selectedMenu, 0, subMenus.Length - 1);
			selectedMenu = GUILayout.SelectionGrid(selectedMenu, tabs, tabs.Length);
		}
		
		bool hadItem = false;
		int columnIndex = 0;
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		GUILayout.BeginHorizontal();
		if (subMenus.Length > 0) {
			foreach (IStockable item in subMenus[selectedMenu].items) {
				// Only today's offer is shown; an item bought out disappears until it is offered again.
				if (item == null || item.Available <= 0) {
					continue;
				}
				
				hadItem = true;
				bool affordable = Player.money >= item.Cost;
				GUILayout.BeginVertical();
				// Falls back to a text button when the item has no icon.
				if ((item.Icon == null && GUILayout.Button(Localization.Translate(item.ShortName), "ImageWell") ||
					item.Icon != null && GUILayout.Button(item.Icon, "ImageWell")) && affordable) {
					Buy(item);
				}
				if (!affordable) {
					Tutorials.GrayOutLastRect();
				}
				Rect r = GUILayoutUtility.GetLastRect();
				// Screen position of the scroll view's top left, offset by the scroll so the mouse
				// test lines up with scrolled buttons.
				IntVector2 topLeft = new IntVector2((int)(screenRect.x + listRect.x), (int)(screenRect.y + listRect.y));
				if (GraveyardGUI.MouseOver(r, topLeft - (IntVector2)scrollPosition)) {
					Tooltips.Set(item);
				} else {
					Tooltips.Unset(item);
				}
				GUILayout.Label(string.Format(Localization.Translate(priceString), GraveyardGUI.Cash(item.Cost), item.Available));
				GUILayout.EndVertical();
				
				columnIndex++;
				if (columnIndex == columns) {
					GUILayout.EndHorizontal();
					GUILayout.BeginHorizontal();
					columnIndex = 0;
				}
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.EndScrollView();
		if (Event.current.type == EventType.Repaint) {
			listRect = GUILayoutUtility.GetLastRect();
		}
		
		if (!hadItem) {
			GUILayout.Label(Localization.Translate(soldOutString));
		}
		// While a tutorial forbids cancelling, Close is drawn as a grayed label that cannot be
		// clicked.
		if (Tutorials.CanCancelBuyOrTake()) {
			if (GUILayout.Button(Localization.Translate(closeString))) {
				CloseMenu();
			}
		} else {
			GUILayout.Label(Localization.Translate(closeString), "Button");
			Tutorials.GrayOutLastRect();
		}
		
		GUILayout.EndArea();
		
		if (showMenu && ShowingStoreHelp()) {
			GUILayout.BeginArea(Tutorials.instance.storeHelpRect, GUIStyle.none);
			GUILayout.BeginVertical("TutorialBox");
			GUILayout.Label(Localization.Translate(Tutorials.instance.storeHelp), "TutorialText");
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if (GUILayout.Button(Localization.Translate(Tutorials.instance.okayString), "TutorialButton")) {
				Tutorials.displayStoreHelp = false;
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
	}
}
