/*
 * Holds scene-configured assets and tuning values in one inspector component. In Awake it pushes
 * them into the static fields and InitializeStatics methods of the game's other classes, so those
 * classes work without their own scene references. Start refreshes stock availability, and OnGUI
 * draws tooltips on every GUI pass. Two context-menu commands let editors report null grid squares
 * and preview a fireworks show.
 */
using UnityEngine;

[AddComponentMenu("Abstract/Static Initializer")]
public class StaticInitializer : MonoBehaviour {

	public
	GameObject playerCharacter;
	
	public
	Representation personRep;
	
	
	public
	Representation tractorRep;
	
	public
	Tools toolSettings;

	public
	AudioClip moneyUpSound;
	

	public
	AudioClip moneyDownSound;


	public
	LithodeCollectorEffect lithodeCollector;

	public
	AnimationClip mountClip;

	public
	GUISkin skin;

	public
	UpNumber upNumberPrefab;

	public
	Texture everythingElse;

	public
	Object firework;

	public
	AudioClip fireworkSound;

	public
	Texture happyGraphic;


	public
	Texture unhappyGraphic;

	public
	Texture zombieGraphic;

	public
	Texture restoredValueGraphic;

	public
	Texture perfectLarge;

	public
	AudioClip perfectFanfare;

	public
	string cutsceneSkipButton;

	public
	GUIText subtitleText;

	public
	int sizeX;
	
	public
	int sizeY;
	
	public
	Vector2 squareSize;
	
	public
	SquareItemType[] squareItemTypes;
	
	public
	SquareType[] squareTypes;
	
	public
	SquareType normalSquareType;
	
	public
	SquareType noItemSquareType; 

	public
	SquareType blockingSquareType;
	
	public
	Transform gridParent;
	
	/// <summary>
	/// These three strings go to SquareItemType; the {0} and {1} in ownedString are format
	/// placeholders.
	/// </summary>
	public string magicString = "This item is magic. \nAll customers like it.";
	
	public string costString = "Cost: $";
	
	public string ownedString = "Owned: {0}\nAvailable: {1}";
	
	public string normalItemsString = "Normal items at a markup:";
	
	public string normalMarkupString = "Normal Markup";
	
	public
	int initialMoney;
	
	public
	int pathCutoff = 150;

	public
	float diagonalCost = 1.5f;

	/// <summary>
	/// Passed with guaranteedFirstDayItems to Stock.InitializeStatics.
	/// </summary>
	public
	int stockItemsPerDay = 20;

	[DontLocalize]
	public
	SquareItemType[] guaranteedFirstDayItems;
	
	public
	Transform gravePitPrefab;
	
	public
	Transform graveMaskPrefab;
	
	public
	Transform graveCoverPrefab;

	public
	GraveStink stinkPrefab;

	public
	Transform[] coffinPrefabs;
	
	public
	Mesh[] graveMeshes;
	
	public
	Mesh[] graveMasks;
	
	public
	int digsRequired;
	
	/// <summary>
	/// These tutorial indices are copied in Awake into StockedLocation, JobNPC, DeliveryNPC,
	/// BuyMenu and Funeral. Changing one here changes which tutorial step that class refers to.
	/// </summary>
	public
	int graveBoxTutorialIndex = 4;

	public
	int pickGraveTutorialIndex = 5;

	public
	int seeJobTutorialIndex = 7;

	public
	int deliverymanTutorialIndex = 8;

	public
	int benchTutorialIndex = 9;

	public
	int structureBoxTutorialIndex = 12;
	
	public
	int pickStructureTutorialIndex = 13;
	
	public
	float graveHappinessPerDay = 0.6f;

	/// <summary>
	/// The four car arrays go to Car.InitializeStatics in the order poor, average, rich, sRich,
	/// together with carQueue.
	/// </summary>
	public
	CarController[] poorCars;
	
	public
	CarController[] averageCars;
	
	public
	CarController[] richCars;

	public
	CarController[] sRichCars;

	public
	CarQueue carQueue;
	
	public
	Funeralgoer[] funeralgoers;

	public
	Funeralgoer priest;


	/// <summary>
	/// Arrival and leaving spacing and the funeral duration are all passed to
	/// Funeral.InitializeStatics.
	/// </summary>
	public
	float funeralgoerArriveSpacing = 0.8f;

	public
	float funeralgoerLeaveSpacing = 0.3f;

	public
	float funeralDuration = 3.0f;

	public
	Soulstream funeralParticleEffect;

	public
	GameObject funeralgoerDustPuff;

	public
	int firstFuneralTutorialIndex = 18;

	public
	int firstFuneralNPCTutorialIndex = 19;
	
	public
	Transform levelUpdatersParent;

	/// <summary>
	/// Editor context-menu command that asks Grid to report null squares.
	/// </summary>
	[ContextMenu("CheckSquares")]
	public
	void CheckSquares()
	{
		Grid.ReportNulls();
	}
	
	[ContextMenu("Make a Fireworks Show")]
	public
	void TestShow()
	{
		Fireworks.CreateShow(30);
	}
	
	public void Awake()
	{ 
		// Player setup runs only when a player character is assigned; every other initialization
		// below runs regardless.
		if(playerCharacter)
		{
			Player.InitializeStatics(playerCharacter, personRep, tractorRep, toolSettings, moneyUpSound, moneyDownSound, lithodeCollector, mountClip );
			Player.SwitchToPerson();
		}

		// Done in Awake so static state is ready before other components' Start. Other Awake
		// methods may still run before this one unless the script execution order says otherwise.
		SquareItemType.InitializeStatics(magicString, costString, ownedString);
		GraveyardGUI.InitializeStatics(skin, normalItemsString, normalMarkupString);
		GraveyardGUI.everythingElse = everythingElse;
		Fireworks.firework = firework;
		Fireworks.sound = fireworkSound;
		GraveInfo.happyGraphic = happyGraphic;
		GraveInfo.unhappyGraphic = unhappyGraphic;
		GraveInfo.zombieGraphic = zombieGraphic;
		GraveInfo.restoredValueGraphic = restoredValueGraphic;
		FuneralNPC.perfectLarge = perfectLarge;
		FuneralNPC.perfectFanfare = perfectFanfare;
		
		UpNumber.InitializeStatics(upNumberPrefab);
		
		Stock.InitializeStatics(stockItemsPerDay, guaranteedFirstDayItems);
		StockedLocation.graveBoxTutorialIndex = graveBoxTutorialIndex;
		StockedLocation.pickGraveTutorialIndex = pickGraveTutorialIndex;
		StockedLocation.structureBoxTutorialIndex = structureBoxTutorialIndex;
		StockedLocation.pickStructureTutorialIndex = pickStructureTutorialIndex;


		JobNPC.tutorialIndex = seeJobTutorialIndex;
		DeliveryNPC.tutorialIndex = deliverymanTutorialIndex;

		BuyMenu.benchTutorialIndex = benchTutorialIndex;

		
		// Grid dimensions in squares, built from sizeX and sizeY.
		IntVector2 gridSize = new IntVector2(sizeX, sizeY);
		
		Grid.InitializeStatics(gridSize, squareSize, squareTypes, squareItemTypes, pathCutoff, gridParent, diagonalCost, normalSquareType, noItemSquareType, blockingSquareType);
		
		Debug.Log ("Player");
		
		Grave.InitializeStatics(gravePitPrefab, graveMaskPrefab, graveCoverPrefab, stinkPrefab, coffinPrefabs, graveMeshes, graveMasks, digsRequired, graveHappinessPerDay);
		
		Debug.Log ("Player");
		
		Tooltips.InitializeStatics();
		
		Car.InitializeStatics(poorCars, averageCars, richCars, sRichCars, carQueue);

		Funeral.InitializeStatics(funeralgoers, priest, funeralgoerArriveSpacing, funeralgoerLeaveSpacing, funeralDuration, funeralParticleEffect, firstFuneralTutorialIndex);
		Funeralgoer.generalDustPuff = funeralgoerDustPuff;
	}



	protected void Start()
	{
		// Start runs after all Awakes of objects active at load, so Stock was already initialized
		// above.
		Stock.UpdateAvailability();
	}
	
	protected void OnGUI() 
	{
		// Tooltips have no component of their own, so they are drawn from this component's GUI
		// pass.
		Tooltips.OnGUI();
	}
}
