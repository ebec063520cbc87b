/*
 * The start's scene builders. They build in code what the engine's scenes would hold: the objects
 * and fields that the scripts touch, and nothing else. Art and sound are blank placeholders.
 * Objects are named after the field that holds them, less its type prefix.
 */
using System;
using UnityEngine;

public static class Scenes {
	public static Action<int> Builder(string scene) {
		switch (scene) {
			case "game": return level => { if (level == 0) Splash(); else Game(); };
			case "sprite": return level => Sprite();
			case "audio": return level => Audio();
			case "stats": return level => Make("StatsExample", null).AddComponent<fgStatsExample>();
			case "storage": return level => Make("StorageExample", null).AddComponent<fgStorageExample>();
			default: throw new ArgumentException("no such scene: " + scene);
		}
	}

	static void Splash() {
		Make("Camera", null, 0, 0, -10).AddComponent<Camera>();
		SplashBehaviour splash = Make("Splash", null).AddComponent<SplashBehaviour>();
		splash.nextScene = 1;
		splash.animatedObject = Make("AnimatedObject", null).AddComponent<MeshRenderer>().gameObject;
		splash.finalObject = Make("FinalObject", null);
	}

	// The board and its camera lie far from the GUI camera, so that a click's ray meets only the GUI.
	static void Game() {
		Transform board = Make("Camera", null, 0, 0, -10).AddComponent<Camera>().transform;
		Camera gui = Make("GUICamera", null, 1000, 0, -10).AddComponent<Camera>();
		Transform sounds = Make("Sounds", null).transform;

		GameBehaviour game = Make("Game", null).AddComponent<GameBehaviour>();
		game.sndSelect = Sound("Select", sounds);
		game.smBack = Button("Back", gui.transform, gui, -7, 4);

		PlanszaBehaviour plansza = Make("Plansza", null).AddComponent<PlanszaBehaviour>();
		plansza.obstaclePrefabs = new[] { Pipes(), Wall() };
		plansza.qChmurki = Make("Chmurki", board, 0, 3, 40).AddComponent<MeshRenderer>();
		plansza.qChmurki2 = Make("Chmurki2", board, 0, 2, 38).AddComponent<MeshRenderer>();
		plansza.qBlok1 = Make("Blok1", board, 0, -2, 36).AddComponent<MeshRenderer>();
		plansza.qBlok2 = Make("Blok2", board, 0, -3, 34).AddComponent<MeshRenderer>();
		plansza.qKrzaki = Make("Krzaki", board, 0, -4, 32).AddComponent<MeshRenderer>();
		plansza.qGround = Box("Ground", board, 0, -5.5f, 1000, 1, "Obstacle").gameObject.AddComponent<MeshRenderer>();
		plansza.qGround.transform.localPosition = new Vector3(0, -5.5f, 10);

		PtokBehaviour ptok = Make("Ptok", null, 0, 0.5f).AddComponent<PtokBehaviour>();
		ptok.gameObject.AddComponent<Rigidbody>();
		ptok.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 1);
		ptok.gameObject.AddComponent<Animator>();
		ptok.sndFlapping = Sound("Flapping", sounds);
		ptok.sndCollect = Sound("Collect", sounds);
		ptok.sndSplash = Sound("Splash", sounds);
		ptok.sndWoosh = Sound("Woosh", sounds);
		ptok.truchloObj = Make("Truchlo", null).AddComponent<TruchloBehaviour>().gameObject;
		ptok.dogeObj = Make("Doge", null).AddComponent<Rigidbody>().gameObject;
		ptok.GUICamera = gui;

		// The points start before the HUD hides itself and them with it.
		PointsBehaviour points = Text("Points", gui.transform, gui, 0, 4, 10).gameObject.AddComponent<PointsBehaviour>();
		Transform hud = Layer<HUDLayerBehaviour>("HUDLayer", gui).transform;
		points.transform.parent = hud;
		ptok.smDashButton = Button("DashButton", hud, gui, 6, -4);

		MainMenuLayerBehaviour menu = Layer<MainMenuLayerBehaviour>("MainMenuLayer", gui);
		menu.logoAnim = Make("LogoAnim", menu.transform, 0, 3).AddComponent<Animator>().gameObject;
		menu.sagaObject = Make("SagaObject", menu.transform, 0, 1.5f).AddComponent<MeshRenderer>().gameObject;
		menu.logoWhite = Make("LogoWhite", menu.transform, 0, 3).AddComponent<MeshRenderer>().gameObject;
		menu.smStartGame = Button("StartGame", menu.transform, gui, 0, -1);
		menu.smHighscores = Button("Highscores", menu.transform, gui, 0, -2);

		Layer<InstructionLayerBehaviour>("InstructionLayer", gui);

		PauseLayerBehaviour pause = Layer<PauseLayerBehaviour>("PauseLayer", gui);
		pause.smContinue = Button("Continue", pause.transform, gui, 0, 0);
		pause.smRestart = Button("Restart", pause.transform, gui, 0, -1);
		pause.smRateGame = Button("RateGame", pause.transform, gui, 0, -2);

		GameOverLayerBehaviour over = Layer<GameOverLayerBehaviour>("GameOverLayer", gui);
		over.stmScore = Text("Score", over.transform, gui, 0, 2);
		over.stmHighScore = Text("HighScore", over.transform, gui, 0, 1.5f);
		over.smRestart = Button("Restart", over.transform, gui, 0, 0);
		over.smPostScore = Button("PostScore", over.transform, gui, 0, -1);
		over.smRateGame = Button("RateGame", over.transform, gui, 0, -2);

		fgSpriteTextMesh entry = Text("Entry", null, gui, 0, 0);
		Text("Value", entry.transform, gui, 5, 0);
		Engine.Prefab(entry.gameObject);

		HighscoresLayerBehaviour highscores = Layer<HighscoresLayerBehaviour>("HighscoresLayer", gui);
		highscores.stmHeader = Text("Header", highscores.transform, gui, 0, 4);
		highscores.smNext = Button("Next", highscores.transform, gui, 0, -4);
		highscores.highScoreEntryPrefab = entry.gameObject;

		PostScoreLayerBehaviour post = Layer<PostScoreLayerBehaviour>("PostScoreLayer", gui);
		post.stmYourName = Text("YourName", post.transform, gui, 0, 3);
		post.keyboardObj = Make("Keyboard", post.transform);
		for (int i = 0; i < 26; i++) {
			string letter = ((char)('A' + i)).ToString();
			Text("Label", Button(letter, post.keyboardObj.transform, gui, i % 9 * 2 - 8, 1 - i / 9).transform, gui, 0, 0, 0, " " + letter);
		}
		post.smCaps = Button("Caps", post.transform, gui, -4, -3);
		post.smBackspace = Button("Backspace", post.transform, gui, 0, -3);
		post.smOk = Button("Ok", post.transform, gui, 4, -3);

		PostScore2LayerBehaviour posting = Layer<PostScore2LayerBehaviour>("PostScore2Layer", gui);
		posting.stmMessage = Text("Message", posting.transform, gui, 0, 1);
		posting.smRetry = Button("Retry", posting.transform, gui, 0, -1);
		posting.highScoreEntryPrefab = entry.gameObject;

		PostScoreResultLayerBehaviour result = Layer<PostScoreResultLayerBehaviour>("PostScoreResultLayer", gui);
		result.scoreBases = new Transform[4];
		result.scorePositions = new Transform[4];
		string[] periods = { "Today", "Week", "Month", "Alltime" };
		for (int i = 0; i < 4; i++) result.scoreBases[i] = Make(periods[i], result.transform, i * 4 - 6, 3).transform;
		result.smRestart = Button("Restart", result.transform, gui, -2, -4);
		result.smRateGame = Button("RateGame", result.transform, gui, 2, -4);

		Engine.Prefab(Stars().gameObject, "StarsPrefab");
		Engine.Prefab(Bricks().gameObject, "BrickParticlesPrefab");
	}

	// A button that toggles an animation looping over four blank frames of a placeholder sprite group.
	static void Sprite() {
		Camera camera = Make("Camera", null, 0, 0, -10).AddComponent<Camera>();
		fgSpriteGroup group = Make("SpriteGroup", null).AddComponent<fgSpriteGroup>();
		group.textures = new Texture2D[4];
		group.uvRectangles = new Rect[4];
		group.textureData = new fgSpriteGroup.TextureData[4];
		for (int i = 0; i < 4; i++) {
			group.textures[i] = new Texture2D(32, 32) { name = "Frame" + i };
			group.uvRectangles[i] = new Rect(i / 4f, 0, 1 / 4f, 1);
			group.textureData[i] = new fgSpriteGroup.TextureData { cropRect = new Rect(0, 0, 32, 32) };
		}
		group.atlas = new Texture2D(128, 32);
		group.material = new Material();

		fgSpriteExample example = Make("SpriteExample", null).AddComponent<fgSpriteExample>();
		example.mySpriteMeshButton = Button("Button", null, camera, 0, -2);
		example.mySpriteMeshButton.settings.spriteGroup = group;
		Text("Text", example.mySpriteMeshButton.transform, camera, 0, 0, 0, "Stop!");
		fgSpriteAnimation animation = Make("Animated", null, 0, 1).AddComponent<fgSpriteAnimation>();
		animation.animations.Add(new fgSpriteAnimation.AnimationObject { id = "Loop", type = fgSpriteAnimation.AnimationObject.Type.Loop, frames = { 0, 1, 2, 3 } });
		animation.playAutomatically = 0;
		example.myAnimatedSpriteMesh = animation.GetComponent<fgSpriteMesh>();
		example.myAnimatedSpriteMesh.settings.spriteGroup = group;
	}

	static void Audio() {
		fgAudioExample example = Make("AudioExample", null).AddComponent<fgAudioExample>();
		example.singleAudioClip = new AudioClip { name = "SingleAudioClip" };
		example.multipleAudioClips = new[] { new AudioClip { name = "AudioClip1" }, new AudioClip { name = "AudioClip2" }, new AudioClip { name = "AudioClip3" } };
		example.music = new AudioClip { name = "Music" };
	}

	static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float z = 0) {
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static T Layer<T>(string name, Camera gui) where T : Component {
		return Make(name, gui.transform, 0, 0, 10).AddComponent<T>();
	}

	static AudioSource Sound(string name, Transform parent) {
		AudioSource source = Make(name, parent).AddComponent<AudioSource>();
		source.clip = new AudioClip { name = name };
		return source;
	}

	static BoxCollider Box(string name, Transform parent, float x, float y, float width, float height, string tag) {
		BoxCollider box = Make(name, parent, x, y).AddComponent<BoxCollider>();
		box.size = new Vector3(width, height, 1);
		box.gameObject.tag = tag;
		return box;
	}

	static fgSpriteMesh Button(string name, Transform parent, Camera camera, float x, float y) {
		fgSpriteMesh button = Make(name, parent, x, y).AddComponent<fgSpriteMesh>();
		button.TypeOfButton = fgSpriteBase.ButtonType.Tap;
		button.SpriteCamera = camera;
		button.gameObject.AddComponent<BoxCollider>().size = new Vector3(1.8f, 0.8f, 0.1f);
		return button;
	}

	static fgSpriteTextMesh Text(string name, Transform parent, Camera camera, float x, float y, float z = 0, string text = "") {
		fgSpriteTextMesh mesh = Make(name, parent, x, y, z).AddComponent<fgSpriteTextMesh>();
		mesh.SpriteCamera = camera;
		mesh.Text = text;
		return mesh;
	}

	// A pair of pipes with a candy between them, and a brick wall, each recycled as the board scrolls.
	static T Obstacle<T>(string name) where T : ObstacleBehaviour {
		T obstacle = Engine.Prefab(Make(name, null)).AddComponent<T>();
		obstacle.width = 4;
		obstacle.minY = -2;
		obstacle.maxY = 2;
		return obstacle;
	}

	static GameObject Pipes() {
		Transform pipes = Obstacle<RuraBehaviour>("Pipes").transform;
		Box("PipeTop", pipes, 0, 6.5f, 1, 10, "Obstacle");
		Box("PipeBottom", pipes, 0, -6.5f, 1, 10, "Obstacle");
		BoxCollider candy = Box("Candy", pipes, 0, 0, 0.5f, 0.5f, "Candy");
		candy.isTrigger = true;
		candy.gameObject.AddComponent<CandyBehaviour>();
		return pipes.gameObject;
	}

	static GameObject Wall() {
		Transform wall = Obstacle<ObstacleBehaviour>("Wall").transform;
		Box("Bricks", wall, 0, 0, 1, 4, "Destructable");
		return wall.gameObject;
	}

	static StarsBehaviour Stars() {
		StarsBehaviour stars = Make("Stars", null).AddComponent<StarsBehaviour>();
		stars.starChilds = new Transform[5];
		for (int i = 0; i < stars.starChilds.Length; i++) stars.starChilds[i] = Make("Star", stars.transform).AddComponent<MeshRenderer>().transform;
		return stars;
	}

	static BrickParticlesBehaviour Bricks() {
		BrickParticlesBehaviour bricks = Make("BrickParticles", null).AddComponent<BrickParticlesBehaviour>();
		bricks.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "Bricks" };
		bricks.brickChilds = new Transform[4];
		for (int i = 0; i < bricks.brickChilds.Length; i++) bricks.brickChilds[i] = Make("Brick", bricks.transform).AddComponent<MeshRenderer>().transform;
		return bricks;
	}
}
