/*
 * Checks ball bumps against the Border, the OTSounds component's clip lookup, volume handling and
 * timed OTSound playback, the music each scene plays, and IVector2. Playback is observed through
 * printed "Sound" host lines.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Sounds and music, and IVector2.</summary>
public class SoundJobTests : GameTest
{
	/// <summary>
	/// Sets the ball moving straight down at the given speed and touches it against the Border.
	/// </summary>
	static GameObject Bump(float speed)
	{
		var ball = Program.Find("ball");
		ball.rigidbody.velocity = new Vector3(0, -speed, 0);
		Host.Touch(Program.Find("Border"), ball);
		return ball;
	}

	[Fact]
	public void ABallBumpIsLouderTheFasterItGoesAndSilentWhenSlowOrMuted()
	{
		Load("Level101", "wait 1.72");
		Bump(250);
		// 250 gives volume 0.50 and 400 gives 0.80, both speed times 0.002.
		Assert.True(Printed("Sound ball_bump (volume 0.50)"));
		Bump(400);
		Assert.True(Printed("Sound ball_bump (volume 0.80)"));
		Host.Lines.Clear();
		// A bump at 80 and a bump with sound effects off print nothing.
		Bump(80);
		Game.UserDataManager.SoundEffects = false;
		Bump(400);
		Assert.Empty(Host.Lines);
	}

	[Fact]
	public void OTSoundsIndexesClipsClampsTheVolumeAndDrivesEachSound()
	{
		var first = new OTSoundClip { name = "Ping", clip = new AudioClip { name = "ping", length = 0.2f } };
		var duplicate = new OTSoundClip { name = "PING", clip = new AudioClip { name = "other" } };
		var holder = Scenes.Obj("Holder");
		// The holder is inactive while the component is added, so soundClips is in place before
		// activation, after which the lookup is checked.
		holder.SetActive(false);
		var sounds = holder.AddComponent<OTSounds>();
		sounds.soundClips = new[] { first, duplicate };
		holder.SetActive(true);
		// Keys are lowercase, so "PING" clashes with "Ping" and only the first clip is kept.
		Assert.Same(first, sounds.lookup["ping"]);
		Assert.Single(sounds.lookup);
		sounds.volume = 1.5f;
		Run("wait 0.02");
		// The component's volume reaches AudioListener clamped to 0 to 1, and mute forces 0.
		Assert.Equal(1f, AudioListener.volume);
		sounds.volume = -1;
		Run("wait 0.02");
		Assert.Equal(0f, AudioListener.volume);
		sounds.volume = 0.5f;
		sounds.mute = true;
		Run("wait 0.02");
		Assert.Equal(0f, AudioListener.volume);

		// With a 0.1 delay and one repeat on a 0.2-second clip, it plays at about 0.1 and again
		// 0.2 later, and is removed from the list afterwards.
		var sound = new OTSound("Ping").Delay(0.1f).Repeat(1);
		Run("wait 0.08");
		Assert.False(Printed("Sound ping"));
		Run("wait 0.04");
		Assert.Equal(1, Count("Sound ping"));
		Run("wait 0.2");
		Assert.Equal(2, Count("Sound ping"));
		Assert.Contains(sound, sounds.sounds);
		Run("wait 0.3");
		Assert.DoesNotContain(sound, sounds.sounds);
		Assert.Equal(2, Count("Sound ping"));
		// A duration of 0.1 takes the sound off the list by 0.14 seconds.
		var expiring = new OTSound("ping").Duration(0.1f);
		Run("wait 0.14");
		Assert.DoesNotContain(expiring, sounds.sounds);
	}

	[Fact]
	public void EachScenePlaysItsMusicWhichFollowsTheSoundSetting()
	{
		Load("Level101", "wait 0.02");
		var music = Game.MusicPlayer.GetComponent<AudioSource>();
		Assert.Equal("Music/Chapter1", music.clip.name);
		Assert.True(music.isPlaying);
		Game.MusicPlayer.Enabled = false;
		Assert.False(music.isPlaying);
		// Music stays off through the scene change, and when it is turned back on it plays the
		// menu clip.
		Run("key Escape", "click MenuButton", "wait 0.4");
		Assert.False(music.isPlaying);
		Game.MusicPlayer.Enabled = true;
		Assert.Equal("Music/Menu", music.clip.name);
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void IVector2CopiesComparesAndAppendsToAString()
	{
		var v = new IVector2(3, 4);
		var copy = v.Clone();
		Assert.NotSame(v, copy);
		Assert.True(v.Equals(copy));
		copy.x = 5;
		Assert.False(v.Equals(copy));
		Assert.True(IVector2.zero.Equals(new IVector2()));
		// zero builds a new instance on each read, so changing one never changes another.
		Assert.NotSame(IVector2.zero, IVector2.zero);
		Assert.Equal("pos(3,4)", "pos" + v);
	}
}
