using System.Linq;
using Unity.Cinemachine;
using UnityEngine;
using Xunit;

public class EnemyTests : SceneTest
{
    /// <summary>
    /// Builds a shooting enemy whose bullet prefab is named after it, so each shot can be traced to
    /// its shooter. Its shot point sits shotX to the side.
    /// </summary>
    static EnemyShoot Shooter(string name, float x, float y, float shotX, GameObject gunfire)
    {
        GameObject enemy = Solid(name, x, y, 1f, 1f, "Enemy");
        enemy.AddComponent<SpriteRenderer>();
        enemy.AddComponent<Animator>();
        enemy.AddComponent<EnemyHealth>();
        Engine.Set(enemy.AddComponent<SFX_EnemyShoot>(), "shootClip", Clip(name + " shot"));
        EnemyShoot shoot = enemy.AddComponent<EnemyShoot>();
        shoot.bullet = BulletPrefab(0f, name + " Shot");
        shoot.shotPoint = Child(enemy, "Shot Point", shotX, 0f).transform;
        // The sight mask holds both the Player and Ground layers, so a Ground box between the
        // shooter and the player ends the line at the wall.
        Engine.Set(shoot, "losMask", LayerMask.GetMask("Player", "Ground"));
        Engine.Set(shoot, "gunfireVFX", gunfire);
        return shoot;
    }

    [Fact]
    public void OnlyAShooterThatSeesThePlayerInRangeFiresAnAimedBulletAfterItsWindUp()
    {
        Solid("Player", 0f, 0f, 1f, 1f, "Player", "Player");
        GameObject gunfire = Engine.Prefab("Gunfire");
        // The Near shooter's shot point, at x 4.5, faces the player at the origin.
        Shooter("Near", 5f, 0f, -0.5f, gunfire);
        Shooter("High", 4f, 4.5f, 0.5f, gunfire);   // 4.5 across and 4.5 up weigh 11.25, past losDistance 10
        // Walled faces the player, but the Ground wall at x -3 lies between them.
        Shooter("Walled", -6f, 0f, 0.5f, gunfire);
        Solid("Wall", -3f, 0f, 1f, 3f, "Ground", "Ground");
        // Killed is in sight and close, so it starts its wind-up too. The kill at frame 31 has to
        // stop its shot.
        EnemyShoot killed = Shooter("Killed", 0f, -4f, 0f, gunfire);

        Run(1);
        Assert.Equal(1, Logged("Near animator trigger Attack"));
        Assert.Equal(0, Logged("High animator trigger Attack") + Logged("Walled animator trigger Attack"));
        // The shot does not come on the frame of the Attack trigger; it comes within the next 60
        // frames.
        Run(30);
        killed.GetComponent<EnemyHealth>().Damage(10f);
        Run(30);
        GameObject shot = Assert.Single(Engine.Objects, g => g.name.EndsWith("Shot(Clone)"));
        Assert.Equal("Near Shot(Clone)", shot.name);
        Assert.Equal(3.72f, shot.transform.position.x, 3);
        Assert.Equal(-0.2f, shot.transform.position.y, 3);
        // The expected direction runs from the shot's position to the player at the origin.
        Vector3 aim = new Vector3(-3.72f, 0.2f, 0f).normalized;
        Assert.Equal(aim.x, shot.transform.right.x, 3);
        Assert.Equal(aim.y, shot.transform.right.y, 3);
        Assert.Equal(1, Logged("Near plays Near shot"));
        GameObject flash = Assert.Single(Engine.Objects, g => g.name == "Gunfire(Clone)");
        // The muzzle flash is removed within 13 frames.
        Run(13);
        Assert.False(InScene(flash));
    }

    [Fact]
    public void DeathStopsTheEnemyFreezesShakesFadesAndRemovesIt()
    {
        Make("Hit Stop").AddComponent<HitStopController>();
        Make("Screen Shake").AddComponent<ScreenShakeManager>();
        GameObject enemy = Solid("Enemy", 0f, 0f, 1f, 1f, "Enemy");
        Rigidbody2D body = enemy.AddComponent<Rigidbody2D>();
        SpriteRenderer sprite = enemy.AddComponent<SpriteRenderer>();
        enemy.AddComponent<Animator>();
        enemy.AddComponent<CinemachineImpulseSource>();
        SFX_EnemyShoot other = enemy.AddComponent<SFX_EnemyShoot>();
        EnemyHealth health = enemy.AddComponent<EnemyHealth>();
        Engine.Set(health, "deathSound", Clip("death"));
        GameObject deathVfx = Engine.Prefab("Death VFX");
        deathVfx.AddComponent<SpriteRenderer>();
        Engine.Set(health, "deathVFX", deathVfx);
        // One frame lets the components start before the velocity is set, so that death can be
        // seen zeroing it.
        Run(1);
        body.linearVelocity = new Vector2(2f, 0f);

        // Health starts at 3, so 1 damage leaves 2 and the further 2 brings it to 0.
        health.Damage(1f);
        Assert.Equal(2f, health.currHealth);
        Assert.False(health.isDead);
        health.Damage(2f);
        Assert.True(health.isDead);
        Assert.False(enemy.GetComponent<BoxCollider2D>().enabled);
        // Other scripts on the enemy are disabled, but EnemyHealth stays on to run the rest of the
        // death.
        Assert.False(other.enabled);
        Assert.True(health.enabled);
        Assert.Equal(0f, body.linearVelocity.x);
        Assert.False(body.simulated);
        Assert.Equal(1, Logged("death plays at"));
        Assert.Equal(1, Logged("Enemy animator trigger Die"));
        GameObject vfx = Assert.Single(Engine.Objects, g => g.name == "Death VFX(Clone)");
        Assert.Equal(0f, Time.timeScale);
        float frozen = Time.time;
        // While timeScale is 0, a frame leaves Time.time unchanged.
        Run(1);
        Assert.Equal(frozen, Time.time);
        // The camera impulse is logged once within eight more frames.
        Run(8);
        Assert.Equal(1, Logged("Enemy camera impulse force 1"));
        Run(30);
        Assert.InRange(sprite.color.a, 0.1f, 0.9f);
        // Damage after death clamps health at 0 rather than going negative.
        health.Damage(5f);
        Assert.Equal(0f, health.currHealth);
        // About 110 frames after death, both the enemy and its effect are gone.
        Run(70);
        Assert.False(InScene(enemy));
        Assert.False(InScene(vfx));
    }

    [Fact]
    public void HitStopFreezesTimeForItsDurationOfRealTime()
    {
        HitStopController hitStop = Make("Hit Stop").AddComponent<HitStopController>();
        Run(1);
        // 0.15 s is nine frames of 1/60 s. After eight frames time is still frozen, and the ninth
        // restores timeScale 1.
        hitStop.Stop(0.15f);
        Assert.Equal(0f, Time.timeScale);
        float frozen = Time.time;
        Run(8);
        Assert.Equal(frozen, Time.time);
        Assert.Equal(0f, Time.timeScale);
        Run(1);
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>
    /// Builds a melee enemy at the origin with a Rigidbody2D so it can move. The attack point and
    /// ground check sit at its centre. Its masks separate sight (Player and Ground), hits (Player)
    /// and footing (Ground).
    /// </summary>
    static EnemyMeleeAttack Melee()
    {
        GameObject enemy = Solid("Melee", 0f, 0f, 1f, 1f, "Enemy");
        enemy.AddComponent<Rigidbody2D>();
        enemy.AddComponent<SpriteRenderer>();
        enemy.AddComponent<Animator>();
        enemy.AddComponent<EnemyHealth>();
        EnemyMeleeAttack melee = enemy.AddComponent<EnemyMeleeAttack>();
        Engine.Set(melee, "attackTransform", Child(enemy, "Attack Point", 0f, 0f).transform);
        Engine.Set(melee, "groundCheck", Child(enemy, "Ground Check", 0f, 0f).transform);
        Engine.Set(melee, "losMask", LayerMask.GetMask("Player", "Ground"));
        Engine.Set(melee, "attackMask", LayerMask.GetMask("Player"));
        Engine.Set(melee, "groundMask", LayerMask.GetMask("Ground"));
        Engine.Set(melee, "moveSpeed", 4f);
        Engine.Set(melee, "patrolSpeed", 2f);
        Engine.Set(melee, "attackRange", 3f);
        return melee;
    }

    [Fact]
    public void MeleeEnemyOutOfSightPatrolsAndTurnsAtItsRangeAtAGroundEdgeAndAtWalls()
    {
        Solid("Ground", 2.5f, -1f, 11f, 1f, "Ground", "Ground");   // from x -3 to 8
        // The player at x -12 is hidden behind the Ground-layer wall at x -10, so the first enemy
        // only patrols.
        Solid("Player", -12f, 0f, 1f, 1f, "Player", "Player");
        Solid("Wall", -10f, 0f, 1f, 4f, "Ground", "Ground");
        EnemyMeleeAttack melee = Melee();
        Solid("Far Ground", 20f, -1f, 12f, 1f, "Ground", "Ground");
        Solid("Left Wall", 17f, 0f, 1f, 4f, "Ground", "Ground");    // right face at 17.5
        Solid("Right Wall", 23f, 0f, 1f, 4f, "Ground", "Ground");   // left face at 22.5
        EnemyMeleeAttack walled = Melee();
        // The second enemy is moved onto the far ground, between two walls that are closer than
        // its patrol range.
        walled.transform.position = new Vector3(20f, 0f, 0f);
        Run(2);
        // Out of sight, the enemy moves at patrolSpeed 2, not moveSpeed 4.
        Assert.Equal(2f, melee.GetComponent<Rigidbody2D>().linearVelocity.x);
        Assert.Equal(2f, melee.GetComponent<Animator>().GetFloat("Speed"));

        float least = 0f, most = 0f, walledLeast = 20f, walledMost = 20f;
        // 600 frames are ten seconds, long enough for several turns each way. The loop keeps the
        // extreme x each enemy reaches.
        for (int i = 0; i < 600; i++)
        {
            Run(1);
            least = System.Math.Min(least, melee.transform.position.x);
            most = System.Math.Max(most, melee.transform.position.x);
            walledLeast = System.Math.Min(walledLeast, walled.transform.position.x);
            walledMost = System.Math.Max(walledMost, walled.transform.position.x);
        }
        Assert.InRange(most, 5f, 5.1f);       // start plus patrolRange
        // The ground's left edge at x -3 turns the enemy at about x -2.5.
        Assert.InRange(least, -2.55f, -2.4f); // the ground ends before the range does
        Assert.InRange(22.5f - walledMost, 0.8f, 0.9f);   // the wall ray looks as far ahead on both sides
        Assert.InRange(walledLeast - 17.5f, 0.8f, 0.9f);
    }

    [Fact]
    public void MeleeEnemyChasesAPlayerInSightStopsCloseAndStrikesItOnceASwing()
    {
        Solid("Ground", 0f, -1f, 40f, 1f, "Ground", "Ground");
        EnemyHealth player = Solid("Player", 6f, 0f, 1f, 1f, "Player", "Player").AddComponent<EnemyHealth>();
        Engine.Set(player, "maxHealth", 100f);
        EnemyMeleeAttack melee = Melee();
        Rigidbody2D body = melee.GetComponent<Rigidbody2D>();
        Animator animator = melee.GetComponent<Animator>();
        // With the player in sight, the enemy chases at moveSpeed 4.
        Run(2);
        Assert.Equal(4f, body.linearVelocity.x);
        Assert.Equal(4f, animator.GetFloat("Speed"));

        Run(60);
        Assert.Equal(0f, body.linearVelocity.x);
        Assert.Equal(0f, animator.GetFloat("Speed"));
        // With 1-wide boxes, a centre gap of 1.9 to 2 leaves about one unit between their faces,
        // inside attackRange 3.
        Assert.InRange(6f - melee.transform.position.x, 1.9f, 2f);
        Assert.Equal(1, Logged("Melee animator trigger Attack"));
        // The swing has started, but no damage has landed yet.
        Assert.Equal(100f, player.currHealth);
        Run(40);
        Assert.Equal(98f, player.currHealth);   // damageAmount 2, once in the 0.2 s window
        Run(100);
        Assert.Equal(96f, player.currHealth);   // the next swing hits again
    }
}
