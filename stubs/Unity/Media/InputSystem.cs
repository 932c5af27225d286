// Stand-in for the Unity Input System package: actions and a pointer with no input device behind them.
using System;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button,
        PassThrough
    }

    // No device delivers input here, so an enabled action never fires.
    public class InputAction
    {
        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null,
            string interactions = null, string processors = null, string expectedControlType = null)
        {
        }

        public event Action<CallbackContext> performed;

        public void Enable() { }

        public void Disable() { }

        public struct CallbackContext
        {
        }
    }

    public abstract class InputControl
    {
    }

    public abstract class InputControl<TValue> : InputControl where TValue : struct
    {
        internal TValue m_Value;

        public TValue ReadValue() => m_Value;
    }

    public abstract class InputDevice : InputControl
    {
    }

    // The pointer of a machine with no pointing device: it stays at (0, 0) and is never pressed.
    public class Pointer : InputDevice
    {
        private static readonly Pointer s_Current = new Pointer();

        private readonly Controls.Vector2Control m_Position = new Controls.Vector2Control();
        private readonly Controls.ButtonControl m_Press = new Controls.ButtonControl();

        public static Pointer current => s_Current;

        public Controls.Vector2Control position => m_Position;

        public Controls.ButtonControl press => m_Press;
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class AxisControl : InputControl<float>
    {
    }

    public class ButtonControl : AxisControl
    {
        public bool isPressed => m_Value >= 0.5f;

        public bool wasPressedThisFrame => false;

        public bool wasReleasedThisFrame => false;
    }

    public class Vector2Control : InputControl<Vector2>
    {
    }
}
