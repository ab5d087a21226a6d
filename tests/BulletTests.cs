/*
 * Checks bullets in short scenes stepped in 1/60 s frames. A bullet moves along its transform's
 * right at its speed and hurts the player it reaches. It is removed on hitting the player or the
 * ground, or when its lifetime ends, and it passes through enemies. A deflected bullet turns back
 * only once, freezes time, and then hurts enemies instead of the player.
 */
using UnityEngine;
using Xunit;

public class BulletTests : SceneTest
{
    [Fact]
    public void BulletFliesAlongItsRightHurtsThePlayerStopsAtGroundPassesEnemiesAndExpires()
    {
        Solid("Enemy", 1.5f, 0f, 1f, 1f, "Enemy");
        EnemyHealth player = Solid("Player", 4f, 0f, 1f, 1f, "Player").AddComponent<EnemyHealth>();
        Solid("Ground", 10f, 3f, 4f, 1f, "Ground");
        GameObject prefab = BulletPrefab(6f);
        GameObject straight = Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
        GameObject climbing = Object.Instantiate(prefab, new Vector3(10f, 0f, 0f), Quaternion.Euler(0f, 0f, 90f));
        GameObject idle = Object.Instantiate(BulletPrefab(0f), new Vector3(30f, 30f, 0f), Quaternion.identity);

        Run(1);
        // Rotated 90 degrees, this bullet climbs: speed 6 times one 1/60 s frame puts it 0.1 above
        // its start.
        Assert.Equal(10f, climbing.transform.position.x, 3);
        Assert.Equal(0.1f, climbing.transform.position.y, 3);
        Run(59);
        Assert.False(InScene(straight));
        // EnemyHealth starts at 3, as the death test shows, so one hit leaves 2.
        Assert.Equal(2f, player.currHealth);
        Assert.False(InScene(climbing));
        // The zero-speed bullet never moves, so only its lifetime can remove it: present after 178
        // frames, gone by 182.
        Run(118);
        Assert.True(InScene(idle));
        Run(4);
        Assert.False(InScene(idle));
    }

    [Fact]
    public void DeflectedBulletTurnsBackOnceFreezesTimeSparesThePlayerAndHurtsEnemies()
    {
        Make("Hit Stop").AddComponent<HitStopController>();
        EnemyHealth player = Solid("Player", 1.5f, 0f, 1f, 1f, "Player").AddComponent<EnemyHealth>();
        EnemyHealth enemy = Solid("Enemy", 3.5f, 0f, 1f, 1f, "Enemy").AddComponent<EnemyHealth>();
        // Speed -6 sends the shot left, away from both targets, until the Deflect below turns it.
        GameObject shot = Object.Instantiate(BulletPrefab(-6f), Vector3.zero, Quaternion.identity);
        Run(1);

        Bullet bullet = shot.GetComponent<Bullet>();
        bullet.Deflect(Vector2.right);
        bullet.Deflect(Vector2.right);
        Assert.Equal(6f, bullet.speed);
        Assert.True(shot.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(1, Logged("plays deflect"));
        Assert.Equal(0f, Time.timeScale);
        Run(60);
        Assert.Equal(3f, player.currHealth);
        Assert.Equal(2f, enemy.currHealth);
        Assert.False(InScene(shot));
    }
}
