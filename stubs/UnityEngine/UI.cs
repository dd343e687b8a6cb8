// Stand-in for the game engine's UI components (UnityEngine.UI), with only the members the scripts
// call. No layout is computed and nothing is drawn: there is no renderer.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Button : Component
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call) => listeners.Add(call);

            public void RemoveAllListeners() => listeners.Clear();

            public void Invoke()
            {
                foreach (var call in listeners.ToArray())
                    call();
            }
        }
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Text : Component
    {
        public string text;
    }

    public class Toggle : Component
    {
        /// <summary>
        /// Plain fields here and below: setting isOn or value fires no event, unlike Unity's Toggle
        /// and Scrollbar, which invoke onValueChanged.
        /// </summary>
        public bool isOn;
    }

    public class Scrollbar : Component
    {
        public float value;
    }

    public class ScrollRect : Component
    {
        public bool vertical, horizontal;
    }

    public class GridLayoutGroup : Component
    {
        public enum Axis { Horizontal, Vertical }

        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Vector2 cellSize, spacing;
        public Axis startAxis;
        public RectOffset padding = new RectOffset();
        public Constraint constraint;
        public int constraintCount;
        public TextAnchor childAlignment;
    }
}
