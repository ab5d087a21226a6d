// The start: plays the engine's host for one level. It builds the level in code, as a scene file
// would hold it, with the fields set as the Inspector would; clips and sprites are blank
// placeholders. Then it reads standard input a line at a time: a number N runs N frames of 1/60 s,
// any other line is a control pressed for the next frame. After each run it prints the new log
// lines and what each object in the scene shows. With no input at all it runs 300 frames.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Unity.Cinemachine;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Kept so Run can print the mixer's three exposed parameters; it stays null until BuildLevel
    /// creates it.
    /// </summary>
    static AudioMixer mixer;
    /// <summary>
    /// How many Engine.Log entries are already printed. Only Reset clears the log, so Run skips
    /// these: with 5 printed and 2 new, Skip(5) gives just the 2 new lines.
    /// </summary>
    static int printed;

    static void Main()
    {
        // Reset comes first because every new GameObject joins the scene at once, so BuildLevel
        // must start from an empty scene, time 0 and timeScale 1.
        Engine.Reset();
        BuildLevel();
        bool anyInput = false;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines do not count as input, so input made only of blank lines still gets the
            // default run.
            if (line.Length == 0) continue;
            anyInput = true;
            // A press reaches only the next Step, so "<Keyboard>/space" followed by "1" presses
            // jump in that single frame. A number of 0 or less runs no frame but still prints the
            // report.
            if (int.TryParse(line, out int frames)) Run(frames);
            else Engine.Press(line);
        }
        if (!anyInput) Run(300);
    }

    static void Run(int frames)
    {
        // Each Step adds 1/60 s of real time but 1/60 × timeScale of scene time. While a hit stop
        // holds timeScale at 0, frames pass and the printed time stays put.
        for (int i = 0; i < frames; i++) Engine.Step(1f / 60f);
        foreach (string entry in Engine.Log.Skip(printed)) Console.WriteLine("  " + entry);
        printed = Engine.Log.Count;
        Console.WriteLine($"== after {frames} frames: time {Time.time:F2}, scene \"{SceneManager.GetActiveScene().name}\"");
        // Engine.Objects holds only scene objects, so the three prefabs are never printed but
        // their clones are. Destroyed objects are already gone, since removal happens inside Step.
        foreach (GameObject g in Engine.Objects)
        {
            var shows = new List<string>();
            SpriteRenderer sprite = g.GetComponent<SpriteRenderer>();
            if (sprite != null) shows.Add($"alpha {sprite.color.a:F2}" + (sprite.flipX ? " flipX" : "") + (sprite.flipY ? " flipY" : ""));
            TMP_Text text = g.GetComponent<TMP_Text>();
            if (text != null) shows.Add($"text \"{text.text}\" alpha {text.color.a:F2}");
            Slider slider = g.GetComponent<Slider>();
            if (slider != null) shows.Add($"slider {slider.value:0.##}");
            EnemyHealth health = g.GetComponent<EnemyHealth>();
            if (health != null) shows.Add($"health {health.currHealth:0.##}" + (health.isDead ? " dead" : ""));
            if (!g.activeSelf) shows.Add("inactive");
            Console.WriteLine($"{g.name} {g.transform.position} {string.Join(", ", shows)}");
        }
        // The && chain prints the line only when all three names are exposed, since GetFloat
        // returns false for any other name.
        if (mixer != null && mixer.GetFloat("music", out float music) && mixer.GetFloat("sfx", out float sfx) && mixer.GetFloat("master", out float master))
        {
            Console.WriteLine($"mixer: music {music:F2} dB, sfx {sfx:F2} dB, master {master:F2} dB");
        }
    }

    static void BuildLevel()
    {
        // NameToLayer adds unknown names as new layers. If none were added before, Ground becomes
        // 8 and Player 9, and sight is 256 | 512 = 768.
        int groundLayer = LayerMask.NameToLayer("Ground"), playerLayer = LayerMask.NameToLayer("Player");
        LayerMask sight = LayerMask.GetMask("Player", "Ground");

        GameObject cam = Make("Main Camera", 0f, 0f);
        cam.transform.position = new Vector3(0f, 0f, -10f);
        foreach (var (name, parallax) in new[] { ("Background Far", 0.5f), ("Background Near", 0.8f) })
        {
            GameObject layer = Make(name, 0f, 0f);
            layer.AddComponent<SpriteRenderer>();
            BachgroundController background = layer.AddComponent<BachgroundController>();
            background.cam = cam;
            background.parallaxEffect = parallax;
        }

        // With boxes centred on their positions, the ground spans x −30 to 30 with its top at y
        // −0.5, where the 1×1 player at y 0 rests. The wall fills x 29 to 30.
        Solid("Ground", 0f, -1f, new Vector2(60f, 1f), "Ground", groundLayer);
        Solid("Wall", 29.5f, 2f, new Vector2(1f, 5f), "Ground", groundLayer);

        // UserInput and ScreenShakeManager set their instance in Awake, which AddComponent runs at
        // once for a scene object. So both are set before any later object is added.
        Make("User Input", 0f, 0f).AddComponent<UserInput>();
        Make("Hit Stop", 0f, 0f).AddComponent<HitStopController>();
        Make("Screen Shake", 0f, 0f).AddComponent<ScreenShakeManager>();

        GameObject player = Solid("Player", 0f, 0f, new Vector2(1f, 1f), "Player", playerLayer);
        player.AddComponent<SpriteRenderer>();
        // Set runs after AddComponent, so these fields are still empty during the component's
        // Awake and OnEnable and are filled by its Start in the first Step. A field name that does
        // not exist throws ArgumentException.
        Engine.Set(player.AddComponent<SFX_Jump>(), "jumpClip", Clip("jump"));
        Engine.Set(player.AddComponent<SFX_Dash>(), "dashClip", Clip("dash"));
        Engine.Set(player.AddComponent<SFX_Slash>(), "slashClip", Clip("slash"));
        GameObject dashVfx = Child(player, "Dash VFX", 0f, 0f);
        dashVfx.AddComponent<SpriteRenderer>();
        dashVfx.AddComponent<Animator>();
        DashAnimationHack dash = dashVfx.AddComponent<DashAnimationHack>();
        Engine.Set(dash, "vfxDashClip", new AnimationClip { name = "Dash", length = 0.3f });
        Engine.Set(dash, "dashOffset", new Vector3(1.5f, 0f, 0f));

        // Prefabs stay outside the scene: their components get no Awake and no updates.
        // Instantiate later copies the fields set here, such as speed 5 and lifeTime 3, into each
        // clone, which it then awakens.
        GameObject bullet = Engine.Prefab("Bullet");
        Bullet bulletScript = bullet.AddComponent<Bullet>();
        bulletScript.speed = 5f;
        bulletScript.lifeTime = 3f;
        Engine.Set(bulletScript, "deflectSound", Clip("deflect"));
        bullet.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
        bullet.AddComponent<Rigidbody2D>();
        bullet.AddComponent<SpriteRenderer>();
        GameObject gunfire = Engine.Prefab("Gunfire VFX");
        gunfire.AddComponent<SpriteRenderer>();
        GameObject death = Engine.Prefab("Death VFX");
        death.AddComponent<SpriteRenderer>();

        GameObject shooter = Enemy("Shooting Enemy", -8.5f, death);
        Engine.Set(shooter.AddComponent<SFX_EnemyShoot>(), "shootClip", Clip("enemy shot"));
        EnemyShoot shoot = shooter.AddComponent<EnemyShoot>();
        shoot.bullet = bullet;
        shoot.shotPoint = Child(shooter, "Shot Point", 0.5f, 0f).transform;
        shoot.timeBetweenShots = 2f;
        Engine.Set(shoot, "losMask", sight);
        Engine.Set(shoot, "gunfireVFX", gunfire);

        GameObject melee = Enemy("Melee Enemy", 6f, death);
        EnemyMeleeAttack attack = melee.AddComponent<EnemyMeleeAttack>();
        // Offsets are local: with the melee enemy at x 6, the attack point is at x 5.7 and the
        // ground check at (5.45, −0.4).
        Engine.Set(attack, "attackTransform", Child(melee, "Attack Point", -0.3f, 0f).transform);
        Engine.Set(attack, "groundCheck", Child(melee, "Ground Check", -0.55f, -0.4f).transform);
        Engine.Set(attack, "losMask", sight);
        Engine.Set(attack, "attackMask", LayerMask.GetMask("Player"));
        Engine.Set(attack, "groundMask", LayerMask.GetMask("Ground"));

        // Tag Untagged and layer 0, at x 25 between the melee enemy and the wall; the door block
        // beside it at x 27 has no collider.
        GameObject door = Solid("Door", 25f, 1f, new Vector2(1f, 2f), "Untagged", 0);
        door.AddComponent<SpriteRenderer>();
        door.AddComponent<DestroyDoorWhenNoEnemies>();
        Make("Enemy Manager", 0f, 0f).AddComponent<EnemyManager>().doorBlock = Make("Door Block", 27f, 1f);

        GameObject counter = Make("Enemy Counter", 0f, 4f);
        Engine.Set(counter.AddComponent<CountEnemies>(), "enemyCountTMP", counter.AddComponent<TextMeshProUGUI>());
        GameObject pressAny = Make("Press Any Button", 0f, -3f);
        pressAny.AddComponent<TextMeshProUGUI>().text = "Press any button";
        pressAny.AddComponent<FlashText>();

        mixer = new AudioMixer("music", "sfx", "master");
        VolumeSettings volume = Make("Volume Settings", 0f, 0f).AddComponent<VolumeSettings>();
        Engine.Set(volume, "myMixer", mixer);
        // The three sliders start at 1, 0.5 and 0, before VolumeSettings runs its Start in the
        // first Step.
        foreach (var (field, name, value) in new[] { ("musicSlider", "Music Slider", 1f), ("sfxSlider", "SFX Slider", 0.5f), ("masterSlider", "Master Slider", 0f) })
        {
            Slider slider = Make(name, 0f, 0f).AddComponent<Slider>();
            slider.value = value;
            Engine.Set(volume, field, slider);
        }

        Make("Credits Screen", 0f, 0f).AddComponent<CreditsScreen>();
    }

    /// <summary>
    /// The constructor adds the object to the scene, so the order of Make calls is the order of
    /// Engine.Objects and of the Start and Update passes.
    /// </summary>
    static GameObject Make(string name, float x, float y)
    {
        var g = new GameObject(name);
        g.transform.position = new Vector3(x, y, 0f);
        return g;
    }

    static GameObject Child(GameObject parent, string name, float x, float y)
    {
        GameObject child = Make(name, 0f, 0f);
        child.transform.SetParent(parent.transform);
        child.transform.localPosition = new Vector3(x, y, 0f);
        return child;
    }

    static GameObject Solid(string name, float x, float y, Vector2 size, string tag, int layer)
    {
        GameObject g = Make(name, x, y);
        g.tag = tag;
        g.layer = layer;
        g.AddComponent<BoxCollider2D>().size = size;
        return g;
    }

    /// <summary>
    /// Enemies are tagged Enemy but left on layer 0, which lies outside the sight mask of Player
    /// and Ground.
    /// </summary>
    static GameObject Enemy(string name, float x, GameObject deathVfx)
    {
        GameObject enemy = Solid(name, x, 0f, new Vector2(1f, 1f), "Enemy", 0);
        enemy.AddComponent<Rigidbody2D>();
        enemy.AddComponent<SpriteRenderer>();
        enemy.AddComponent<Animator>();
        enemy.AddComponent<CinemachineImpulseSource>();
        EnemyHealth health = enemy.AddComponent<EnemyHealth>();
        Engine.Set(health, "deathSound", Clip("enemy death"));
        Engine.Set(health, "deathVFX", deathVfx);
        return enemy;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name, length = 0.5f };
}
