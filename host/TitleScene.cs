using System.IO;
using UnityEngine;

/// <summary>Builds scene 0, the title menu.</summary>
public static class TitleScene {
	public static void Build() {
		GameObject camera = new GameObject("Main Camera", typeof(Camera));
		// Camera.main finds the camera by this tag, and the "square" command relies on that.
		camera.tag = "MainCamera";

		GameObject game = new GameObject("Game");
		Localization localization = game.AddComponent<Localization>();
		localization.keys = Text("keys");
		localization.translations = new TextAsset[] { Text("english") };
		game.AddComponent<AudioSettings>();
		game.AddComponent<Difficulty>().difficulties = Difficulties();
		game.AddComponent<AutoQuality>().lights = new Light[] { new GameObject("Light", typeof(Light)).light };
		// On its own: a second OptionsStrings destroys its whole object.
		new GameObject("OptionsStrings", typeof(OptionsStrings));

		// Slot i shows the i-th splash image found for SplashParade's 3 seconds; the black screen fades
		// out after the last (SplashParade sets its window), the copyright fades in.
		SplashParade parade = new GameObject("Splash Parade").AddComponent<SplashParade>();
		parade.splashGUITex = new GUITexture[3];
		for (int i = 0; i < parade.splashGUITex.Length; i++) {
			// Slot i fades in from 0.5+3i to 1+3i and fades out from 3.5+3i to 4+3i. Slot 0 fades
			// in at 0.5–1 and out at 3.5–4, and slot 1 fades in at 3.5–4, so each fade-out
			// overlaps the next slot's fade-in.
			parade.splashGUITex[i] = Fader<FadeAlpha>("Splash " + i, typeof(GUITexture), Window(0.5f + 3 * i, 1 + 3 * i, 0, 1), Window(3.5f + 3 * i, 4 + 3 * i, 1, 0)).guiTexture;
		}
		parade.blackScreenFader = Fader<FadeAlpha>("Black Screen", typeof(GUITexture), Window(0, 0, 1, 0));
		parade.blackScreenFader.guiTexture.texture = new Texture2D(1, 1) { name = "Black" };
		parade.copyright = Fader<FadeAlphaText>("Copyright", typeof(GUIText), Window(0, 1, 0, 1));
		parade.copyright.guiText.text = "Copyright";
		parade.copyright.gameObject.AddComponent<LocalizeGUIText>();

		GUISkin skin = new GUISkin();
		skin.name = "Title Skin";
		skin.customStyles = new GUIStyle[] { new GUIStyle { name = "Header" }, new GUIStyle { name = "ChunkySelector" }, new GUIStyle { name = "WideChunkySelector" } };
		TitleMenu menu = new GameObject("Title Menu").AddComponent<TitleMenu>();
		menu.skin = skin;

		GameObject start = new GameObject("Start Button", typeof(BoxCollider), typeof(ParticleEmitter));
		start.transform.position = new Vector3(0, 0, 10);
		EmitParticlesMouseOver button = start.AddComponent<EmitParticlesMouseOver>();
		button.emitter = start.GetComponent<ParticleEmitter>();
		button.mouseOverEmission = 40;
		button.mouseOffEmission = 10;
		button.menu = menu;
		parade.startButton = button;
		// The length of clickEmitters comes from EmitParticlesMouseOver itself. Each slot gets its
		// own emitter, with emit turned off.
		for (int i = 0; i < button.clickEmitters.Length; i++) {
			button.clickEmitters[i] = new GameObject("Click Burst " + i).AddComponent<ParticleEmitter>();
			button.clickEmitters[i].emit = false;
		}

		SimpleStartFade fade = new GameObject("Start Fade", typeof(GUITexture)).AddComponent<SimpleStartFade>();
		fade.blackness = fade.guiTexture;
		// The start fade uses the same one-pixel Black texture as the black screen.
		fade.blackness.texture = parade.blackScreenFader.guiTexture.texture;
		fade.fadeInOverSeconds = 1;

		GameObject music = new GameObject("Title Music", typeof(AudioSource), typeof(TitleMusicController));
		music.audio.clip = new AudioClip { name = "TitleMusic", length = 120 };
		music.audio.loop = true;
	}

	/// <summary>The difficulties, Easy, Normal and Hard, of both scenes.</summary>
	public static DifficultyDef[] Difficulties() {
		string[] names = { "Easy", "Normal", "Hard" };
		DifficultyDef[] defs = new DifficultyDef[names.Length];
		for (int i = 0; i < defs.Length; i++) {
			// f is 0.5, 1 and 1.5 for Easy, Normal and Hard. Starting cash is 2000, 1000 and
			// (int)666.67 = 666.
			float f = 0.5f + 0.5f * i;
			defs[i] = new DifficultyDef { name = names[i], startingCash = (int)(1000 / f), repUpMultiplier = 1 / f, repDownMultiplier = f,
				markupMultiplier = 0.25f * f, likeBonus = 0.2f / f, dislikeBonus = 0.2f * f, resellValue = 0.5f / f, pathBonus = 0.2f / f,
				spaceBonus = 0.2f / f, perfectBonus = 0.2f / f, sawZombiePercentage = 0.25f * f, maxConcurrentJobs = 3,
				medalGraphic = new Texture2D(16, 16) { name = names[i] + " Medal" } };
		}
		return defs;
	}

	static TextAsset Text(string name) {
		// File.ReadAllText throws if data/Localization/<name>.txt is missing, which stops the
		// scene build.
		TextAsset text = new TextAsset(File.ReadAllText(Application.dataPath + "/Localization/" + name + ".txt"));
		text.name = name;
		return text;
	}

	static T Fader<T>(string name, System.Type element, params FadeAlpha.AlphaTime[] windows) where T : FadeAlpha {
		// The element component, GUITexture or GUIText, is added before the fader, and the given
		// windows become its alpha timeline.
		T fader = new GameObject(name, element).AddComponent<T>();
		fader.alphaTimes = windows;
		return fader;
	}

	static FadeAlpha.AlphaTime Window(float start, float end, float from, float to) {
		return new FadeAlpha.AlphaTime { startTime = start, endTime = end, fromAlpha = from, toAlpha = to };
	}
}
