// Stand-in for Rewired's Player: button and axis states by action name, advanced once per frame, and the
// player's controllers.
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public class Player
    {
        const double Epsilon = 1e-4, LongPress = 1.0;
        static readonly ActionState idle = new ActionState();
        readonly Dictionary<string, ActionState> actions = new Dictionary<string, ActionState>();

        internal Player(int id)
        {
            this.id = id;
            controllers = new ControllerHelper();
        }

        public int id { get; }
        public ControllerHelper controllers { get; }

        internal ActionState State(string action)
        {
            if (!actions.TryGetValue(action, out ActionState s)) actions[action] = s = new ActionState();
            return s;
        }
        ActionState Get(string action) { return action != null && actions.TryGetValue(action, out ActionState s) ? s : idle; }
        internal void Advance(double dt) { foreach (ActionState s in actions.Values) s.Advance(dt); }

        public bool GetButton(string actionName) { return Get(actionName).pos; }
        public bool GetButtonDown(string actionName) { ActionState s = Get(actionName); return s.pos && !s.wasPos; }
        public bool GetButtonUp(string actionName) { ActionState s = Get(actionName); return !s.pos && s.wasPos; }
        public bool GetNegativeButtonDown(string actionName) { ActionState s = Get(actionName); return s.neg && !s.wasNeg; }
        public float GetAxis(string actionName) { ActionState s = Get(actionName); return s.axis != 0f ? s.axis : s.button ? 1f : 0f; }
        public bool GetAnyButton() { return actions.Values.Any(s => s.button); }
        public bool GetButtonTimedPress(string actionName, float time) { ActionState s = Get(actionName); return s.pos && s.held + Epsilon >= time; }
        public bool GetButtonTimedPressUp(string actionName, float time) { ActionState s = Get(actionName); return !s.pos && s.wasPos && s.wasHeld + Epsilon >= time; }
        /// <summary>
        /// The long-press time is fixed at one second here, whereas Rewired reads it from the
        /// action's input behavior.
        /// </summary>
        public bool GetButtonLongPressDown(string actionName) { ActionState s = Get(actionName); return s.pos && s.held + Epsilon >= LongPress && s.wasHeld + Epsilon < LongPress; }

        internal sealed class ActionState
        {
            internal bool hold, pulse, button, pos, neg, wasPos, wasNeg;
            internal float set, axis;
            internal double held, wasHeld;

            internal void Advance(double dt)
            {
                button = hold || pulse;
                pulse = false;
                axis = set;
                wasPos = pos;
                wasNeg = neg;
                wasHeld = held;
                // A button counts as pressed once its axis reaches 0.5, a fixed value here,
                // whereas Rewired takes that dead zone from the input behavior.
                pos = button || axis >= 0.5f;
                neg = axis <= -0.5f;
                held = pos && wasPos ? held + dt : 0;
            }
        }

        public sealed class ControllerHelper
        {
            internal readonly List<Controller> list = new List<Controller>();

            public int joystickCount { get { return Joysticks.Count; } }
            public IList<Joystick> Joysticks { get { return list.OfType<Joystick>().ToList().AsReadOnly(); } }
            public IEnumerable<Controller> Controllers { get { return list.ToArray(); } }
            public void ClearAllControllers() { list.Clear(); }
            public bool ContainsController(ControllerType controllerType, int controllerId) { return list.Exists(c => c.type == controllerType && c.id == controllerId); }

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (controller == null) return;
                if (removeFromOtherPlayers) foreach (Player p in ReInput.players.AllPlayers) p.controllers.list.Remove(controller);
                if (!list.Contains(controller)) list.Add(controller);
            }
        }
    }
}
