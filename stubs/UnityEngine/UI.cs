// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events): the components hold their state and call
// their listeners; nothing is drawn (the host prints texts and toggles).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke(T0 arg) { foreach (UnityAction<T0> c in calls.ToArray()) c(arg); }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Component
    {
        float a = 1f;
        public float alpha { get { return a; } set { a = Mathf.Clamp01(value); } }
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;

        internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
        {
            var s = (CanvasGroup)src;
            alpha = s.alpha; interactable = s.interactable; blocksRaycasts = s.blocksRaycasts;
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public bool overrideSorting;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>
        /// Does nothing in this stub, whereas Unity's Image.SetNativeSize resizes the RectTransform
        /// to the pixel size of the assigned sprite.
        /// </summary>
        public virtual void SetNativeSize() { }

        internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
        {
            var s = (Graphic)src;
            color = s.color; raycastTarget = s.raycastTarget; enabled = s.enabled;
        }
    }

    public class Material : Object { }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        /// <summary>
        /// Starts as an empty-named Sprite here, whereas a Unity Image with no sprite assigned
        /// returns null, so null checks on sprite never pass in this stub.
        /// </summary>
        public Sprite sprite = new Sprite { name = "" };
        public Sprite overrideSprite;
        public Type type;
        public FillMethod fillMethod;
        float fill = 1f;
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        public bool preserveAspect;

        internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
        {
            base.CopyFrom(src, map);
            var s = (Image)src;
            sprite = s.sprite; type = s.type; fillAmount = s.fillAmount;
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
        public float lineSpacing = 1f;
        public TextAnchor alignment;
        public bool supportRichText = true;

        internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
        {
            base.CopyFrom(src, map);
            var s = (Text)src;
            text = s.text; fontSize = s.fontSize;
        }
    }

    public class Outline : Behaviour { }

    public class Shadow : Behaviour { }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

        internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
        {
            var s = (Selectable)src;
            interactable = s.interactable;
            targetGraphic = s.targetGraphic != null && map.TryGetValue(s.targetGraphic, out Object g) ? (Graphic)g : s.targetGraphic;
        }

        void Awake() { if (targetGraphic == null) targetGraphic = GetComponent<Graphic>(); }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic;
        ToggleGroup toggleGroup;
        internal bool on;

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set { toggleGroup = value; if (value != null && on) value.NotifyToggleOn(this); }
        }

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                if (!value && toggleGroup != null && !toggleGroup.allowSwitchOff && toggleGroup.ActiveToggles().All(t => t == this) && isActiveAndEnabled) return;
                on = value;
                if (value && toggleGroup != null) toggleGroup.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }

        internal void SwitchOff()
        {
            on = false;
            onValueChanged.Invoke(false);
        }

        internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
        {
            base.CopyFrom(src, map);
            var s = (Toggle)src;
            on = s.on;
            if (s.toggleGroup != null) toggleGroup = map.TryGetValue(s.toggleGroup, out Object g) ? (ToggleGroup)g : s.toggleGroup;
        }
    }

    public class ToggleGroup : Behaviour
    {
        public bool allowSwitchOff;

        IEnumerable<Toggle> Members()
        {
            return Engine.AllObjects().SelectMany(g => g.GetComponents<Toggle>()).Where(t => t.group == this);
        }

        // Turning one on turns the others of the group off.
        internal void NotifyToggleOn(Toggle on)
        {
            foreach (Toggle t in Members().ToArray()) if (t != on && t.isOn) t.SwitchOff();
        }

        public IEnumerable<Toggle> ActiveToggles() { return Members().Where(t => t.isOn); }

        public bool AnyTogglesOn() { return ActiveToggles().Any(); }

        public void SetAllTogglesOff()
        {
            bool keep = allowSwitchOff;
            allowSwitchOff = true;
            foreach (Toggle t in Members().ToArray()) t.isOn = false;
            allowSwitchOff = keep;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1f;
        public bool wholeNumbers;
        float v;

        public float value
        {
            get { return v; }
            set
            {
                float n = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) n = Mathf.Round(n);
                if (n == v) return;
                v = n;
                onValueChanged.Invoke(n);
            }
        }

        public float normalizedValue { get { return maxValue == minValue ? 0 : (v - minValue) / (maxValue - minValue); } }

        internal override void CopyFrom(Component src, Dictionary<Object, Object> map)
        {
            base.CopyFrom(src, map);
            var s = (Slider)src;
            minValue = s.minValue; maxValue = s.maxValue; v = s.v;
        }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public bool horizontal = true, vertical = true;
        /// <summary>
        /// These positions and velocity are plain fields that nothing links, so setting
        /// verticalNormalizedPosition leaves normalizedPosition unchanged and moves no content. In
        /// Unity, normalizedPosition reads and writes the horizontal and vertical positions
        /// together, and setting either one scrolls the content.
        /// </summary>
        public float verticalNormalizedPosition = 1f;
        public float horizontalNormalizedPosition;
        public Vector2 normalizedPosition;
        public Vector2 velocity;
    }

    public class Mask : Behaviour { }

    public class GraphicRaycaster : Behaviour { }

    public class LayoutGroup : Behaviour { }

    public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize; public Vector2 spacing; }

    public class HorizontalLayoutGroup : LayoutGroup { }

    public class VerticalLayoutGroup : LayoutGroup { }

    public class ContentSizeFitter : Behaviour { }
}
