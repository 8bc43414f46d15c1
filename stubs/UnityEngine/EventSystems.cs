// Stand-in for Unity's event system (UnityEngine.EventSystems): the selected object and the UI events.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public enum MoveDirection { Left, Up, Right, Down }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped, unlike Unity's BaseEventData, which keeps it for
        /// its currentInputModule and selectedObject.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
        public MoveDirection moveDir { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }

    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }
        public virtual void ActivateModule() { }
        public abstract void Process();
    }

    // Runs before the game's scripts: the menus rely on the UI taking a press before a script moves the
    // selection in the same frame.
    [DefaultExecutionOrder(-1000)]
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        [NonSerialized] GameObject selected;
        [NonSerialized] bool selecting;

        static EventSystem() { Engine.Resetting += systems.Clear; }

        public static EventSystem current { get { return systems.Count > 0 ? systems[0] : null; } }
        public GameObject currentSelectedGameObject { get { return selected; } }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selecting) { Debug.LogError("Attempting to select " + selected + "while already selecting an object."); return; }
            if (selected == this.selected) return;
            selecting = true;
            try
            {
                Execute<IDeselectHandler>(this.selected, h => h.OnDeselect(pointer));
                this.selected = selected;
                Execute<ISelectHandler>(selected, h => h.OnSelect(pointer));
            }
            finally { selecting = false; }
        }

        // Sends an event to every active and enabled component of the target that handles it, as ExecuteEvents does.
        internal static void Execute<T>(GameObject target, Action<T> send) where T : IEventSystemHandler
        {
            if (target == null) return;
            foreach (T handler in target.GetComponents<T>())
            {
                if (handler is Behaviour b && !b.isActiveAndEnabled) continue;
                try { send(handler); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        void OnEnable() { systems.Add(this); }
        void OnDisable() { systems.Remove(this); }
        void Update()
        {
            if (current != this) return;
            // Each frame this runs the first active and enabled module and never calls
            // ActivateModule, whereas Unity's EventSystem also updates every module and calls
            // ActivateModule when it switches to one.
            foreach (BaseInputModule module in GetComponents<BaseInputModule>())
                if (module.isActiveAndEnabled) { module.Process(); break; }
        }
    }
}
