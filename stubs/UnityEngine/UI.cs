// Stand-in for Unity's UI widgets (UnityEngine.UI): they hold their values and navigate; they draw nothing.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }

    public struct Navigation
    {
        /// <summary>
        /// Unity also has Horizontal (1) and Vertical (2) modes, which are missing here.
        /// </summary>
        public enum Mode { None = 0, Automatic = 3, Explicit = 4 }
        public Mode mode;
        public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight;
    }

    public class Selectable : UIBehaviour, IMoveHandler, ISelectHandler, IDeselectHandler
    {
        /// <summary>
        /// Only this flag counts here; Unity's Selectable also stops being interactable when a
        /// parent CanvasGroup turns interaction off.
        /// </summary>
        public bool interactable = true;
        public Navigation navigation = new Navigation { mode = Navigation.Mode.Automatic };

        // Only explicit neighbours are found; the host builds its menus with explicit navigation.
        public virtual Selectable FindSelectableOnUp() { return navigation.mode == Navigation.Mode.Explicit ? navigation.selectOnUp : null; }
        public virtual Selectable FindSelectableOnDown() { return navigation.mode == Navigation.Mode.Explicit ? navigation.selectOnDown : null; }
        public virtual Selectable FindSelectableOnLeft() { return navigation.mode == Navigation.Mode.Explicit ? navigation.selectOnLeft : null; }
        public virtual Selectable FindSelectableOnRight() { return navigation.mode == Navigation.Mode.Explicit ? navigation.selectOnRight : null; }

        internal Selectable FindSelectable(MoveDirection dir)
        {
            switch (dir)
            {
                case MoveDirection.Up: return FindSelectableOnUp();
                case MoveDirection.Down: return FindSelectableOnDown();
                case MoveDirection.Left: return FindSelectableOnLeft();
                case MoveDirection.Right: return FindSelectableOnRight();
                default: return null;
            }
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable next = FindSelectable(eventData.moveDir);
            // This skips inactive or non-interactable neighbours and gives up after 100 hops or on
            // coming back to this one. Unity stops at the first explicit neighbour and selects it
            // if it is active, whether or not it is interactable.
            for (int hops = 0; next != null && next != this && hops < 100; hops++, next = next.FindSelectable(eventData.moveDir))
                if (next.isActiveAndEnabled && next.interactable)
                {
                    EventSystem.current?.SetSelectedGameObject(next.gameObject, eventData);
                    return;
                }
        }

        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, ISubmitHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, ISubmitHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (isActiveAndEnabled && interactable) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public Direction direction;
        float m_MinValue, m_MaxValue = 1f, m_Value;
        bool m_WholeNumbers;

        public float minValue { get { return m_MinValue; } set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value); } } }
        public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); } } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { if (m_WholeNumbers != value) { m_WholeNumbers = value; Set(m_Value); } } }
        public float value { get { return wholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value); } }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, minValue, maxValue);
            if (wholeNumbers) v = Mathf.Round(v);
            if (v == m_Value) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }

        // Along the slider's axis a move changes the value, unless there is a neighbour that way (as Unity's Slider).
        public override void OnMove(AxisEventData eventData)
        {
            MoveDirection d = eventData.moveDir;
            bool horizontal = direction == Direction.LeftToRight || direction == Direction.RightToLeft;
            bool along = horizontal ? d == MoveDirection.Left || d == MoveDirection.Right : d == MoveDirection.Up || d == MoveDirection.Down;
            if (isActiveAndEnabled && interactable && along && FindSelectable(d) == null)
            {
                bool reverse = direction == Direction.RightToLeft || direction == Direction.TopToBottom;
                float step = wholeNumbers ? 1f : (maxValue - minValue) * 0.1f;
                value = value + ((d == MoveDirection.Right || d == MoveDirection.Up) != reverse ? step : -step);
            }
            else base.OnMove(eventData);
        }
    }
}
