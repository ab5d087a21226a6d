// Stand-in for the Cinemachine package, so that the game's scripts run outside the engine: an
// impulse moves no camera and is written to Engine.Log with its force.
using UnityEngine;

namespace Unity.Cinemachine
{
    public class CinemachineImpulseSource : MonoBehaviour
    {
        public void GenerateImpulseWithForce(float force) => Engine.Write($"{gameObject.name} camera impulse force {force:0.##}");
    }
}
