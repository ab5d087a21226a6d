using UnityEngine;

/// <summary>
/// Anything that can be knocked back by the player's attack, such as a bullet.
/// </summary>
public interface IDeflectable
{
    void Deflect(Vector2 direction);
}
