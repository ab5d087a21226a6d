using UnityEngine;
using Unity.Cinemachine;   // for camera shake

/// <summary>
/// Shakes the camera through an impulse source, with one shake force for the whole game.
/// </summary>
public class ScreenShakeManager : MonoBehaviour
{
    public static ScreenShakeManager instance;

    [SerializeField] private float globalShakeForce = 1f;

    private void Awake()
    {
        instance = this;
    }

    public void CameraShake(CinemachineImpulseSource impulseSource)
    {
        impulseSource.GenerateImpulseWithForce(globalShakeForce);
    }
}
