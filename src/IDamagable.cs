/// <summary>
/// Anything that can take damage from a bullet or a melee attack.
/// </summary>
public interface IDamagable
{
    void Damage(float damageAmount);
}
