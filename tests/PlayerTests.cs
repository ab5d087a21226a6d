/*
 * Checks the player's effects and the audio and UI scripts, driving the input controls by name.
 * The dash effect shows ahead of the player in its facing, is hidden when ground blocks the way,
 * and returns under the player after its clip. The sounds play once per cooldown, at volume 0.9
 * and a varied pitch. The flashing text alpha ping-pongs with time. The volume sliders set the
 * mixer in decibels.
 */
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : SceneTest
{
    [Fact]
    public void DashEffectShowsAheadOfThePlayerForItsClipThenReturnsUnderIt()
    {
        Make("User Input").AddComponent<UserInput>();
        GameObject player = Make("Player");
        GameObject effect = Child(player, "Dash VFX", 0f, 0f);
        SpriteRenderer sprite = effect.AddComponent<SpriteRenderer>();
        effect.AddComponent<Animator>();
        DashAnimationHack dash = effect.AddComponent<DashAnimationHack>();
        Engine.Set(dash, "vfxDashClip", new AnimationClip { name = "Dash", length = 0.5f });
        Engine.Set(dash, "dashOffset", new Vector3(2f, 0f, 0f));
        Run(1);
        // The effect is hidden until a dash.
        Assert.Equal(0f, sprite.color.a);

        Engine.Press("<Keyboard>/leftShift");
        Run(1);
        // During the dash the effect is detached, so it stays where the dash began when the player
        // moves.
        Assert.Null(effect.transform.parent);
        Assert.Equal(2f, effect.transform.position.x);
        Assert.Equal(1f, sprite.color.a);
        Assert.Equal(1, Logged("Dash VFX animator plays Dash"));
        player.transform.position = new Vector3(1f, 0f, 0f);
        // 31 frames pass the clip's 0.5 s (30 frames), after which the effect is hidden and
        // reparented.
        Run(31);
        Assert.Equal(0f, sprite.color.a);
        Assert.Same(player.transform, effect.transform.parent);
        Assert.Equal(2f, effect.transform.position.x);

        Engine.Press("<Keyboard>/leftShift");   // within 1 / attackRate
        Run(1);
        // The substring match counts the first play as well, so 1 means this press started no new
        // dash.
        Assert.Equal(1, Logged("animator plays Dash"));

        Engine.Press("<Keyboard>/a");
        Run(1);
        // Facing left flips the effect on both axes.
        Assert.True(sprite.flipX && sprite.flipY);
        Run(120);
        Engine.Press("<Keyboard>/leftShift");
        Run(1);
        // Facing left, the offset is mirrored: player x 1 minus 2 gives -1.
        Assert.Equal(-1f, effect.transform.position.x, 3);
        Engine.Press("<Keyboard>/d");
        Run(40);
        Assert.False(sprite.flipX || sprite.flipY);

        // The Ground box spans x 2 to 3, between the player at 1 and the offset point at 3.
        Solid("Ground", 2.5f, 0f, 1f, 1f, "Ground", "Ground");
        Run(120);
        Engine.Press("<Keyboard>/leftShift");
        Run(1);
        Assert.Equal(3, Logged("animator plays Dash"));
        // The dash animation still plays, but the effect stays hidden because ground is in the
        // way.
        Assert.Equal(0f, sprite.color.a);
    }

    [Fact]
    public void PlayerSoundsPlayOncePerCooldownAtTheirVolumeWithAVariedPitch()
    {
        Make("User Input").AddComponent<UserInput>();
        GameObject player = Make("Player");
        Engine.Set(player.AddComponent<SFX_Jump>(), "jumpClip", Clip("jump"));
        Engine.Set(player.AddComponent<SFX_Dash>(), "dashClip", Clip("dash"));
        Engine.Set(player.AddComponent<SFX_Slash>(), "slashClip", Clip("slash"));
        Make("Silent").AddComponent<SFX_Jump>();
        // A second of frames before pressing lets any start-up cooldown run out.
        Run(60);
        for (int press = 0; press < 2; press++)
        {
            // Each control is pressed on two frames in a row, so the single log line per clip
            // shows the cooldown held the second press back.
            foreach (string control in new[] { "<Keyboard>/space", "<Keyboard>/leftShift", "<Mouse>/leftButton" }) Engine.Press(control);
            Run(1);
        }

        foreach (var (clip, low, high) in new[] { ("jump", 0.95, 1.05), ("dash", 0.98, 1.02), ("slash", 0.98, 1.02) })
        {
            string line = Assert.Single(Engine.Log, l => l.StartsWith($"Player plays {clip} at volume 0.9 pitch "));
            // The pitch is the last word of the log line and is parsed with the invariant culture,
            // so a comma decimal separator cannot break it.
            Assert.InRange(double.Parse(line.Split(' ').Last(), CultureInfo.InvariantCulture), low, high);
        }
        // A sound with no clip assigned logs nothing.
        Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Silent"));
    }

    [Fact]
    public void EnemyShotSoundKeepsItsCooldownAndRandomizesPitchOnlyWhenSetTo()
    {
        SFX_EnemyShoot sound = Make("Enemy").AddComponent<SFX_EnemyShoot>();
        Engine.Set(sound, "shootClip", Clip("shot"));
        AudioSource source = sound.GetComponent<AudioSource>();
        sound.Play();
        sound.Play();
        Assert.Equal(1, Logged("plays shot"));
        // With randomizePitch on by default, the pitch lands within 0.75 to 1.25.
        Assert.InRange(source.pitch, 0.75f, 1.25f);
        // A second passes, so the cooldown has ended before the next Play.
        Run(60);
        Engine.Set(sound, "randomizePitch", false);
        sound.Play();
        Assert.Equal(2, Logged("plays shot"));
        Assert.Equal(1f, source.pitch);
    }

    [Fact]
    public void FlashingTextAlphaPingPongsWithTime()
    {
        GameObject g = Make("Press Any Button");
        TextMeshProUGUI text = g.AddComponent<TextMeshProUGUI>();
        g.AddComponent<FlashText>();
        Run(10);
        Assert.Equal(1f / 3f, text.color.a, 3);   // rising: time 1/6 at flashSpeed 2
        Run(30);
        Assert.Equal(2f / 3f, text.color.a, 3);   // falling: time 2/3 gives 4/3, back down to 2/3
    }

    [Fact]
    public void VolumeSlidersSetTheMixerInDecibels()
    {
        var mixer = new AudioMixer("music", "sfx", "master");
        VolumeSettings settings = Make("Volume").AddComponent<VolumeSettings>();
        Engine.Set(settings, "myMixer", mixer);
        Slider music = null;
        foreach (var (field, value) in new[] { ("musicSlider", 1f), ("sfxSlider", 0.5f), ("masterSlider", 0f) })
        {
            Slider slider = Make(field).AddComponent<Slider>();
            slider.value = value;
            Engine.Set(settings, field, slider);
            // This keeps the first slider, the music one.
            music ??= slider;
        }
        Run(1);
        // 20 times log10 of the slider value: 1 gives 0 dB and 0.5 gives -6.02 dB. A value of 0,
        // whose log is minus infinity, gives the -80 dB floor.
        Assert.Equal(0f, Level(mixer, "music"), 2);
        Assert.Equal(-6.02f, Level(mixer, "sfx"), 2);
        Assert.Equal(-80f, Level(mixer, "master"), 2);

        music.value = 0.1f;
        settings.SetMusicVolume();
        // 20 times log10 of 0.1 is -20 dB.
        Assert.Equal(-20f, Level(mixer, "music"), 2);
    }

    /// <summary>
    /// Reads a mixer parameter. It fails the test if the parameter is not on the mixer.
    /// </summary>
    static float Level(AudioMixer mixer, string parameter)
    {
        Assert.True(mixer.GetFloat(parameter, out float value));
        return value;
    }
}
