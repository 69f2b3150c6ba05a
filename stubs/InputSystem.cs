// A stand-in for Unity's Input System and TextMeshPro, written for this game's scripts: not their
// code. Actions read the host's device table (Engine.Device).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button }

    public class InputAction
    {
        internal static readonly List<InputAction> all = new List<InputAction>();

        readonly InputActionType type;
        /// <summary>A plain binding has one path; a 2DVector composite has Up, Down, Left, Right.</summary>
        readonly List<string[]> bindings = new List<string[]>();
        bool enabled;
        int performedFrame = -1;

        public struct CallbackContext { }

        /// <summary>Raised on an enabled Button action in the frame its control goes down.</summary>
        public event Action<CallbackContext> performed;

        public InputAction(string name = null, InputActionType type = default, string binding = null)
        {
            this.type = type;
            if (binding != null) AddBinding(binding);
            all.Add(this);
        }

        public void AddBinding(string path) => bindings.Add(new[] { path });

        public CompositeSyntax AddCompositeBinding(string composite)
        {
            var parts = new string[4];
            bindings.Add(parts);
            return new CompositeSyntax { parts = parts };
        }

        public struct CompositeSyntax
        {
            internal string[] parts;

            public CompositeSyntax With(string name, string binding)
            {
                parts[Array.IndexOf(new[] { "Up", "Down", "Left", "Right" }, name)] = binding;
                return this;
            }
        }

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;

        /// <summary>The strongest binding's value: a float reads x, a Vector2 the whole value.</summary>
        public T ReadValue<T>() where T : struct
        {
            var value = enabled ? bindings.Select(Value).OrderByDescending(v => v.magnitude).FirstOrDefault() : default;
            return (T)(typeof(T) == typeof(float) ? value.x : (object)value);
        }

        Vector2 Value(string[] paths)
        {
            if (paths.Length == 1) return Engine.Value(paths[0], Engine.Device);
            var v = new Vector2(Key(paths[3]) - Key(paths[2]), Key(paths[0]) - Key(paths[1]));
            return v.magnitude > 0 ? v / v.magnitude : v;
        }

        static float Key(string path) => Engine.Value(path, Engine.Device).x;

        public bool WasPerformedThisFrame() => performedFrame == Time.frameCount;

        internal void Read()
        {
            if (!enabled || type != InputActionType.Button || !bindings.Any(b => Engine.Down(b[0]))) return;
            performedFrame = Time.frameCount;
            performed?.Invoke(default);
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text;
    }
}
