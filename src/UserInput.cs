using UnityEngine;

/// <summary>
/// Holds the game's input actions in one place, so every script reads the same controls.
/// </summary>
public class UserInput : MonoBehaviour
{
    public static UserInput instance;

    public Controls controls;

    private void Awake()
    {
        instance = this;
        controls = new Controls();
    }

    private void OnEnable()
    {
        controls.Enable();
    }

    private void OnDisable()
    {
        controls.Disable();
    }
}
