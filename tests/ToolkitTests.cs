/*
 * Exercises the sprite toolkit and its example scenes by stepping frames with Run and reading the
 * immediate-mode GUI back as text. Group builds a small atlas, and Sprite attaches a configured
 * fgSpriteMesh to it. The geometry tests compare mesh vertices and UVs with values derived from 64
 * x 32 pixel sprites at 100 pixels per unit. Clicks feeds mouse frames one by one through Engine
 * to test each button type. The example tests press named GUI controls and check both the screen
 * and what StorageUnit or fgStats kept.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ToolkitTests : GameTest {
	public ToolkitTests() {
		// The level callback does nothing, because these tests build their own objects or open
		// examples.
		Engine.Start(level => { });
	}

	/// <summary>
	/// Each GUI control becomes one line such as "button: Stop Music", so a Contains check spanning
	/// lines also checks their order.
	/// </summary>
	static string Gui { get { return string.Join("\n", Engine.gui); } }

	[Fact]
	public void SpriteExampleButtonTogglesTheLoopingAnimation() {
		Program.Open("sprite");
		fgSpriteMesh animated = Find("Animated").GetComponent<fgSpriteMesh>();
		// The loop runs from the start: after 0.1 s it has reached its second sprite.
		Run("wait 0.1");
		Assert.Equal(1, animated.Sprite);
		Assert.Equal("Stop!", Find("Text").GetComponent<fgSpriteTextMesh>().Text);
		Run("click Button\nwait 0.5");
		Assert.Equal("Play!", Find("Text").GetComponent<fgSpriteTextMesh>().Text);
		Assert.False(animated.SpriteAnimation.IsPlaying);
		int stopped = animated.Sprite;
		Run("click Button\nwait 0.1");
		Assert.Equal("Stop!", Find("Text").GetComponent<fgSpriteTextMesh>().Text);
		// Resuming steps one frame at once, and the four-sprite loop wraps modulo 4. For example,
		// stopped at 2 gives 3 now, then 2 again after 0.25 s.
		Assert.Equal((stopped + 1) % 4, animated.Sprite);
		Run("wait 0.25");
		Assert.Equal((stopped + 4) % 4, animated.Sprite);
	}

	[Fact]
	public void AudioExamplePlaysClipsAndMusicThatFadesOut() {
		Program.Open("audio");
		// Run returns the logged lines, one per sound played.
		Assert.Equal("sound SingleAudioClip\n", Run("gui Play single AudioClip"));
		Assert.StartsWith("sound AudioClip", Run("gui Play random AudioClip from list"));
		Assert.Equal("sound Music\n", Run("gui Play Music\nwait 0.02"));
		Assert.Contains("button: Stop Music", Gui);
		// Stopping fades the music out: the button still reads Stop Music after 0.3 s and switches
		// only after 0.6 s.
		Run("gui Stop Music\nwait 0.3");
		Assert.Contains("button: Stop Music", Gui);
		Run("wait 0.3");
		Assert.Contains("button: Play Music", Gui);
	}

	[Fact]
	public void StatsExampleCountsJumpsAndPlaytimeKeptAcrossStarts() {
		Program.Open("stats");
		// Playtime counts between Start and Stop, so after two seconds it lands in 2 to 2.05.
		Run("gui Clear stats\ngui Jump!\ngui Jump!\ngui Jump!\ngui Start playing\nwait 2\ngui Stop playing\nwait 0.02");
		Assert.Contains("label: Total jumps: 3", Gui);
		Assert.InRange(fgStats.GetBest("playtime"), 2, 2.05f);
		Assert.Equal(3, new StorageUnit("stats", true).GetInt("jump"));
		// Reopening the example reads the saved total back.
		Program.Open("stats");
		Run("wait 0.02");
		Assert.Contains("label: Total jumps: 3", Gui);
		Run("gui Clear stats\nwait 0.02");
		Assert.Contains("label: Total jumps: 0\nlabel: Total playtime: 0", Gui);
	}

	[Fact]
	public void StorageExampleSavesLoadsAndClearsAString() {
		Program.Open("storage");
		Run("type hello\ngui Save String");
		Assert.Equal("hello", new StorageUnit("persistent", true).GetString("saveString"));
		Program.Open("storage");
		Run("wait 0.02");
		Assert.Contains("text area: hello", Gui);
		Run("gui Get saved string:\nwait 0.02");
		Assert.Contains("button: Get saved string: hello", Gui);
		Run("gui Clear storage\ngui Get saved string:\nwait 0.02");
		// Clearing storage restores the default text, and the load button reports that nothing is
		// saved.
		Assert.Contains("text area: Change me!\nbutton: Save String\nbutton: Get saved string: Nothing to load!", Gui);
	}

	// A 256 x 128 atlas holding three 64 x 32 sprites, named b, a and c.
	static fgSpriteGroup Group() {
		fgSpriteGroup group = new GameObject("Group").AddComponent<fgSpriteGroup>();
		group.atlas = new Texture2D(256, 128);
		group.textures = new[] { "b", "a", "c" }.Select(n => new Texture2D(64, 32) { name = n }).ToArray();
		// Sprite ids index these arrays as written, so sprite 0 uses b's rectangle, which ends at
		// 0.75 on both axes.
		group.uvRectangles = new[] { new Rect(0.5f, 0.25f, 0.25f, 0.5f), new Rect(0, 0, 0.25f, 0.25f), new Rect(0, 0.5f, 0.25f, 0.25f) };
		// Each crop covers the whole 64 x 32 texture, which gives a 0.64 x 0.32 sprite.
		group.textureData = group.textures.Select(t => new fgSpriteGroup.TextureData { cropRect = new Rect(0, 0, 64, 32) }).ToArray();
		return group;
	}

	// A sprite of the group, set up before it becomes active, as a scene holds it.
	static fgSpriteMesh Sprite(fgSpriteMesh.SpriteSettings settings, Camera camera = null) {
		GameObject g = new GameObject("Sprite");
		// Components added to an inactive object wait to initialise until it is activated, so the
		// settings and camera are already in place when they do.
		g.SetActive(false);
		fgSpriteMesh sprite = g.AddComponent<fgSpriteMesh>();
		settings.spriteGroup = Group();
		sprite.settings = settings;
		sprite.baseSettings.spriteCamera = camera;
		g.SetActive(true);
		return sprite;
	}

	static void Near(Vector3 expected, Vector3 actual) {
		// Compares the printed forms, so differences below Vector3's printed precision are
		// ignored.
		Assert.Equal(expected.ToString(), actual.ToString());
	}

	static Mesh MeshOf(fgSpriteMesh sprite) {
		return sprite.GetComponent<MeshFilter>().sharedMesh;
	}

	static Camera Camera() {
		Camera camera = new GameObject("Camera").AddComponent<Camera>();
		// Sitting 10 units back and looking along +z, the camera has sprites at the origin in
		// view.
		camera.transform.position = new Vector3(0, 0, -10);
		return camera;
	}

	[Fact]
	public void SpriteGroupSortsTexturesFindsIdsAndSignalsRebuilds() {
		fgSpriteGroup group = Group();
		// Sorting is by name, while ids follow array order. An unknown name gives 0, the same id
		// as the first sprite.
		Assert.Equal(new[] { "a", "b", "c" }, group.GetSortedTexures().Select(t => t.name));
		Assert.Equal(2, group.TextureNameToSpriteID("c"));
		Assert.Equal(0, group.TextureNameToSpriteID("none"));

		fgSpriteMesh sprite = Sprite(new fgSpriteMesh.SpriteSettings());
		sprite.SpriteGroup.textureData[0].cropRect = new Rect(0, 0, 10, 10);
		// A 10-pixel crop makes the sprite 0.1 wide once the rebuild signal makes it re-read the
		// group.
		sprite.SpriteGroup.SignalAtlasRebuilt();
		Assert.Equal(0.1f, sprite.Width, 4);
	}

	[Fact]
	public void MeshRendererAnchorsAndCompensatesBleedPerAxis() {
		// LowerLeft puts the untrimmed corner at the origin. The two nonzero bleed values trim 2
		// pixels off the right and top, so the top-right vertex sits at 0.62, 0.30.
		fgSpriteMesh sprite = Sprite(new fgSpriteMesh.SpriteSettings { spriteAnchor = fgSpriteMesh.Anchor.LowerLeft, bleedCompensation = new Vector4(0, 2, 2, 0) });
		Mesh mesh = MeshOf(sprite);
		Near(new Vector3(0.62f, 0.30f, 0), mesh.vertices[2]);
		Assert.Equal(0.62f, sprite.Width, 4);
		Assert.Equal(0.30f, sprite.Height, 4);
		// The UVs are trimmed by the same 2 pixels in atlas terms: 0.75 - 2/256 across and 0.75 -
		// 2/128 up.
		Assert.Equal(0.75f - 2 / 256f, mesh.uv[2].x, 5);
		Assert.Equal(0.75f - 2 / 128f, mesh.uv[2].y, 5);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1), mesh.colors[0]);

		sprite.SpriteAnchor = fgSpriteMesh.Anchor.UpperRight;
		// Anchoring uses the untrimmed 64 x 32 rectangle, so with UpperRight the lower-left corner
		// is at -0.64, -0.32 even though the right and top are trimmed.
		Near(new Vector3(-0.64f, -0.32f, 0), mesh.vertices[0]);
		sprite.SpriteAnchor = fgSpriteMesh.Anchor.MiddleCenter;
		sprite.BleedCompensation = Vector4.zero;
		// Without bleed, MiddleCenter puts the corners half the size away on each side, and the
		// centre at the origin.
		Near(new Vector3(-0.32f, -0.16f, 0), mesh.vertices[0]);
		Near(Vector3.zero, sprite.Center);
		sprite.SpriteAnchor = fgSpriteMesh.Anchor.UpperLeft;
		Near(new Vector3(0, -0.32f, 0), mesh.vertices[0]);
	}

	[Fact]
	public void NineSliceKeepsItsBordersAndHasAPositiveHeight() {
		fgSpriteMesh sprite = Sprite(new fgSpriteMesh.SpriteSettings { renderType = fgSpriteMesh.RenderType.NineSlice, spriteAnchor = fgSpriteMesh.Anchor.LowerLeft, border = new Vector4(8, 8, 8, 8), bleedCompensation = new Vector4(0, 2, 2, 0) });
		Mesh mesh = MeshOf(sprite);
		// Nine-slice builds a 4 x 4 grid. With LowerLeft, vertex 1 lies on the top edge at the
		// 8-pixel border, and vertex 4 lies on the left edge 8 pixels below the trimmed top.
		Assert.Equal(16, mesh.vertices.Length);
		Assert.Equal(0.30f, sprite.Height, 4);
		Assert.Equal(0.62f, sprite.Width, 4);
		Near(new Vector3(0.08f, 0.30f, 0), mesh.vertices[1]);
		Near(new Vector3(0, 0.22f, 0), mesh.vertices[4]);
		Assert.Equal(0.75f - 2 / 256f, mesh.uv[3].x, 5);
		Assert.Equal(0.75f - 2 / 128f, mesh.uv[3].y, 5);
		// The border also shows in the UVs, 8 atlas pixels in from b's left edge at 0.5.
		Assert.Equal(0.5f + 8 / 256f, mesh.uv[1].x, 5);

		// At scale 2 the border vertex halves to 0.04 so the border keeps its world size. The new
		// scale applies only after a frame.
		sprite.transform.localScale = new Vector3(2, 2, 1);
		Run("wait 0.02");
		Near(new Vector3(0.04f, 0.30f, 0), mesh.vertices[1]);
		sprite.SpriteAnchor = fgSpriteMesh.Anchor.UpperLeft;
		// With UpperLeft the untrimmed top is at 0, so the trimmed top row sits at -0.02.
		Near(new Vector3(0, -0.02f, 0), mesh.vertices[0]);
	}

	[Fact]
	public void AutoColliderPixelPerfectSizeAndCameraAlignment() {
		Camera camera = Camera();
		fgSpriteMesh sprite = Sprite(new fgSpriteMesh.SpriteSettings { autoCreateCollider = true, size = 2 }, camera);
		BoxCollider box = sprite.GetComponent<BoxCollider>();
		// Size 2 doubles the 0.64 x 0.32 sprite, and the collider is 0.1 deep and a trigger.
		Near(new Vector3(1.28f, 0.64f, 0.1f), box.size);
		Assert.True(box.isTrigger);

		sprite.MakePixelPerfect(480, camera);
		// At 480 the sprite spans its 64 texture pixels on screen. This line converts world width
		// to pixels using the 10-unit-high view.
		Assert.Equal(64, sprite.Width * Screen.height / 10, 3);

		sprite.CameraAlignOffset = new Vector3(-1, -1, 0);
		sprite.CameraXAlign = fgSpriteBase.XAlign.Right;
		sprite.CameraYAlign = fgSpriteBase.YAlign.Top;
		// Right and Top pin the sprite to the view's top-right corner, 5 * 800/480 across and 5
		// up, and the offset then moves it back 1 on each axis.
		Near(new Vector3(5 * 800 / 480f - 1, 4, 0), sprite.transform.position);

		// Yaxis copies only the camera's 45-degree yaw, while Full below also follows its
		// 30-degree pitch. Each takes effect on the next frame.
		camera.transform.rotation = Quaternion.Euler(0, 45, 0);
		sprite.LookAtCamera = fgSpriteBase.LookAt.Yaxis;
		Run("wait 0.02");
		Assert.Equal(45, sprite.transform.rotation.eulerAngles.y, 3);
		camera.transform.rotation = Quaternion.Euler(30, 45, 0);
		sprite.LookAtCamera = fgSpriteBase.LookAt.Full;
		Run("wait 0.02");
		Assert.Equal(30, sprite.transform.rotation.eulerAngles.x, 3);
	}

	// Clicks a button of the given type through frames of mouse input: d down, u up, m moved off, h held.
	static int Clicks(fgSpriteBase.ButtonType type, string frames, out fgSpriteMesh button) {
		Camera camera = Camera();
		// The distinct down and over colours show which state the button ends in.
		button = Sprite(new fgSpriteMesh.SpriteSettings { autoCreateCollider = true, buttonDownColor = new Color(1, 0, 0, 1), buttonOverColor = new Color(0, 1, 0, 1) }, camera);
		button.TypeOfButton = type;
		int clicks = 0;
		button.OnButtonClicked += g => clicks++;
		foreach (char f in frames) {
			// 400, 240 is mid-screen, over the sprite at the origin, while 'm' moves to the
			// corner, off it. 'h' sends neither down nor up.
			Engine.mousePosition = f == 'm' ? Vector3.zero : new Vector3(400, 240, 0);
			Engine.mouseDown = f == 'd';
			Engine.mouseUp = f == 'u';
			Engine.Frame();
		}
		return clicks;
	}

	[Fact]
	public void ButtonsOfEachTypeClickAtTheirMoment() {
		fgSpriteMesh button;
		// Tap clicks only on a release over the button. While held it shows the down colour and
		// after release the over colour; moved off before release, it does not click and returns
		// to grey.
		Assert.Equal(0, Clicks(fgSpriteBase.ButtonType.Tap, "dh", out button));
		Assert.Equal(new Color(1, 0, 0, 1), MeshOf(button).colors[0]);
		Assert.Equal(1, Clicks(fgSpriteBase.ButtonType.Tap, "dhu", out button));
		Assert.Equal(new Color(0, 1, 0, 1), MeshOf(button).colors[0]);
		Assert.Equal(0, Clicks(fgSpriteBase.ButtonType.Tap, "dmu", out button));
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1), MeshOf(button).colors[0]);
		Assert.Equal(1, Clicks(fgSpriteBase.ButtonType.Down, "dhhu", out button));
		// DownRepeat clicks on the press and on each held frame (d, h, h) and stops after the
		// release.
		Assert.Equal(3, Clicks(fgSpriteBase.ButtonType.DownRepeat, "dhhuh", out button));
		Assert.Equal(0, Clicks(fgSpriteBase.ButtonType.Up, "dhh", out button));
		Assert.Equal(1, Clicks(fgSpriteBase.ButtonType.Up, "dhhu", out button));
		// Up needs the press to start on the button, so a release that only passes over it does
		// not click.
		Assert.Equal(0, Clicks(fgSpriteBase.ButtonType.Up, "mum", out button));
	}

	[Fact]
	public void AnimationOncePlaysToItsLastFrameAndStops() {
		fgSpriteAnimation animation = new GameObject("Animated").AddComponent<fgSpriteAnimation>();
		animation.GetComponent<fgSpriteMesh>().SpriteGroup = Group();
		// Frames list sprite ids. At 10 frames per second, 0.15 s falls on the second frame,
		// sprite 1.
		animation.animations.Add(new fgSpriteAnimation.AnimationObject { id = "Once", frameRate = 10, frames = { 2, 1, 0 } });
		animation.Play("Once");
		Run("wait 0.15");
		Assert.Equal(1, animation.GetComponent<fgSpriteMesh>().Sprite);
		Run("wait 0.5");
		Assert.Equal(0, animation.GetComponent<fgSpriteMesh>().Sprite);
		// Once stops on its last frame, leaving CurrentFrame at that frame's index, 2.
		Assert.False(animation.IsPlaying);
		Assert.Equal(2, animation.CurrentFrame);
	}

	[Fact]
	public void SkinnedRendererDrawsIntoAMeshFilter() {
		fgSpriteMesh sprite = Sprite(new fgSpriteMesh.SpriteSettings { spriteAnchor = fgSpriteMesh.Anchor.LowerLeft });
		MeshFilter filter = new GameObject("Skinned").AddComponent<MeshFilter>();
		// Render draws the sprite's geometry into a separate mesh filter.
		fgSpriteRendererSkinned.Render(sprite, 1, filter, sprite.renderer, new Color(1, 1, 1, 1));
		Near(new Vector3(0.64f, 0.32f, 0), filter.mesh.vertices[2]);
		Assert.Equal(new Vector2(0.25f, 0.25f), filter.mesh.uv[2]);
		Mesh first = filter.mesh;
		sprite.SpriteAnchor = fgSpriteMesh.Anchor.UpperLeft;
		fgSpriteRendererSkinned.Render(sprite, 1, filter, sprite.renderer, new Color(1, 1, 1, 1));
		// A second render updates the same Mesh in place and picks up the new anchor.
		Assert.Same(first, filter.mesh);
		Near(new Vector3(0, -0.32f, 0), filter.mesh.vertices[0]);
	}
}
