// Stand-in for Unity's Input System package, so that the game's scripts run outside the engine: an
// action is pressed in the frame after Engine.Press names its binding.
namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button,
        PassThrough,
    }

    public class InputAction
    {
        readonly string binding;

        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null)
        {
            this.name = name;
            this.type = type;
            this.binding = binding;
        }

        public string name { get; }
        public InputActionType type { get; }
        public bool enabled { get; private set; }

        public void Enable() => enabled = true;

        public void Disable() => enabled = false;

        public bool WasPressedThisFrame() => enabled && binding != null && Engine.IsPressed(binding);
    }
}
