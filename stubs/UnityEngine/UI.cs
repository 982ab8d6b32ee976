// Stand-in for the Unity engine (Unity is not to be had here): the UI components and events that src/ calls.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        /// <summary>
        /// Calls the listeners held when it starts, so a listener may rebind its own event.
        /// </summary>
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        string value = "";
        public string text { get => value; set => this.value = value ?? ""; }
    }

    public class InputField : MonoBehaviour
    {
        string value = "";
        public string text { get => value; set => this.value = value ?? ""; }
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Image : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1);
        public Sprite sprite;
    }

    public class Scrollbar : MonoBehaviour
    {
        public float value;
    }
}
