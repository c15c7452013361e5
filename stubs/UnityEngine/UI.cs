// Stand-in for the Unity engine's UI controls, which are not rebuilt: only what the game's
// scripts call, and a press as a click on screen would make it.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;

        //A press reaches only a button that can be pressed, on a live object under shown canvases.
        public bool Press()
        {
            if (!interactable || !Engine.Shown(gameObject))
            {
                return false;
            }
            onClick.Invoke();
            return true;
        }

        internal override Component Copy()
        {
            var copy = (Button)base.Copy();
            copy.onClick = new ButtonClickedEvent();
            return copy;
        }

        public class ButtonClickedEvent
        {
            readonly List<Action> calls = new List<Action>();

            public void AddListener(Action call)
            {
                calls.Add(call);
            }

            public void RemoveListener(Action call)
            {
                calls.Remove(call);
            }

            public void Invoke()
            {
                foreach (Action call in calls.ToArray())
                {
                    call();
                }
            }
        }
    }

    public class Text : Behaviour
    {
        public string text = string.Empty;
        public Color color = Color.black;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class InputField : Behaviour
    {
        public string text = string.Empty;
    }
}
