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
		// Its times are the clock's first events, so TimeManager's event list exists from the start; the ghosts
		// themselves come with their issue.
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
			Visitor<JobNPC>("Job Visitor"), Visitor<FuneralNPC>("Funeral Visitor"), Visitor<CarNPC>("Delivery Man") };
		init.guaranteedFirstDayItems = new SquareItemType[] { cross, daisies };

		init.gravePitPrefab = Prefab("Grave Pit", typeof(MeshFilter), typeof(MeshRenderer)).transform;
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
		init.structureBoxTutorialIndex = 18;
		init.pickStructureTutorialIndex = 19;
		init.firstFuneralTutorialIndex = 14;
		init.firstFuneralNPCTutorialIndex = 15;
		// No stage of Tutorial() waits on these.
		init.deliverymanTutorialIndex = init.benchTutorialIndex = -2;
		// Cars, funeralgoers and the funeral effects: later issues.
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
		// Boss jobs: a later issue.
		jobs.bossJobs = new BossJob[0];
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
	/// StaticInitializer point into this list. maximumTime holds the clock at that hour until the stage is done.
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
			Stage("tookGrave", D, 14, "Take a headstone.", special: true),
			Stage("placeGrave", D, 15, "Put the headstone at the end of the grave.", block: "Hand", find: "HeadstoneSpot"),
			Stage("pickChisel", D, 15, "Pick the Chisel.", block: "Chisel", tool: "Chisel"),
			Stage("engrave", D, 15, "Click the headstone to engrave the name of the departed.", block: "Chisel"),
			Stage("firstNudge", N, 18, "Wait for the funeral.", special: true),
			Stage("talkToFuneralNPC", D, 18, "Talk to the family.", special: true),
			Stage("secondJob", N, 19, "Accept the next job and ready a grave for it.", special: true),
			Stage("decorate", P, 19, "Visitors pay more for the items they specifically ask for."),
			Stage("goToStructureDepot", D, 19, "Get a structure from the structure depot.", special: true, find: "Structure Depot(Clone)"),
			Stage("tookStructure", D, 19, "Take a structure.", special: true),
			Stage("placeStructure", D, 20, "Put it near the grave.", block: "Hand"),
			Stage("goToFlowerDepot", D, 20, "Get flowers from the flower depot.", special: true, find: "Flower Depot(Clone)"),
			Stage("tookFlower", D, 20, "Take some flowers.", special: true),
			Stage("placeFlower", D, 20, "Put them near the grave.", block: "Hand"),
			Stage("thirdNudge", N, 22, "Finish the job on your own.", special: true),
			Stage("pathPopup", P, 22, "Paths to the gate make graves worth more."),
			Stage("layPath", D, 22, "Lay a path with the Path tool.", block: "Path", tool: "Path"),
			Stage("declineJob", D, 23, "This job is too rich for now: decline it.", special: true),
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
		tutorials.firstNudgeSegment = 14;
		tutorials.talkToFuneralNPCIndex = 15;
		tutorials.mustAcceptSecondJobIndex = tutorials.enterDecorationTutorial = tutorials.secondNudgeSegment = 16;
		tutorials.goToStructureDepotIndex = 18;
		tutorials.tookStructureIndex = 19;
		tutorials.placedStructureIndex = 20;
		tutorials.goToFlowerDepotIndex = 21;
		tutorials.tookFlowerIndex = 22;
		tutorials.placedFlowerIndex = 23;
		tutorials.thirdNudgeSegment = 24;
		tutorials.laidPathIndex = 26;
		tutorials.declineJobIndex = tutorials.stageWhereYouCantAccept = 27;
		tutorials.enterEndDayTutorial = 29;
		tutorials.endTheDayIndex = 30;
		tutorials.clickSleepIndex = 31;
		// The start square is in the walk area; the yard is beyond the depots.
		tutorials.walkArea = new Rect(1, 2, 22, 21);
		tutorials.walkIntoYardArea = new Rect(1, 6, 22, 17);
		tutorials.tips = new SpecialTip[] {
			Tip("gogetcash", "The family did not pay. Dig for cash or take more jobs."),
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
		// The map camera of the graveyard's picture: a later issue.
		save.screenshotter = managers.AddComponent<Screenshot>();
		// The day's save also holds the prizes and Mimi's gifts (an empty list until the day-end issue fills it).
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
		// The lithode effect and pickup: the funeral and Kranky issues.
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
}
