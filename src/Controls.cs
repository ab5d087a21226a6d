/*
 * Groups the game's five input actions into one map per control, each a button with a single
 * keyboard or mouse binding. AllActions gives the shared list that switches them all on or off
 * together. An action reports presses only while enabled, so Enable must run before any script
 * reads it; UserInput calls it from OnEnable.
 */
using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions, as the Input System generates them from the input actions asset: one
/// map per control, each action with its default binding.
/// </summary>
public class Controls
{
    public readonly MoveActions Move = new MoveActions();
    public readonly JumpActions Jump = new JumpActions();
    public readonly DashActions Dash = new DashActions();
    public readonly AttackActions Attack = new AttackActions();

    public void Enable()
    {
        foreach (InputAction action in AllActions()) action.Enable();
    }

    public void Disable()
    {
        foreach (InputAction action in AllActions()) action.Disable();
    }

    private InputAction[] AllActions()
    {
        // A new array is built on each call, so this list must name every action for Enable and
        // Disable to reach it.
        return new[] { Move.MoveLeft, Move.MoveRight, Jump.Jump, Dash.Dash, Attack.Attack };
    }

    public class MoveActions
    {
        public readonly InputAction MoveLeft = new InputAction("MoveLeft", InputActionType.Button, "<Keyboard>/a");
        public readonly InputAction MoveRight = new InputAction("MoveRight", InputActionType.Button, "<Keyboard>/d");
    }

    public class JumpActions
    {
        public readonly InputAction Jump = new InputAction("Jump", InputActionType.Button, "<Keyboard>/space");
    }

    public class DashActions
    {
        public readonly InputAction Dash = new InputAction("Dash", InputActionType.Button, "<Keyboard>/leftShift");
    }

    public class AttackActions
    {
        public readonly InputAction Attack = new InputAction("Attack", InputActionType.Button, "<Mouse>/leftButton");
    }
}
