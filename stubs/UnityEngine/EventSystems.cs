// Stand-in for Unity's event system (UnityEngine.EventSystems): delivers the player's tap on an object to
// its Button or Toggle, and pointer enter/exit to its handlers (the pointer leaves at the next tap elsewhere).
// A handler's exception is reported as the engine reports script exceptions, and the game goes on.
using System;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public GameObject selectedObject;
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public GameObject pointerEnter;
        public GameObject pointerPress;
        public int pointerId;
    }

    public interface IEventSystemHandler { }

    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }

    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class EventSystem : Behaviour
    {
        static EventSystem cur;
        GameObject hovered;

        public static EventSystem current
        {
            get
            {
                // Unity leaves current null when no EventSystem exists; here the first read
                // creates one on a new GameObject.
                if (cur == null) cur = new GameObject("EventSystem").AddComponent<EventSystem>();
                return cur;
            }
            set { cur = value; }
        }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject g) { currentSelectedGameObject = g; }

        // Taps on the battlefield go to the world, not to a UI object.
        public bool IsPointerOverGameObject() { return false; }

        public bool IsPointerOverGameObject(int pointerId) { return false; }

        static bool Interactable(GameObject g)
        {
            for (Transform t = g.transform; t != null; t = t.parent)
            {
                CanvasGroup cg = t.GetComponent<CanvasGroup>();
                if (cg != null && (!cg.interactable || !cg.blocksRaycasts)) return false;
            }
            return true;
        }

        // The player's tap on g; false when nothing there takes it.
        public bool Tap(GameObject g)
        {
            try { return Deliver(g); }
            catch (Exception ex) { Engine.Report(ex); return true; }
        }

        bool Deliver(GameObject g)
        {
            if (g == null || !g.activeInHierarchy) return false;
            var data = new PointerEventData { position = g.transform.position, pointerPress = g, pointerEnter = g };
            if (hovered != g)
            {
                if (hovered != null && hovered) foreach (IPointerExitHandler h in hovered.GetComponents<IPointerExitHandler>().ToArray()) h.OnPointerExit(data);
                hovered = null;
            }
            bool taken = false;
            IPointerEnterHandler[] enter = g.GetComponents<IPointerEnterHandler>();
            if (enter.Length > 0)
            {
                hovered = g;
                foreach (IPointerEnterHandler h in enter) if (!(h is Behaviour b) || b.enabled) h.OnPointerEnter(data);
                taken = true;
            }
            foreach (IPointerClickHandler h in g.GetComponents<IPointerClickHandler>()) { h.OnPointerClick(data); taken = true; }
            if (!Interactable(g)) return taken;
            currentSelectedGameObject = g;
            Button button = g.GetComponent<Button>();
            if (button != null && button.enabled && button.interactable) { button.onClick.Invoke(); return true; }
            Toggle toggle = g.GetComponent<Toggle>();
            if (toggle != null && toggle.enabled && toggle.interactable)
            {
                if (!(toggle.isOn && toggle.group != null && !toggle.group.allowSwitchOff)) toggle.isOn = !toggle.isOn;
                return true;
            }
            return taken;
        }
    }
}
