/*
 * Plays levels and standalone scenes and checks camera movement, zoom limits, camera settings,
 * wave running, music and scenery. The Cam, Zoom and ViewCorner helpers read the GameCamera. Music
 * lists the playing clips that are in the scene music list. Tests usually start a level with
 * PlayLevel and then send keys, drags, touches, scrolls and pinches through Player.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
	static Transform Cam { get { return Named("GameCamera").transform; } }

	static float Zoom { get { return Named("GameCamera").GetComponent<tk2dCamera>().ZoomFactor; } }

	// The view's upper right corner; the background spans x -12 to 12, y -8 to 8.
	static Vector2 ViewCorner
	{
		get
		{
			Camera view = Named("GameCamera").GetComponent<Camera>();
			// An orthographic camera sees orthographicSize above its centre and orthographicSize
			// times aspect to the side, so this gives the top-right point of the view.
			return new Vector2(Cam.position.x + view.orthographicSize * view.aspect, Cam.position.y + view.orthographicSize);
		}
	}

	static string Music()
	{
		// Only playing sources whose clip is a known music track are listed, so button sounds are
		// left out, and a muted game gives an empty string.
		return string.Join(", ", SoundManager.instance.GetComponents<AudioSource>()
			.Where(a => a.isPlaying && a.clip != null && Scenes.Musics.Contains(a.clip.name)).Select(a => a.clip.name));
	}

	[Fact]
	public void Keys_drag_scroll_and_touch_pan_and_zoom_the_level_within_the_background()
	{
		PlayLevel(1);
		Assert.Equal(0.82f, Zoom, 3);
		// The camera moves one unit per second of held arrow key, so one second puts x at 1.
		Player.Key("RightArrow", 1f);
		Assert.Equal(1f, Cam.position.x, 1);
		Player.Key("RightArrow", 10f);
		// Ten more seconds would overshoot, so the camera is clamped with the view's right side
		// within 0.04 of the background edge at 12.
		Assert.InRange(ViewCorner.x, 11.96f, 12f);
		float edge = Cam.position.x;
		Player.Drag(500f, 400f, 400f, 300f);
		// A mouse drag of 100 pixels left and down moves the camera one unit in -x and -y.
		Assert.Equal(edge - 1f, Cam.position.x, 2);
		Assert.Equal(-1f, Cam.position.y, 2);
		Player.Touch(400f, 400f, 400f, 300f);
		// A touch moving 100 pixels down raises y by one unit, which is the opposite of the mouse
		// drag.
		Assert.Equal(0f, Cam.position.y, 2);
		Player.Scroll(1f);
		// Each scroll step adds 0.04, so 0.82 becomes 0.86, and a 100-pixel pinch adds 0.2.
		Assert.Equal(0.86f, Zoom, 3);
		Player.Pinch(100f);
		Assert.Equal(1.06f, Zoom, 2);
		Player.Pinch(-100f);
		Assert.Equal(0.86f, Zoom, 2);
		Player.Pinch(-400f);
		// A pinch of -400 would go below 0.82, so the zoom stops at that minimum.
		Assert.Equal(0.82f, Zoom, 3);
		Player.Scroll(20f);
		// Twenty scroll steps would give 1.62, so the zoom stops at the 1.35 maximum.
		Assert.Equal(1.35f, Zoom, 3);
		Player.Key("RightArrow", 20f);
		Player.Key("UpArrow", 20f);
		Assert.InRange(ViewCorner.x, 11.96f, 12f);
		Assert.InRange(ViewCorner.y, 7.96f, 8f);
		// When zoomed in the view is narrower, so the clamped camera can go more than three units
		// past its earlier edge.
		Assert.True(Cam.position.x > edge + 3f);
	}

	[Fact]
	public void Zoom_out_pulls_the_camera_home_only_when_stopped_at_min_zoom()
	{
		PlayLevel(1);
		Player.Key("RightArrow", 2f);
		Player.Scroll(1f);
		Player.Scroll(-0.5f);
		// 0.86 minus half a step is 0.84, which is above the minimum, so the camera stays at x 2.
		Assert.Equal(0.84f, Zoom, 3);
		Assert.Equal(2f, Cam.position.x, 1);
		Player.Scroll(-1f);
		Assert.Equal(0.82f, Zoom, 3);
		// Only reaching the 0.82 minimum brings the camera back to 0.
		Assert.Equal(0f, Cam.position.x, 2);
	}

	[Fact]
	public void A_middle_drag_pans_once_and_a_new_drag_starts_where_the_button_went_down()
	{
		PlayLevel(1);
		Player.Drag(500f, 400f, 400f, 400f);
		Assert.Equal(-1f, Cam.position.x, 2);
		Player.Drag(600f, 400f, 500f, 400f);
		// If the second drag were measured from the first drag's end at 400, it would move the
		// camera +1; measured from its own start at 600, it moves -1 again.
		Assert.Equal(-2f, Cam.position.x, 2);
		Assert.Equal(0f, Cam.position.y, 2);
	}

	[Fact]
	public void Camera_settings_come_from_the_json_file()
	{
		PlayLevel(1);
		tkCameraSettingsLoader settings = tkCameraSettingsLoader.instance;
		Assert.Equal(new[] { "Native", "Retina", "Wide", "Wildcard" }, settings.Overrides.Select(o => o.name));
		// The overrides are kept in file order, so index 1 is Retina and index 2 is Wide.
		tk2dCameraResolutionOverride retina = settings.Overrides[1], wide = settings.Overrides[2];
		Assert.Equal(2048, retina.width);
		Assert.Equal(2f, retina.scale);
		Assert.Equal(tk2dCameraResolutionOverride.MatchByType.AspectRatio, wide.matchBy);
		Assert.Equal(tk2dCameraResolutionOverride.AutoScaleMode.FitHeight, wide.autoScaleMode);
		Assert.Equal(tk2dCameraResolutionOverride.FitMode.Center, wide.fitMode);
		Assert.Equal(new Vector2(1024f, 768f), settings.NativeResolution);
	}

	[Fact]
	public void Wave_runner_releases_the_level_waves_then_shows_you_win_and_reloads()
	{
		Assert.True(Player.Load("Waves"));
		WavesManager runner = Find<WavesManager>();
		Player.Wait(1f);
		Assert.Equal(new[] { 1, 2, 2, 1 }, runner.wavesList.Select(w => w.subwaveData.Count));
		// Polls for up to ninety seconds until the GUIText with the result appears.
		for (int i = 0; i < 90 && Find<GUIText>() == null; i++)
			Player.Wait(1f);
		Assert.Equal("You win", Find<GUIText>().text);
		Player.Wait(1.1f);
		// After the reload the old runner compares as destroyed, a new one exists and Waves is the
		// only loaded scene.
		Assert.True(runner == null);
		Assert.NotNull(Find<WavesManager>());
		Assert.Null(Find<GUIText>());
		Assert.Equal(new[] { "Waves" }, Engine.LoadedScenes);
	}

	[Fact]
	public void Wave_runner_reads_a_wave_of_three_sub_waves_and_its_delay()
	{
		Player.Load("Waves");
		// Replacing the level asset makes the runner read this JSON: three sub-wave objects, then
		// an object holding the delay.
		Find<WavesManager>().level = new TextAsset("{\"easy\": {\"initialCoins\": 90, \"waves\": [[{\"type\": \"Goblin\", \"quantity\": 2, \"group\": 1}, "
			+ "{\"type\": \"Skeleton\", \"quantity\": 2, \"group\": 1}, {\"type\": \"Bat\", \"quantity\": 1, \"group\": 1}, {\"timeToNextWave\": 7}]]}}");
		Player.Wait(0.1f);
		WaveData wave = Find<WavesManager>().wavesList.Single();
		Assert.Equal(new[] { "Goblin", "Skeleton", "Bat" }, wave.subwaveData.Select(s => s.type));
		// The trailing timeToNextWave object is not counted as a sub-wave, so it only sets the
		// delay of 7.
		Assert.Equal(7, wave.timeToNextWave);
	}

	[Fact]
	public void Each_screen_and_level_plays_its_music_effects_pool_and_mute_works()
	{
		ToMainMenu();
		Assert.Equal("Welcome Music", Music());
		Player.Click("Credits");
		Assert.Equal("Credits Roll", Music());
		Player.Click("CloseCredits");
		Player.Click("Credits");
		Player.Click("CloseCredits");
		// There are four clicks in a row, and all four click sounds are still playing, so each one
		// plays on its own pooled source.
		Assert.Equal(4, SoundManager.instance.GetComponents<AudioSource>().Count(a => a.isPlaying && a.clip.name == "Button Click 1"));
		Assert.Equal("Welcome Music", Music());
		Player.Click("Music");
		// Clicking Music once mutes it, so no music clip plays, and clicking it again restores it.
		Assert.Equal("", Music());
		Player.Click("Music");
		Assert.Equal("Welcome Music", Music());
		Player.Click("Play");
		Player.Wait(1f);
		Assert.Equal("Map Screen", Music());
		Player.Click("Level1");
		Player.Click("Easy");
		Player.Wait(1f);
		Assert.Equal("Building Towers 1", Music());
		Player.Click("Start");
		Assert.Equal("Gameplay 1", Music());
		// Level 7 of the second island uses the second building track and its own gameplay track.
		Player.Load("Island2_Level7");
		Player.Wait(0.1f);
		Assert.Equal("Building Towers 2", Music());
		Player.Click("Start");
		Assert.Equal("Gameplay 9", Music());
	}

	[Fact]
	public void Scenery_takes_its_depth_replays_its_animation_and_anchors_switch_off()
	{
		PlayLevel(1);
		foreach (string name in new[] { "Windmill", "Tree", "Castle" })
		{
			Vector3 p = Named(name).transform.position;
			// Each scenery object's z is the parallax depth for its y, and that depth is not zero.
			Assert.Equal(ParallaxSystem.instance.GetZ(p.y), p.z);
			Assert.NotEqual(0f, p.z);
		}
		Assert.False(Named("HudAnchor").GetComponent<tk2dCameraAnchor>().enabled);
		tk2dSpriteAnimator mill = Named("Windmill").GetComponent<tk2dSpriteAnimator>();
		Assert.True(mill.Playing);
		Player.Wait(4f);
		// The windmill animation stops within four seconds and is playing again six seconds later.
		Assert.False(mill.Playing);
		Player.Wait(6f);
		Assert.True(mill.Playing);
		Assert.InRange(mill.CurrentFrame, 0, 10);
	}
}
