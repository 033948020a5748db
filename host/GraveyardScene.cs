using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Builds scene 1, the graveyard: the managers, the player with the tools, the camera, the grid's square and
/// item types and the prefabs the game's classes instantiate. Components awake in the order they are added:
/// Localization first, the player's ComplexHides before StaticInitializer, which hands the statics over.
/// </summary>
public static class GraveyardScene {
	const int Size = 24;

	public static void Build() {
		// Unity keeps one set of prefab assets for a whole run; this builder makes new item types at each
		// load, so the stock kept for the last load's types is dropped before the grid registers the new ones.
		Stock.ClearStock();
		GameObject managers = new GameObject("Managers");
		Strings(managers);
		Interface(managers);
		Clock(managers);
		GameObject player = PlayerObject();
		View(player);
		GridTypes(managers, player);
		Jobs(managers);
		Tutorial(managers);
		Saving(managers, player);
		Rewards(managers, player);
		Shop(managers);
		DayEnd(managers);
		ClockMapAndSaveTexts(managers, player);
		MenuAndCheats(managers, player);
		JobCycle(managers);
		Night(managers, player);
		Bosses(managers);
		// Last: every square type takes the mouse.
		Feedback(managers);
	}

	// ---- managers ----

	static void Strings(GameObject managers) {
		Localization localization = managers.AddComponent<Localization>();
		localization.keys = Data("Localization/keys.txt");
		localization.translations = new TextAsset[] { Data("Localization/english.txt") };
		managers.AddComponent<StockStrings>();
		// On its own: a second OptionsStrings destroys its whole object.
		new GameObject("OptionsStrings", typeof(OptionsStrings));
	}

	static void Interface(GameObject managers) {
		InterfaceStates states = managers.AddComponent<InterfaceStates>();
		// One mask per InterfaceState, in its order; each mask in InterfaceAction's order:
		// MOVEMENT, TOOLS, PAUSE, MENUOPEN, MENUCLOSE, SHOWGAMEGUI, SYSMENU.
		states.states = new InterfaceStateStruct[] {
			Mask(InterfaceState.NORMAL, 1, 1, 1, 1, 1, 1, 1),
			Mask(InterfaceState.PAUSED, 0, 0, 1, 1, 1, 1, 1),
			Mask(InterfaceState.MENU, 0, 0, 0, 0, 1, 1, 1),
			Mask(InterfaceState.ANIMATING, 0, 0, 0, 0, 0, 1, 0),
			Mask(InterfaceState.TUTORIALPOPUP, 0, 0, 0, 0, 0, 1, 0),
			Mask(InterfaceState.DAYENDSCREEN, 0, 0, 0, 0, 0, 0, 0),
		};
		Difficulty difficulty = managers.AddComponent<Difficulty>();
		difficulty.difficulties = TitleScene.Difficulties();
		difficulty.difficulty = 1;
		CursorManager cursor = managers.AddComponent<CursorManager>();
		cursor.defaultCursor = Tex("Cursor");
		cursor.specialCursor = Tex("SpecialCursor");
		managers.AddComponent<ScreenspaceIndicatorManager>().arrow = Tex("Arrow", 32, 32);
		SystemMenu menu = managers.AddComponent<SystemMenu>();
		menu.quitString = "Quit";
		menu.gameMenuString = "Game Menu";
		menu.returnToGameString = "Return to Game";
		menu.quitToMenuString = "Quit to Title";
		menu.optionsString = "Options";
		menu.confirmQuitString = "Quit to the title menu?";
		menu.cancelString = "Cancel";
		menu.confirmQuitSize = new Vector2(300, 150);
		menu.cheatCode = new KeyCode[] { KeyCode.X, KeyCode.Y, KeyCode.Z, KeyCode.Z, KeyCode.Y };
	}

	static InterfaceStateStruct Mask(InterfaceState state, params int[] allowed) {
		InterfaceStateStruct s = new InterfaceStateStruct { state = state, color = Color.white };
		for (int i = 0; i < allowed.Length; i++) s.mask[i] = allowed[i] != 0;
		return s;
	}

	/// <summary>A game day from 8:00 to midnight passes in 16000 frames (320 s), idle early days in half that.</summary>
	static void Clock(GameObject managers) {
		TimeManager time = managers.AddComponent<TimeManager>();
		time.day = 1;
		time.timeOfDay = TimeManager.ConvertTime(time.dayStarts);
		time.timeSpeed = 180;
		time.accelTimeSpeed = 360;
		time.fadeOutTime = time.fadeInTime = 1;
		time.oneWhitePixel = Tex("WhitePixel", 1, 1);
		time.dayStartSound = Sound("DayStart", 2);
		managers.AddComponent<Pause>();
		managers.AddComponent<SunMoon>().sun = new GameObject("Sun", typeof(Light)).light;
		// Its times are the clock's first events, so TimeManager's event list exists from the start; Night() gives it
		// its ghosts.
		managers.AddComponent<GhostManager>();
	}

	// ---- the player, the tools and the camera ----

	static GameObject PlayerObject() {
		GameObject player = new GameObject("Player", typeof(AudioSource));
		player.transform.position = new Vector3(12, 0, 3);
		player.audio.clip = Sound("TractorEngine", 4);
		player.audio.loop = true;
		CharacterController body = player.AddComponent<CharacterController>();
		body.center = Vector3.up;
		body.radius = 0.3f;
		MoveController move = player.AddComponent<MoveController>();
		move.controller = body;
		// Full speed within one Move: the keys (Update) and the pathfinder (FixedUpdate) both move the player every
		// frame, each with zero input when idle, and with a slower change of speed the idle one undoes the other.
		move.acceleration = 500;
		player.AddComponent<MoveControllerPathfinder>().controller = move;
		player.AddComponent<MoveControllerInput>().controller = move;
		Representation person = Rep(player, "Person");
		Representation tractor = Rep(player, "Tractor");
		LithodeCollectorEffect collector = Child(player, "Lithode Collector").AddComponent<LithodeCollectorEffect>();
		collector.emitter = Emitter(collector.gameObject);
		collector.collectSound = Sound("LithodeCollect", 0.5f);

		Tools tools = player.AddComponent<Tools>();
		tools.lithodeIcon = Tex("Lithode");
		tools.zombGoneIcon = Tex("ZombBGone");
		tools.reputationBG = new GUIStyle { name = "Reputation BG" };
		tools.reputationFill = new GUIStyle { name = "Reputation Fill" };
		Shovel shovel = AddTool<Shovel>(player, "Shovel");
		shovel.digAnimation = Clip("Dig", 0.5f);
		shovel.tractorDigAnimation = Clip("TractorDig", 1);
		shovel.rewardAnimation = Clip("DigReward", 1);
		shovel.particles = Emitter(person.gameObject);
		shovel.hugeParticles = Emitter(tractor.gameObject);
		Path path = AddTool<Path>(player, "Path");
		path.dirtCost = 5;
		path.cobbleCost = 10;
		path.pathLaySound = Sound("PathLay", 0.5f);
		path.pathRemoveSound = Sound("PathRemove", 0.5f);
		path.tiler = Decal<TiledDecal>("Dirt Path");
		path.tiler.tileType = TileType.DirtPath;
		path.stoneTiler = Decal<TiledDecal>("Cobble Path");
		path.stoneTiler.tileType = TileType.CobblePath;
		path.tempTiler = Decal<TempTiledDecal>("Queued Path");
		path.tempTiler.addPathMaterial = new Material { name = "AddPath" };
		path.tempTiler.removePathMaterial = new Material { name = "RemovePath" };
		path.mrJonesModel = person.transform;
		path.tools = tools;
		// Paths laid from the gate are the connected ones.
		path.connectedRects = new Rect[] { new Rect(11, 0, 2, 3) };
		path.costLabel = new Rect(20, 15, 160, 30);
		path.okButton = new Rect(20, 55, 75, 40);
		path.cancelButton = new Rect(105, 55, 75, 40);
		path.costStyle = new GUIStyle { name = "PathCost" };
		path.okButtonStyle = new GUIStyle { name = "PathOK" };
		path.cancelButtonStyle = new GUIStyle { name = "PathCancel" };
		path.pathGUI = Tex("PathPanel", 200, 110);
		Axe axe = AddTool<Axe>(player, "Axe");
		axe.axeAnimation = Clip("Chop", 0.5f);
		tools.tools = new Tool[] { AddTool<Walk>(player, "Walk"), AddTool<Hand>(player, "Hand"), shovel, path, axe,
			AddTool<Chisel>(player, "Chisel") };
		return player;
	}

	/// <summary>A representation of the player, hidden and shown whole, with its clips and where it holds items.</summary>
	static Representation Rep(GameObject player, string name) {
		GameObject go = Child(player, name);
		Representation rep = go.AddComponent<Representation>();
		rep.holdingParent = Child(go, name + " Holding").transform;
		rep.holdingParent.localPosition = new Vector3(0, 1, 0.5f);
		rep.complexHide = go.AddComponent<ComplexHide>();
		rep.complexHide.renderers = new Renderer[] { go.AddComponent<MeshRenderer>() };
		go.AddComponent<Animation>();
		rep.charAnim = go.AddComponent<CharacterAnimation>();
		rep.charAnim.idle = Clip(name + "Idle", 1);
		rep.charAnim.walk = Clip(name + "Walk", 1);
		return rep;
	}

	/// <summary>A tool on the player, shown in the toolbar by an icon named after it.</summary>
	static T AddTool<T>(GameObject player, string name) where T : Tool {
		T tool = player.AddComponent<T>();
		tool.fullName = name;
		tool.cursor = Tex(name + "Cursor");
		tool.tractorCursor = Tex(name + "TractorCursor");
		tool.tractorModeIcon = Tex(name + " Tractor");
		tool.subtools = new Subtool[] { new Subtool { icon = Tex(name), name = name } };
		return tool;
	}

	static T Decal<T>(string name) where T : Component {
		return new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer)).AddComponent<T>();
	}

	/// <summary>The camera follows the player from above and behind; the Path tool's view overlooks the yard.</summary>
	static void View(GameObject player) {
		GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener));
		camera.tag = "MainCamera";
		camera.transform.position = player.transform.position + new Vector3(0, 8, -6);
		camera.transform.rotation = Quaternion.LookRotation(new Vector3(0, -8, 6));
		PlayerCameraControl control = player.AddComponent<PlayerCameraControl>();
		control.gameCamera = camera.transform;
		control.specialCameraPosition = new GameObject("Path Camera").transform;
		control.specialCameraPosition.position = new Vector3(11.5f, 24, -5.5f);
		control.specialCameraPosition.rotation = Quaternion.Euler(55, 0, 0);
		GameObject ground = new GameObject("Ground", typeof(BoxCollider));
		ground.layer = 2;
		ground.GetComponent<BoxCollider>().center = new Vector3(Size / 2, -0.5f, Size / 2);
		ground.GetComponent<BoxCollider>().size = new Vector3(200, 1, 200);
	}

	// ---- the grid ----

	/// <summary>
	/// StaticInitializer with the grid, its square and item types and the grave prefabs. Depots are special
	/// items holding a StockedLocation; visitors are special items that are never saved.
	/// </summary>
	static void GridTypes(GameObject managers, GameObject player) {
		StaticInitializer init = managers.AddComponent<StaticInitializer>();
		init.playerCharacter = player;
		Representation[] reps = player.GetComponentsInChildren<Representation>();
		init.personRep = reps[0];
		init.tractorRep = reps[1];
		init.toolSettings = player.GetComponent<Tools>();
		init.lithodeCollector = player.GetComponentInChildren<LithodeCollectorEffect>();
		init.moneyUpSound = Sound("MoneyUp", 0.5f);
		init.moneyDownSound = Sound("MoneyDown", 0.5f);
		init.mountClip = Clip("Mount", 0.5f);
		init.skin = Skin();
		init.upNumberPrefab = Prefab("UpNumber", typeof(GUIText)).AddComponent<UpNumber>();
		init.everythingElse = Tex("EverythingElse");
		init.firework = Prefab("Firework", typeof(ParticleEmitter));
		init.fireworkSound = Sound("Firework", 1);
		init.happyGraphic = Tex("Happy");
		init.unhappyGraphic = Tex("Unhappy");
		init.zombieGraphic = Tex("Zombie");
		init.restoredValueGraphic = Tex("RestoredValue");
		init.perfectLarge = Tex("PerfectLarge", 128, 64);
		init.perfectFanfare = Sound("PerfectFanfare", 2);

		init.sizeX = init.sizeY = Size;
		init.squareSize = Vector2.one;
		init.gridParent = new GameObject("Grid").transform;
		init.normalSquareType = Ground("Grass", true, true);
		init.noItemSquareType = Ground("Road", true, false);
		init.blockingSquareType = Ground("Blocked", false, false);
		init.squareTypes = new SquareType[] { init.normalSquareType, init.noItemSquareType, init.blockingSquareType,
			Ground("Fence", false, false), Ground("Gate", true, false) };

		SquareItemType cross = Item("Wooden Cross", StockCategory.Headstone, 10, 3);
		SquareItemType stone = Item("Stone Headstone", StockCategory.Headstone, 40, 0);
		SquareItemType bench = Item("Bench", StockCategory.Structure, 30, 0);
		SquareItemType statue = Item("Angel Statue", StockCategory.Structure, 80, 0);
		SquareItemType daisies = Item("Daisies", StockCategory.Flower, 5, 2);
		SquareItemType roses = Item("Roses", StockCategory.Flower, 15, 0);
		daisies.passable = roses.passable = true;
		SquareItemType tree = Item("Tree", StockCategory.None, 0, 0);
		tree.collectible = false;
		tree.gameObject.AddComponent<TreeEffect>().fallSound = Sound("TreeFall", 1);
		player.GetComponent<Axe>().treeTypes = new SquareItemType[] { tree };
		SquareItemType boot = Item("Old Boot", StockCategory.None, 0, 0);
		boot.passable = true;
		init.squareItemTypes = new SquareItemType[] { cross, stone, bench, statue, daisies, roses, tree, boot,
			Depot("Headstone Depot", StockCategory.Headstone), Depot("Structure Depot", StockCategory.Structure),
			Depot("Flower Depot", StockCategory.Flower),
			Visitor<JobNPC>("Job Visitor"), Visitor<FuneralNPC>("Funeral Visitor"), Visitor<DeliveryNPC>("Delivery Man") };
		init.guaranteedFirstDayItems = new SquareItemType[] { cross, daisies, bench };

		// The pit spans the grave's two squares; pointing at it shows the grave's tooltip.
		GameObject pit = Prefab("Grave Pit", typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider), typeof(GraveInfo));
		pit.GetComponent<BoxCollider>().size = new Vector3(1, 0.1f, 2);
		init.gravePitPrefab = pit.transform;
		init.graveMaskPrefab = Prefab("Grave Mask", typeof(MeshFilter), typeof(MeshRenderer)).transform;
		init.graveCoverPrefab = Prefab("Grave Cover", typeof(MeshRenderer)).transform;
		init.stinkPrefab = Prefab("Grave Stink", typeof(ParticleEmitter)).AddComponent<GraveStink>();
		init.stinkPrefab.particleEmitter.emit = false;
		init.coffinPrefabs = new Transform[] { Prefab("Coffin", typeof(CoffinFall)).transform, Prefab("Fancy Coffin", typeof(CoffinFall)).transform };
		init.digsRequired = 3;
		init.graveMeshes = new Mesh[] { NamedMesh("GraveDig1"), NamedMesh("GraveDig2"), NamedMesh("GraveDig3") };
		init.graveMasks = new Mesh[] { NamedMesh("GraveMask1"), NamedMesh("GraveMask2"), NamedMesh("GraveMask3") };
		// The tutorial steps of Tutorial(): the depots, the visitor's job.
		init.graveBoxTutorialIndex = 9;
		init.pickGraveTutorialIndex = 10;
		init.seeJobTutorialIndex = 4;
		init.structureBoxTutorialIndex = 20;
		init.pickStructureTutorialIndex = 21;
		init.firstFuneralTutorialIndex = 14;
		init.firstFuneralNPCTutorialIndex = 15;
		init.deliverymanTutorialIndex = 16;
		init.benchTutorialIndex = 17;
		new GameObject("HeadstoneSpot").transform.position = new Vector3(0, 0.1f, 0);
	}

	static SquareType Ground(string name, bool passable, bool canContainItems) {
		SquareType type = Prefab(name, typeof(MeshRenderer)).AddComponent<SquareType>();
		type.shortName = type.fullName = type.description = name;
		type.passable = passable;
		type.canContainItems = canContainItems;
		type.icon = Tex(name);
		return type;
	}

	/// <summary>An item type; its name is also its description, like and dislike text (keys of Localization).</summary>
	static SquareItemType Item(string name, StockCategory category, int cost, int startAmount) {
		SquareItemType type = Prefab(name, typeof(MeshRenderer)).AddComponent<SquareItemType>();
		type.shortName = type.fullName = type.description = type.likeDescription = type.dislikeDescription = name;
		type.category = category;
		type.cost = cost;
		type.startAmount = startAmount;
		type.collectible = true;
		type.icon = Tex(name);
		return type;
	}

	static SquareItemType Depot(string name, StockCategory category) {
		SquareItemType type = Item(name, StockCategory.None, 0, 0);
		type.special = true;
		type.collectible = false;
		StockedLocation depot = type.gameObject.AddComponent<StockedLocation>();
		depot.category = category;
		depot.soundIfEmpty = Sound("Empty", 0.5f);
		return type;
	}

	static SquareItemType Visitor<T>(string name) where T : CarNPC {
		SquareItemType type = Item(name, StockCategory.None, 0, 0);
		type.gameObject.AddComponent<T>();
		type.special = true;
		type.collectible = false;
		type.saved = false;
		return type;
	}

	// ---- jobs, tutorials, help ----

	static void Jobs(GameObject managers) {
		JobManager jobs = managers.AddComponent<JobManager>();
		jobs.jobNamesSource = Data("JobNames.txt");
		string[] names = { "Poor", "Average", "Rich", "Super Rich" };
		jobs.jobTypeDef = new JobTypeDef[names.Length];
		for (int i = 0; i < names.Length; i++) {
			jobs.jobTypeDef[i] = new JobTypeDef { typeName = names[i], lowerPrice = 50 << i, upperPrice = 100 << i };
		}
		SquareItemType[] items = managers.GetComponent<StaticInitializer>().squareItemTypes;
		// Every stockable item and the tree may be liked or disliked, at every level (wealth -1).
		jobs.preferencePossibilities = Array.FindAll(items, t => t.category != StockCategory.None || t.name == "Tree");
		jobs.earlyJobs = new EarlyJob[] {
			new EarlyJob { wealth = 0, likes = new SquareItemType[] { items[0] }, dislikes = new SquareItemType[0] },
			new EarlyJob { wealth = 0, likes = new SquareItemType[] { items[4] }, dislikes = new SquareItemType[] { items[6] } },
			new EarlyJob { wealth = 1, likes = new SquareItemType[] { items[2] }, dislikes = new SquareItemType[0] },
		};
		jobs.checkMark = Tex("CheckMark");
		jobs.redX = Tex("RedX");
		jobs.noGraveReport = Report("There was no grave for our loved one.");
		jobs.notReachableReport = Report("We could not reach the grave.");
		jobs.tooCheapReport = Report("The grave was too cheap.");
		jobs.pathReport = Report("A path leads to the grave.");
		jobs.unconnectedPathReport = Report("The path does not lead to the gate.");
		jobs.spaceReport = Report("There is space around the grave.");
		jobs.zombiesReport = Report("We saw a zombie!");
		jobs.normalReport = Report("The grave.");
		jobs.perfectGraveReport = Report("A perfect grave!");
	}

	static JobReportItem Report(string text) {
		return new JobReportItem { shortName = text, fullName = text, description = text, icon = Tex(text) };
	}

	/// <summary>
	/// The day-1 tutorial, in the order the game's actions advance it; the *Index fields of Tutorials and
	/// StaticInitializer point into this list. maximumTime holds the clock at that hour until the stage is done. Bingo's
	/// steps hold it before his van leaves at 17, and the bench they ask for is among his day-1 offers.
	/// </summary>
	static void Tutorial(GameObject managers) {
		Tutorials tutorials = managers.AddComponent<Tutorials>();
		TutorialStageType P = TutorialStageType.POPUP, D = TutorialStageType.DIRECTIVE, N = TutorialStageType.NUDGE;
		tutorials.stages = new TutorialStage[] {
			Stage("welcome", P, 9, "Mr. Jones keeps the graveyard. Let's learn the job."),
			Stage("moveAround", D, 9, "Walk around with the arrow keys, or click the ground to walk there."),
			Stage("walkIntoYard", D, 10, "Walk into the yard."),
			Stage("visitor", P, 10, "A visitor has come to the gate with a job."),
			Stage("speakToNPC", D, 12, "Click the visitor to talk.", special: true),
			Stage("acceptJob", D, 12, "Accept the job.", special: true),
			Stage("jobPane", D, 12, "Your jobs are listed here. Point at the job to see what they like.", tool: "jobpane"),
			Stage("pickShovel", D, 12, "Pick the Shovel.", block: "Shovel", tool: "Shovel"),
			Stage("dig", D, 14, "Drag over two squares to dig a grave.", block: "Shovel"),
			Stage("goToGraveDepot", D, 14, "Get a headstone from the headstone depot.", special: true, find: "Headstone Depot(Clone)"),
			Stage("tookGrave", D, 14, "Take a headstone.", special: true, block: "Hand"),
			Stage("placeGrave", D, 15, "Put the headstone at the end of the grave.", block: "Hand", find: "HeadstoneSpot"),
			Stage("pickChisel", D, 15, "Pick the Chisel.", block: "Chisel", tool: "Chisel"),
			Stage("engrave", D, 15, "Click the headstone to engrave the name of the departed.", block: "Chisel"),
			Stage("waitForFuneral", N, 16, "Wait for the funeral.", special: true),
			Stage("talkToFuneralNPC", D, 16, "Talk to the family.", special: true),
			Stage("talkToDeliveryman", D, 16.5f, "Bingo the delivery man sells supplies at the gate. Talk to him.", special: true,
				find: "Delivery Man(Clone)"),
			Stage("buyBench", D, 16.5f, "Buy a bench."),
			Stage("secondJob", N, 19, "Accept the next job and ready a grave for it.", special: true),
			Stage("decorate", P, 19, "Visitors pay more for the items they specifically ask for."),
			Stage("goToStructureDepot", D, 19, "Get a structure from the structure depot.", special: true, find: "Structure Depot(Clone)"),
			Stage("tookStructure", D, 19, "Take a structure.", special: true, block: "Hand"),
			Stage("placeStructure", D, 20, "Put it near the grave.", block: "Hand"),
			Stage("goToFlowerDepot", D, 20, "Get flowers from the flower depot.", special: true, find: "Flower Depot(Clone)"),
			Stage("tookFlower", D, 20, "Take some flowers.", special: true, block: "Hand"),
			Stage("placeFlower", D, 20, "Put them near the grave.", block: "Hand"),
			Stage("thirdNudge", N, 22, "Finish the job on your own.", special: true),
			Stage("pathPopup", P, 22, "Paths to the gate make graves worth more."),
			Stage("layPath", D, 22, "Lay a path with the Path tool.", block: "Path", tool: "Path"),
			Stage("endDayPopup", P, 23, "That's all for today."),
			Stage("enterEndDay", N, 23.5f, "Wrap up the day.", special: true),
			Stage("endTheDay", D, 23.5f, "Go home to end the day.", special: true),
			Stage("clickSleep", D, 23.9f, "Sleep until tomorrow.", special: true),
		};
		tutorials.moveAroundIndex = 1;
		tutorials.walkIntoYardIndex = 2;
		tutorials.speakToNPCIndex = 4;
		tutorials.acceptJobIndex = tutorials.stageWhereYouCantDecline = 5;
		tutorials.mouseOverJobPaneIndex = 6;
		tutorials.pickShovelIndex = 7;
		tutorials.finishedDigIndex = 8;
		tutorials.goToGraveDepotIndex = 9;
		tutorials.tookGraveIndex = 10;
		tutorials.placedGraveIndex = 11;
		tutorials.useChiselIndex = 12;
		tutorials.engraveTheOneNameIndex = 13;
		tutorials.talkToFuneralNPCIndex = 15;
		tutorials.firstNudgeSegment = tutorials.mustAcceptSecondJobIndex = tutorials.enterDecorationTutorial = tutorials.secondNudgeSegment = 18;
		tutorials.goToStructureDepotIndex = 20;
		tutorials.tookStructureIndex = 21;
		tutorials.placedStructureIndex = 22;
		tutorials.goToFlowerDepotIndex = 23;
		tutorials.tookFlowerIndex = 24;
		tutorials.placedFlowerIndex = 25;
		tutorials.thirdNudgeSegment = 26;
		tutorials.laidPathIndex = 28;
		// Day 1 sends no visitor to decline: JobScheduler lets only its two jobs through.
		tutorials.declineJobIndex = tutorials.stageWhereYouCantAccept = -2;
		tutorials.enterEndDayTutorial = 30;
		tutorials.endTheDayIndex = 31;
		tutorials.clickSleepIndex = 32;
		// The start square is in the walk area; the yard is beyond the depots.
		tutorials.walkArea = new Rect(1, 2, 22, 21);
		tutorials.walkIntoYardArea = new Rect(1, 6, 22, 17);
		tutorials.tips = new SpecialTip[] {
			Tip("gogetcash", "Need more cash? Take more jobs, and dig: the ground sometimes gives up coins."),
			Tip("digCash", "You dug up some cash!"), Tip("boot", "You dug up an old boot."),
			Tip("stump", "The tree is gone; the square is free."),
			Tip("nograve", "There was no grave ready for the funeral."), Tip("toocheap", "The grave was too cheap for the family."),
			Tip("cantreach", "The mourners could not reach the grave."), Tip("zombie", "An unhappy grave has let out a zombie!"),
			Tip("zombiefuneralgoer", "Mourners who see a zombie pay less."), Tip("firstghost", "Ghosts rise from the graves at night."),
			Tip("ghost", "The mother ghost is after you! Go home."), Tip("krankyDug", "Kranky has dug up the ground."),
			Tip("magicitem", "Magic items please every customer."), Tip("powerup", "You can pick a prize."),
			Tip("pathLaying", "Lay paths from the gate to your graves."), Tip("axe", "Cut trees with the Axe to make room."),
			Tip("hotbuttons", "The number keys pick the tools."), Tip("rightclick", "Right-click to put a tool away."),
			Tip("filling", "Click a grave with the Shovel to fill it in."), Tip("mapzoom", "The mouse wheel zooms the view."),
			Tip("sellstuff", "Bring items back to their depot to put them away."),
		};
		tutorials.speaker = managers.AddComponent<AudioSource>();
		tutorials.redgreenyellowExplain = Tex("RedGreenYellow");
		tutorials.storeHelp = "Buy what you need for your graves.";
		tutorials.storeAudio = Sound("StoreHelp", 3);
		tutorials.storeHelpRect = new Rect(20, 20, 300, 120);

		HelpScreen help = managers.AddComponent<HelpScreen>();
		help.glowTexture = Tex("Glow");
		help.windowRect = new Rect(0, 0, 600, 600);
		help.promptRect = new Rect(110, 20, 300, 90);
		help.pages = new Texture2D[8];
		for (int i = 0; i < help.pages.Length; i++) help.pages[i] = Tex("HelpPage" + i);
	}

	static TutorialStage Stage(string name, TutorialStageType type, float hours, string message, bool special = false,
			string block = "", string tool = "", string find = "") {
		return new TutorialStage { name = name, type = type, maximumTime = hours, message = message, specialSquareAllowed = special,
			blockAllToolsButWalkAnd = block, toolToIndicate = tool, gameObjToIndicate = find };
	}

	static SpecialTip Tip(string name, string message) {
		return new SpecialTip { name = name, message = message };
	}

	// ---- saving, rewards, the shop ----

	static void Saving(GameObject managers, GameObject player) {
		SaveLoad save = managers.AddComponent<SaveLoad>();
		save.version = "1.0";
		save.loadOnStart = true;
		save.debugFileName = "debug.xml";
		Path path = player.GetComponent<Path>();
		save.pathTool = path;
		save.dirtPath = path.tiler;
		save.cobblePath = path.stoneTiler;
		// Its camera, the map's: ClockMapAndSaveTexts.
		save.screenshotter = managers.AddComponent<Screenshot>();
		// The day's save also holds the prizes and Mimi's gifts (DayEnd fills the list).
		ProgressRewardManager prizes = managers.AddComponent<ProgressRewardManager>();
		prizes.newPrizeSound = Sound("NewPrize", 1);
		prizes.progressRewards = new ProgressReward[] { Prize("Tractor Shovel", player.GetComponent<Shovel>()),
			Prize("Tractor Path", path), Prize("Tractor Saw", player.GetComponent<Axe>()), Prize("Zomb-B-Gone", null) };
		managers.AddComponent<DayEndScreen>().rewards = new Reward[0];
	}

	/// <summary>A prize of the land levels: the tractor for a tool, or the Zomb-B-Gone.</summary>
	static ProgressReward Prize(string name, Tool tool) {
		return new ProgressReward { rewardName = name, description = name, type = tool ? PrizeType.POWERUP : PrizeType.ZOMBGON,
			powerUpTool = tool, icon_available = Tex(name), icon_unavailable = Tex(name + " Hidden"), icon_owned = Tex(name + " Owned") };
	}

	static void Rewards(GameObject managers, GameObject player) {
		DiggingRewards digging = managers.AddComponent<DiggingRewards>();
		player.GetComponent<Shovel>().diggingRewards = digging;
		digging.oldboot = Array.Find(managers.GetComponent<StaticInitializer>().squareItemTypes, t => t.name == "Old Boot");
		digging.coinParticles = Emitter(managers);
		digging.diggingRewards = new DiggingReward[] { Reward("money3", 0.4f), Reward("money10", 0.3f), Reward("money15", 0.1f), Reward("oldboot", 0.2f) };
		LithodeRewards lithodes = managers.AddComponent<LithodeRewards>();
		lithodes.maxBonus = 10;
	}

	static DiggingReward Reward(string name, float chance) {
		return new DiggingReward { name = name, percentageChance = chance, visualPrefab = Prefab("Reward " + name), sound = Sound(name, 1) };
	}

	static void Shop(GameObject managers) {
		BuyMenu shop = managers.AddComponent<BuyMenu>();
		shop.categories = new CategoryInfo[] { Category(StockCategory.Headstone), Category(StockCategory.Structure), Category(StockCategory.Flower) };
	}

	static CategoryInfo Category(StockCategory category) {
		return new CategoryInfo { category = category, image = Tex(category.ToString()) };
	}

	/// <summary>The game's skin: every style the game asks for by name.</summary>
	static GUISkin Skin() {
		GUISkin skin = new GUISkin();
		skin.name = "Graveyard Skin";
		string[] names = { "BonusLarge", "BonusMult", "BonusSmall", "Centered", "ChunkySelector", "WideChunkySelector", "disabled",
			"GoToGate", "Grave Tooltip Line", "Grave Tooltip Section", "Header", "help_next", "help_prev", "help_return", "helporb",
			"HorizontalRule", "HorizontalRule Simple", "HorizontalRuleLeft", "HorizontalRuleCenter", "HorizontalRuleRight", "ImageWell",
			"JobBox_Special", "JobBox_Red", "JobBox_Yellow", "JobBox_Green", "lineItem", "lithodeSmall", "lithodeSmallSlot",
			"newspaperText", "newspaperTextCenter", "newspaperTextGrade", "newspaperTextStat", "PrizeBoxStyle", "PrizeOptionBoxStyle",
			"redX", "Reserved", "ResizableWell", "stoneButton", "TutorialBox", "TutorialButton", "TutorialLabel", "TutorialText",
			"tutorialx", "white" };
		skin.customStyles = Array.ConvertAll(names, n => new GUIStyle { name = n });
		return skin;
	}

	// ---- placeholder assets ----

	static Texture2D Tex(string name, int width = 16, int height = 16) {
		return new Texture2D(width, height) { name = name };
	}

	static AnimationClip Clip(string name, float length) {
		return new AnimationClip { name = name, length = length };
	}

	static AudioClip Sound(string name, float length) {
		return new AudioClip { name = name, length = length };
	}

	static Mesh NamedMesh(string name) {
		return new Mesh { name = name };
	}

	static TextAsset Data(string file) {
		return new TextAsset(File.ReadAllText(Application.dataPath + "/" + file)) { name = System.IO.Path.GetFileNameWithoutExtension(file) };
	}

	/// <summary>An inactive template kept out of the scene, cloned by Instantiate.</summary>
	static GameObject Prefab(string name, params Type[] components) {
		return Engine.Prefab(new GameObject(name, components));
	}

	static GameObject Child(GameObject parent, string name) {
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = Vector3.zero;
		return child;
	}

	/// <summary>A particle emitter that emits only when told to.</summary>
	static ParticleEmitter Emitter(GameObject go) {
		ParticleEmitter emitter = Child(go, "Particles").AddComponent<ParticleEmitter>();
		emitter.emit = false;
		return emitter;
	}

	/// <summary>The game menu's window; the cheats that SystemMenu's cheat code turns on (K, L, J, Space, Y).</summary>
	static void MenuAndCheats(GameObject managers, GameObject player) {
		SystemMenu.windowSize = new IntVector2(500, 560);
		player.AddComponent<TestRepresentation>();
		player.AddComponent<TestLithode>();
		managers.GetComponent<JobManager>().debug = true;
	}

	// ---- the grid editor and the game's feedback ----

	/// <summary>
	/// The grid editor's window (squares take the mouse through a collider flush with the ground), subtitles, ambient
	/// sounds, the debug readouts, and the scenery beyond the back fence: the town, its houses combined into one mesh,
	/// shown within 30 units of the camera; a billboard tree, low-poly beyond 25 units and hidden beyond 40.
	/// </summary>
	static void Feedback(GameObject managers) {
		managers.AddComponent<GridEditor>();
		foreach (SquareType type in managers.GetComponent<StaticInitializer>().squareTypes) {
			type.gameObject.AddComponent<BoxCollider>().center = new Vector3(0, -0.5f, 0);
		}
		managers.AddComponent<InactiveUpdate>();
		new GameObject("Subtitles", typeof(AudioSource)).AddComponent<SubbedAudioManager>().subtitleStyle = new GUIStyle { name = "Subtitle" };
		PeriodicSounds ambience = new GameObject("Ambience", typeof(AudioSource)).AddComponent<PeriodicSounds>();
		ambience.sounds = new AudioClip[] { Sound("Moan", 2), Sound("Owl", 1), Sound("Wind", 3) };
		ambience.minTime = 10;
		ambience.maxTime = 30;
		FPSDisplay fps = managers.AddComponent<FPSDisplay>();
		fps.sampleSize = 50;
		fps.displayRect = new Rect(Screen.width - 110, 10, 100, 30);
		managers.AddComponent<DisplayTime>();
		Camera.main.gameObject.AddComponent<AudioSettings>();

		GameObject town = new GameObject("Town", typeof(CombineChildren), typeof(DistanceGameObjectCuller));
		town.transform.position = new Vector3(Size / 2, 0, Size + 16);
		town.GetComponent<DistanceGameObjectCuller>().cullingRange = 30;
		Material houses = new Material { name = "Houses" };
		for (int i = 0; i < 3; i++) {
			GameObject house = Child(town, "House " + i);
			house.transform.localPosition = new Vector3(8 * i - 8, 0, 0);
			house.AddComponent<MeshFilter>().sharedMesh = NamedMesh("House");
			house.AddComponent<MeshRenderer>().sharedMaterial = houses;
		}
		GameObject tree = new GameObject("Far Tree", typeof(MeshRenderer), typeof(CameraFacingBillboard));
		tree.transform.position = new Vector3(-4, 0, Size + 4);
		DistanceMeshCuller culler = tree.AddComponent<DistanceMeshCuller>();
		culler.cullingRange = 40;
		culler.lowPolyRange = 25;
		culler.optionalLowPolyMesh = Child(tree, "Far Tree Low").AddComponent<MeshRenderer>();
	}

	// ---- the day's end, the clock, the map and the save texts ----

	/// <summary>
	/// Mr. Jones' house in the front fence: its special square asks to sleep. At the day's end the house camera
	/// shows the interior with the answering machine, whose light and glow pulse while Mimi's message plays.
	/// Her gifts unlock by land level (lock 4: full reputation); a gift's clip is her thanks for the one before
	/// and her next request, and the nag clips play on giftless days.
	/// </summary>
	static void DayEnd(GameObject managers) {
		StaticInitializer init = managers.GetComponent<StaticInitializer>();
		SquareType home = Ground("House", false, false);
		home.special = true;
		home.gameObject.AddComponent<House>();
		Array.Resize(ref init.squareTypes, init.squareTypes.Length + 1);
		init.squareTypes[init.squareTypes.Length - 1] = home;

		DayEndScreen screen = managers.GetComponent<DayEndScreen>();
		screen.houseExterior = new GameObject("House", typeof(MeshRenderer));
		screen.houseExterior.transform.position = new Vector3(17, 0, 1);
		screen.houseInterior = new GameObject("House Interior", typeof(MeshRenderer));
		screen.houseInterior.transform.position = new Vector3(-50, 0, -50);
		screen.houseCamera = Child(screen.houseInterior, "House Camera").AddComponent<Camera>();
		screen.houseCamera.transform.localPosition = new Vector3(0, 2, -3);
		// Camera.main while the interior is shown.
		screen.houseCamera.tag = "MainCamera";
		GameObject machine = Child(screen.houseInterior, "Answering Machine");
		screen.answeringAnim = machine.AddComponent<Animation>();
		screen.answeringAnim.playAutomatically = false;
		screen.answeringAnim.wrapMode = WrapMode.Loop;
		screen.answeringAnim.clip = Clip("AnsweringMachineBlink", 1);
		screen.answeringLight = Child(machine, "Light").AddComponent<SineRendererColor>();
		screen.answeringLight.target = screen.answeringLight.gameObject.AddComponent<MeshRenderer>();
		screen.answeringGlow = Child(machine, "Glow").AddComponent<SineRendererColor>();
		screen.answeringGlow.target = screen.answeringGlow.gameObject.AddComponent<MeshRenderer>();
		screen.answeringLight.colorB = screen.answeringGlow.colorB = Color.red;
		screen.houseInterior.SetActive(false);

		screen.width = 760;
		screen.height = 540;
		string[] styles = { "backgroundStyle", "prizeWell", "prizeWellCurrent", "thermometerBG", "thermometerFill", "headers", "items",
			"buyButton", "descripText", "cashStyle", "depositButton", "prizeMatrixStyle", "lockStyle" };
		foreach (string style in styles) {
			typeof(DayEndScreen).GetField(style).SetValue(screen, new GUIStyle { name = "DayEnd " + style });
		}
		screen.prizeWell.fixedWidth = screen.prizeWell.fixedHeight = screen.prizeWellCurrent.fixedWidth = screen.prizeWellCurrent.fixedHeight = 80;
		screen.reportTitleGraphic = Tex("ReportTitle", 400, 60);
		screen.mimiHappyHeadGraphic = Tex("MimiHappy", 128, 128);
		screen.mimiUnhappyHeadGraphic = Tex("MimiUnhappy", 128, 128);
		screen.starShineGraphic = Tex("StarShine", 256, 256);
		screen.checkmark = Tex("GiftCheck", 24, 24);
		screen.lotForSaleIcon = Tex("LotForSale", 64, 64);
		screen.lockGraphics = new Texture[] { Tex("Lock1"), Tex("Lock2"), Tex("Lock3"), Tex("LockRep") };
		screen.buyButtonAppears = Sound("BuyButtonAppears", 1);
		screen.buyButtonPressed = Sound("BuyButtonPressed", 1);
		screen.thermometerTick = Sound("ThermometerTick", 0.05f);
		screen.rewards = new Reward[] {
			Gift("Bouquet of Roses", 100, 0, "Hello, dear! I'm counting on you for my gift list."),
			Gift("Box of Chocolates", 400, 0, "Roses! How sweet of you.", "Now, chocolates would be lovely..."),
			Gift("Silk Scarf", 1000, 1, "Chocolates! You know me so well.", "A silk scarf would keep me warm."),
			Gift("Pearl Necklace", 2500, 2, "The scarf is beautiful!", "Pearls would go so well with it."),
			Gift("Diamond Ring", 5000, 4, "Pearls! Oh my!", "There is only one thing left I want..."),
		};
		screen.nagClips = new SubbedAudioClip[] { Message("MimiNag1", 6, "It's Mimi. You haven't called...", "Don't forget my gift list!"),
			Message("MimiNag2", 6, "Mimi again. Are you avoiding me?", "A girl likes a present now and then.") };
	}

	static Reward Gift(string name, int cost, int lockLevel, params string[] subtitles) {
		return new Reward { name = name, cost = cost, lockLevel = lockLevel, collected = Tex(name), notCollected = Tex(name + " Wanted"),
			clip = Message("Mimi " + name, 5, subtitles) };
	}

	/// <summary>A message on the answering machine: one subtitle every 2 s from 0.5 s.</summary>
	static SubbedAudioClip Message(string clip, float length, params string[] subtitles) {
		SubbedAudioClip message = new SubbedAudioClip { audioClip = Sound(clip, length), subtitles = new SubbedAudioClip.Subtitle[subtitles.Length] };
		for (int i = 0; i < subtitles.Length; i++) message.subtitles[i] = new SubbedAudioClip.Subtitle { timeToPlay = 0.5f + 2 * i, textToShow = subtitles[i] };
		return message;
	}

	/// <summary>
	/// The clock's hour hand with its sun and moon faces; the map (the toolbar's Map button), drawn from the overhead
	/// camera that also takes each save's picture, with a sign at the player; the save text and indicator.
	/// </summary>
	static void ClockMapAndSaveTexts(GameObject managers, GameObject player) {
		ClockHands clock = new GameObject("Clock", typeof(MeshRenderer)).AddComponent<ClockHands>();
		clock.clockface = clock.GetComponent<MeshRenderer>();
		clock.hourHand = Child(clock.gameObject, "Hour Hand").transform;
		clock.sunMat = new Material { name = "ClockSun" };
		clock.moonMat = new Material { name = "ClockMoon" };

		Camera mapCamera = new GameObject("Map Camera", typeof(Camera)).camera;
		mapCamera.enabled = false;
		mapCamera.transform.position = new Vector3(Size / 2, 30, Size / 2);
		mapCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
		Screenshot shooter = managers.GetComponent<Screenshot>();
		shooter.cam = mapCamera;
		Map map = new GameObject("Map").AddComponent<Map>();
		player.GetComponent<Tools>().map = map;
		map.screenShotter = shooter;
		map.handGraphic = Tex("MapHand", 200, 300);
		map.fogGraphics = new Texture2D[] { Tex("MapFog0", 512, 512), Tex("MapFog1", 512, 512), Tex("MapFog2", 512, 512) };
		map.snapshotClip = Sound("Snapshot", 0.5f);
		map.saveIcon = Tex("SaveImage");
		map.tookSnapshotIcon = Tex("SavedImage");
		map.rotationRate = 0.5f;
		map.rotationPivot = new Vector2(0, 600);
		map.buttonPositionX = -6;
		map.buttonPositionY = -520;
		map.buttonWidth = 500;
		map.buttonHeight = 40;
		map.saveButtonWidth = 330;
		map.popPositionX = -6;
		map.popPositionY = 30;
		map.popWidth = 300;
		map.popHeight = 26;
		map.popStyle = new GUIStyle { name = "MapPopulation" };
		map.nameOverlay = Child(mapCamera.gameObject, "Map Name").AddComponent<GUIText>();
		map.populationOverlay = Child(mapCamera.gameObject, "Map Population").AddComponent<GUIText>();
		map.youAreHereHolder = Child(player, "You Are Here").transform;
		map.youAreHere = Child(map.youAreHereHolder.gameObject, "Sign").AddComponent<MeshRenderer>();
		map.youAreHere.enabled = false;

		SaveLoad save = managers.GetComponent<SaveLoad>();
		save.saveText = new GameObject("Save Text", typeof(GUIText), typeof(LocalizeGUIText)).AddComponent<FadableGUIText>();
		save.saveText.guiText.text = "Game Saved";
		save.saveIndicator = new GameObject("Save Indicator", typeof(GUIText)).AddComponent<FadableGUIText>();
		save.saveIndicator.guiText.text = "*";
	}

	// ---- prizes, zombies, ghosts and Kranky ----

	/// <summary>
	/// The prizes' magic item sets (magic items are never offered in the shop); the zombie that rises from an unhappy
	/// grave, seeing mourners within 3 units, and the Zomb-B-Gone's explosion; the night's ghosts and the mother ghost,
	/// whose touch ends the day with the camera's spin; Kranky, who digs from day 5.
	/// </summary>
	static void Night(GameObject managers, GameObject player) {
		StaticInitializer init = managers.GetComponent<StaticInitializer>();
		SquareItemType fountain = Magic("Magic Fountain", StockCategory.Structure), lantern = Magic("Magic Lantern", StockCategory.Structure),
			lilies = Magic("Magic Lilies", StockCategory.Flower);
		init.squareItemTypes = Plus(init.squareItemTypes, fountain, lantern, lilies);
		ProgressRewardManager prizes = managers.GetComponent<ProgressRewardManager>();
		prizes.progressRewards = Plus(prizes.progressRewards, MagicSet("Magic Garden", fountain, lilies), MagicSet("Magic Lights", lantern, lantern));

		ZombieManager zombies = managers.AddComponent<ZombieManager>();
		MoveController zombie = Walker("Zombie", 1.5f);
		zombie.gameObject.AddComponent<Zombie>().controller = zombie;
		SphereCollider sight = Child(zombie.gameObject, "Zombie Sight").AddComponent<SphereCollider>();
		sight.gameObject.layer = 2;
		sight.isTrigger = true;
		sight.radius = 3;
		sight.gameObject.AddComponent<FuneralgoerDetector>();
		zombies.zombiePrefabs = new Zombie[] { Engine.Prefab(zombie.gameObject).GetComponent<Zombie>() };
		zombies.zombieExplosion = Prefab("Zombie Explosion", typeof(ParticleEmitter));
		zombies.zombieExplosionSound = Sound("ZombieExplosion", 1);
		zombies.zombgonRewardIndex = Array.FindIndex(prizes.progressRewards, p => p.type == PrizeType.ZOMBGON);

		GhostManager ghosts = managers.GetComponent<GhostManager>();
		ghosts.wimpyGhostPrefab = Walker("Ghost", 1).gameObject.AddComponent<GhostMovement>();
		ghosts.motherGhostPrefab = Walker("Mother Ghost", 3).gameObject.AddComponent<GhostMovement>();
		ghosts.motherGhostPrefab.chasesPlayer = true;
		// At the back of the first land, within the fence of level 0.
		ghosts.motherGhostPrefab.transform.position = new Vector3(Size / 2, 0, 15);
		ghosts.motherGhostPrefab.gameObject.AddComponent<GhostBell>().clip = Sound("GhostBell", 2);
		SphereCollider touch = Child(ghosts.motherGhostPrefab.gameObject, "Mother Ghost Touch").AddComponent<SphereCollider>();
		touch.gameObject.layer = 2;
		touch.isTrigger = true;
		touch.center = Vector3.up;
		touch.gameObject.AddComponent<GhostContact>().ghost = ghosts.motherGhostPrefab;
		foreach (GhostMovement ghost in new[] { ghosts.wimpyGhostPrefab, ghosts.motherGhostPrefab }) {
			ghost.controller = ghost.GetComponent<MoveController>();
			Engine.Prefab(ghost.gameObject);
		}
		player.GetComponent<PlayerCameraControl>().motionBlur = Camera.main.gameObject.AddComponent<MotionBlur>();

		MoveController walker = Walker("Kranky", 2);
		walker.transform.position = new Vector3(6, 0, 8);
		Kranky kranky = walker.gameObject.AddComponent<Kranky>();
		kranky.controller = walker;
		GameObject model = Child(walker.gameObject, "Kranky Model");
		model.AddComponent<Animation>();
		kranky.characterAnimation = model.AddComponent<CharacterAnimation>();
		kranky.characterAnimation.idle = Clip("KrankyIdle", 1);
		kranky.characterAnimation.walk = Clip("KrankyWalk", 1);
		kranky.neckBone = Child(model, "Kranky Neck").transform;
		kranky.maxLookAngle = 90;
		kranky.maxLookDistance = 6;
		kranky.headTurnRate = 90;
		kranky.maxIdleTime = 3;
		kranky.digChance = 0.3f;
		kranky.digAnimation = Clip("KrankyDig", 2);
		kranky.emitDirtTimes = new float[] { 0.5f, 0.5f, 0.5f };
		kranky.dirtParticles = Emitter(model);
		kranky.lithodeShard = Prefab("Lithode Shard", typeof(MeshRenderer)).transform;
	}

	/// <summary>A magic item: every customer likes it, for the lower price of their job type.</summary>
	static SquareItemType Magic(string name, StockCategory category) {
		SquareItemType type = Item(name, category, 0, 0);
		type.magic = true;
		type.magicMultiplier = 1;
		type.availability = 0;
		return type;
	}

	static ProgressReward MagicSet(string name, params SquareItemType[] items) {
		ProgressReward prize = Prize(name, null);
		prize.type = PrizeType.MAGICSET;
		prize.MagicItemSet = items;
		return prize;
	}

	/// <summary>Someone who walks by MoveController.Move, standing on the ground.</summary>
	static MoveController Walker(string name, float speed) {
		return Walker(new GameObject(name), speed);
	}

	static MoveController Walker(GameObject go, float speed) {
		CharacterController body = go.AddComponent<CharacterController>();
		body.center = Vector3.up;
		body.radius = 0.3f;
		MoveController move = go.AddComponent<MoveController>();
		move.controller = body;
		move.speed = speed;
		return move;
	}

	static T[] Plus<T>(T[] array, params T[] more) {
		T[] all = new T[array.Length + more.Length];
		array.CopyTo(all, 0);
		more.CopyTo(all, array.Length);
		return all;
	}

	// ---- cars, visitors, funerals and the land levels ----

	/// <summary>
	/// The road below the front fence: each car path has its own lane, beyond the grid but the job road's, and a stop
	/// by the gate whose two road squares are blocked while its car stands there; its visitor waits on the grass
	/// inside. Job cars and hearses come from the left, the van and the boss from the right. The land beyond row 18
	/// is fenced off until land level 1, when the shed ruin in its far corner is rebuilt and its squares freed.
	/// </summary>
	static void JobCycle(GameObject managers) {
		StaticInitializer init = managers.GetComponent<StaticInitializer>();
		Func<string, SquareItemType> item = name => Array.Find(init.squareItemTypes, t => t.name == name);
		init.carQueue = new GameObject("Car Queue").AddComponent<CarQueue>();
		init.poorCars = new CarController[] { CarPrefab("Old Sedan") };
		init.averageCars = new CarController[] { CarPrefab("Station Wagon") };
		init.richCars = new CarController[] { CarPrefab("Town Car") };
		init.sRichCars = new CarController[] { CarPrefab("Limousine") };

		JobScheduler jobs = managers.AddComponent<JobScheduler>();
		jobs.carPath = Road("Job Road", 0, 11, false);
		jobs.bossCarPath = Road("Boss Road", -6, 4, true);
		jobs.jobNPCs = new SquareItemType[] { item("Job Visitor") };
		jobs.jobNPCLocation = new Vector2(10, 2);
		jobs.bossJobNPCLocation = new Vector2(4, 2);
		// The last time (id -1) only sends the visitors away; the tutorial's two jobs come at 8:30 and 18:30.
		jobs.jobTimes = new float[] { 8.5f, 10, 11.5f, 13, 14.5f, 16, 17, 18.5f, 21 };
		jobs.firstDayFirstJob = 0;
		jobs.firstDaySecondJob = 7;
		jobs.firstDayLikes = new SquareItemType[] { item("Wooden Cross") };
		jobs.firstDayDislikes = new SquareItemType[0];
		jobs.firstDaySecondLikes = new SquareItemType[] { item("Bench"), item("Daisies") };
		jobs.firstDaySecondDislikes = new SquareItemType[] { item("Tree") };

		FuneralScheduler funerals = managers.AddComponent<FuneralScheduler>();
		funerals.hearse = CarPrefab("Hearse");
		funerals.hearsePath = new CarPath[] { Road("Hearse Road", -1.5f, 14, false), Road("Second Hearse Road", -3, 8, false) };
		funerals.funeralNPC = item("Funeral Visitor");
		funerals.funeralNPCLocations = new Vector2[] { new Vector2(13, 2), new Vector2(7, 2) };
		// A funeral that finds both hearse roads taken comes at the next of these hours.
		funerals.funeralTimes = new float[] { 9, 11, 13, 15, 17, 19 };
		init.priest = Mourner("Priest");
		init.funeralgoers = new Funeralgoer[] { Mourner("Mourner"), Mourner("Widow") };
		init.funeralgoerDustPuff = Prefab("Dust Puff", typeof(ParticleEmitter), typeof(ParticleRenderer));
		init.funeralgoerDustPuff.particleEmitter.emit = false;
		// Its height is the soulstream's and the lithodes' above the grave.
		init.funeralParticleEffect = Prefab("Soulstream", typeof(ParticleEmitter)).AddComponent<Soulstream>();
		init.funeralParticleEffect.transform.position = Vector3.up;
		LithodeRewards lithodes = managers.GetComponent<LithodeRewards>();
		ParticleEmitter shards = Emitter(Prefab("Lithode Effect"));
		shards.minEnergy = shards.maxEnergy = 5;
		shards.gameObject.AddComponent<LithodeParticleAttractor>();
		lithodes.lithodeEffect = shards.transform.parent;
		lithodes.lithodePickup = Item("Lithode", StockCategory.None, 0, 0);

		DeliveryScheduler delivery = managers.AddComponent<DeliveryScheduler>();
		delivery.deliveryVan = CarPrefab("Delivery Van");
		delivery.deliveryPath = Road("Delivery Road", -4.5f, 20, true);
		delivery.deliveryNPC = item("Delivery Man");
		delivery.deliveryNPCLocation = new Vector2(20, 2);
		// After the day's start at 8, which an event never matches; on day 1 the van comes before the tutorial's funeral.
		delivery.arrivalHour = 8.5f;
		delivery.firstDayArrivalHour = 11;
		delivery.departHour = 17;

		Fence fence = new GameObject("Land Fence").AddComponent<Fence>();
		fence.levelToHide = 1;
		fence.levelFences = new GameObject[] { Child(fence.gameObject, "Fence Level 0") };
		fence.unpassableArea = new Rect(1, 18, 22, 1);
		fence.emitter = Emitter(fence.gameObject);
		LevelChangingStructure shed = new GameObject("Shed").AddComponent<LevelChangingStructure>();
		shed.levelToChange = 1;
		shed.swapUnpassableAtChange = true;
		shed.startingObject = Child(shed.gameObject, "Shed Ruin");
		shed.changedObject = Child(shed.gameObject, "Shed Rebuilt");
		shed.unpassableArea = new Rect(16, 20, 3, 3);
		shed.emitter = Emitter(shed.gameObject);
	}

	/// <summary>A car: its body, and the trigger in front of it that holds it behind the player or another car.</summary>
	static CarController CarPrefab(string name) {
		GameObject car = Prefab(name, typeof(MeshRenderer), typeof(BoxCollider));
		car.GetComponent<BoxCollider>().size = new Vector3(0.8f, 1, 2);
		CarController controller = car.AddComponent<CarController>();
		controller.speed = 4;
		controller.arrivalSound = Sound(name + " Arrives", 1);
		controller.volume = 0.5f;
		GameObject front = Child(car, "Pause Car Move");
		front.transform.localPosition = new Vector3(0, 0, 1.5f);
		BoxCollider trigger = front.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		trigger.size = new Vector3(0.8f, 1, 1);
		controller.pauseCarMove = front.AddComponent<PauseCarMove>();
		return controller;
	}

	/// <summary>A path along lane z from beyond one end of the road to beyond the other, stopping at x (road squares x-1 and x).</summary>
	static CarPath Road(string name, float z, int stop, bool fromRight) {
		CarPath path = new GameObject(name).AddComponent<CarPath>();
		float start = fromRight ? Size + 6 : -6;
		Quaternion heading = Quaternion.LookRotation(fromRight ? Vector3.left : Vector3.right);
		float[] xs = { start, stop, Size - start };
		path.path = new CarNode[3];
		for (int i = 0; i < 3; i++) {
			path.path[i] = Child(path.gameObject, "Node " + i).AddComponent<CarNode>();
			path.path[i].transform.position = new Vector3(xs[i], 0, z);
			path.path[i].transform.rotation = heading;
		}
		path.path[1].wait = true;
		path.unpassableArea = new Rect(stop - 1, 0, 2, 1);
		return path;
	}

	static Funeralgoer Mourner(string name) {
		MoveController move = Walker(Prefab(name, typeof(MeshRenderer)), 2);
		Funeralgoer mourner = move.gameObject.AddComponent<Funeralgoer>();
		mourner.controller = move;
		return mourner;
	}

	// ---- bosses and the end of the game ----

	/// <summary>
	/// A boss for each land level, each with its ruined tomb beyond the land fence: the lithode spot (in the map) on
	/// its soulstream square, the mourners' three squares before it, the camera's view of it. The boss and the
	/// endgame visitors come by the boss road; EndgameManager, on its own object, is kept into the closing scene.
	/// </summary>
	static void Bosses(GameObject managers) {
		StaticInitializer init = managers.GetComponent<StaticInitializer>();
		JobScheduler scheduler = managers.GetComponent<JobScheduler>();
		scheduler.bossJobNPC = Visitor<BossNPC>("Boss Visitor");
		scheduler.endGameNPC = Visitor<EndgameNPC>("Endgame Visitor");
		FuneralScheduler funerals = managers.GetComponent<FuneralScheduler>();
		funerals.bossFuneralNPC = Visitor<BossFuneralNPC>("Boss Funeral Visitor");
		SquareItemType spot = Item("Lithode Spot", StockCategory.None, 0, 0);
		spot.special = true;
		spot.collectible = false;
		spot.gameObject.AddComponent<LithodeSpot>();
		int count = init.squareItemTypes.Length;
		Array.Resize(ref init.squareItemTypes, count + 4);
		new[] { scheduler.bossJobNPC, scheduler.endGameNPC, funerals.bossFuneralNPC, spot }.CopyTo(init.squareItemTypes, count);

		CarController car = CarPrefab("Black Limousine");
		managers.GetComponent<JobManager>().bossJobs = new BossJob[] {
			Boss("Old Man Grimsby", 4, 10, car, "Old Man Grimsby ran the mill for ninety years. His family wants him in the old tomb.",
				"He ground the village's flour and never missed a day. Rest well."),
			Boss("Lady Ashworth", 9, 25, car, "Lady Ashworth wishes to rest with her ancestors in the family crypt.",
				"She gave the town its library and its bell. Rest well."),
			Boss("The Mayor", 13, 50, car, "The Mayor has died in office. The town asks for a grand burial.",
				"He led the town for forty years. Rest well."),
		};

		EndgameManager end = new GameObject("Endgame Manager").AddComponent<EndgameManager>();
		end.displayStats = true;
		end.width = 680;
		end.height = 480;
		end.newspaper = Tex("Newspaper", 680, 480);
	}

	static BossJob Boss(string name, int x, int lithodes, CarController car, string introduction, string eulogy) {
		BossStructure tomb = new GameObject(name + " Tomb").AddComponent<BossStructure>();
		tomb.transform.position = new Vector3(x, 0, 21);
		tomb.soulstreamSquare = new IntVector2(x, 21);
		tomb.funeralSquares = tomb.gameObject.AddComponent<GridSelection>();
		tomb.funeralSquares.selection = new Rect(x - 1, 20, 3, 1);
		tomb.ruinedObject = Child(tomb.gameObject, "Ruined");
		tomb.niceObject = Child(tomb.gameObject, "Restored");
		tomb.niceObject.SetActive(false);
		tomb.emitter = Emitter(tomb.gameObject);
		tomb.cameraPoint = Child(tomb.gameObject, "Camera Point").transform;
		tomb.cameraPoint.localPosition = new Vector3(0, 5, -5);
		tomb.cameraPoint.rotation = Quaternion.Euler(45, 0, 0);
		return new BossJob { name = name, introductionText = introduction, eulogy = eulogy, icon = Tex(name, 64, 64), daysLeft = 5,
			requiredLithodes = lithodes, structure = tomb, carType = car };
	}
}
