// Stand-in for Rewired's Unity UI integration: RewiredStandaloneInputModule turns the players' UI actions into
// navigation, submit and cancel on the EventSystem's selected object, as Unity's input modules do.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
    public class RewiredStandaloneInputModule : BaseInputModule
    {
        /// <summary>
        /// Threshold and repeat timing are fixed constants here; Rewired's module exposes them as
        /// settings.
        /// </summary>
        const float Threshold = 0.5f, RepeatDelay = 0.5f, RepeatRate = 0.1f;
        int[] playerIds = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
        [NonSerialized] double lastMoveTime;
        [NonSerialized] Vector2 lastMove;
        [NonSerialized] int consecutiveMoves;

        public int[] RewiredPlayerIds
        {
            get { return (int[])playerIds.Clone(); }
            set { playerIds = value != null ? (int[])value.Clone() : new int[0]; }
        }

        public override void Process()
        {
            // Only navigation, submit and cancel are handled here. Rewired's module also drives
            // pointer and mouse events, which this one never sends.
            EventSystem es = eventSystem;
            if (es == null) return;
            Vector2 move = Vector2.zero;
            bool down = false, submit = false, cancel = false;
            foreach (int id in playerIds)
            {
                Player p = ReInput.players.GetPlayer(id);
                if (p == null) continue;
                move.x += p.GetAxis("UIHorizontal");
                move.y += p.GetAxis("UIVertical");
                down |= p.GetButtonDown("UIHorizontal") || p.GetNegativeButtonDown("UIHorizontal") || p.GetButtonDown("UIVertical") || p.GetNegativeButtonDown("UIVertical");
                submit |= p.GetButtonDown("UISubmit");
                cancel |= p.GetButtonDown("UICancel");
            }
            Move(es, new Vector2(Clip(move.x), Clip(move.y)), down);
            if (submit) EventSystem.Execute<ISubmitHandler>(es.currentSelectedGameObject, h => h.OnSubmit(new BaseEventData(es)));
            if (cancel) EventSystem.Execute<ICancelHandler>(es.currentSelectedGameObject, h => h.OnCancel(new BaseEventData(es)));
        }

        static float Clip(float v) { return Mathf.Abs(v) < Threshold ? 0f : Mathf.Clamp(v, -1f, 1f); }

        // Moves once when an axis passes the threshold, again after RepeatDelay while held, then every RepeatRate.
        void Move(EventSystem es, Vector2 move, bool down)
        {
            if (move.x == 0f && move.y == 0f) { consecutiveMoves = 0; return; }
            double now = Time.unscaledD;
            bool similar = Vector2.Dot(move, lastMove) > 0f;
            if (!down && now + 1e-4 < lastMoveTime + (similar && consecutiveMoves == 1 ? RepeatDelay : RepeatRate)) return;
            AxisEventData data = new AxisEventData(es)
            {
                moveDir = Mathf.Abs(move.x) > Mathf.Abs(move.y) ? (move.x > 0f ? MoveDirection.Right : MoveDirection.Left)
                    : (move.y > 0f ? MoveDirection.Up : MoveDirection.Down)
            };
            EventSystem.Execute<IMoveHandler>(es.currentSelectedGameObject, h => h.OnMove(data));
            if (!similar) consecutiveMoves = 0;
            consecutiveMoves++;
            lastMoveTime = now;
            lastMove = move;
        }
    }
}

namespace Rewired.UI.ControlMapper
{
    /// <summary>
    /// The body is empty here: Rewired's ControlMapper is a full remapping screen, while this one
    /// has no behaviour.
    /// </summary>
    public class ControlMapper : MonoBehaviour
    {
    }
}
