// Stand-in for Unity's UI (UnityEngine.UI), with only the members that src/ and play/ call. It draws
// nothing; Player reads what these hold back as text.
using System;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text = "";
        public FontStyle fontStyle;
    }

    public class Slider : Component
    {
        public float value;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private Action _listeners;
            public void AddListener(Action call) { _listeners += call; }
            public void Invoke() { _listeners?.Invoke(); }
        }
    }

    public class CanvasScaler : Component
    {
        public Vector2 referenceResolution = new Vector2(1080, 1920);
    }

    public class GridLayoutGroup : Component
    {
        public Vector2 spacing;
    }
}
