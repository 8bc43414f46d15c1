// Stand-in for Rewired's ReInput: players 0 to 9 and the system player, the connected joysticks, the
// disconnect event, and the host's hooks that press buttons, set axes and plug or unplug joysticks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        public static PlayerHelper players { get; private set; }
        public static ControllerHelper controllers { get; private set; }
        public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;

        static ReInput()
        {
            Engine.FrameStarting += () => players.Advance();
            Engine.Resetting += Reset;
            Reset();
        }

        static void Reset()
        {
            ControllerPreDisconnectEvent = null;
            controllers = new ControllerHelper();
            players = new PlayerHelper();
            for (int i = 0; i < 4; i++) ConnectJoystick(Guid.Empty, "Gamepad " + (i + 1), i);
        }

        static Player Find(int playerId)
        {
            return players.GetPlayer(playerId) ?? throw new ArgumentException("No Rewired player with id " + playerId);
        }

        /// <summary>Host: the player's button goes down in the next frame and comes up in the frame after.</summary>
        public static void Press(int playerId, string action) { Find(playerId).State(action).pulse = true; }
        /// <summary>Host: the player's button is held from the next frame until Release.</summary>
        public static void Hold(int playerId, string action) { Find(playerId).State(action).hold = true; }
        /// <summary>Host: the player's held button comes up in the next frame.</summary>
        public static void Release(int playerId, string action) { Find(playerId).State(action).hold = false; }
        /// <summary>Host: sets the player's axis from the next frame on (0 centres it; |value| >= 0.5 counts as a press).</summary>
        public static void SetAxis(int playerId, string action, float value) { Find(playerId).State(action).set = value; }

        /// <summary>Host: the player's first joystick is about to disconnect: raises ControllerPreDisconnectEvent, then removes it.</summary>
        public static void Unplug(int playerId)
        {
            IList<Joystick> joysticks = Find(playerId).controllers.Joysticks;
            if (joysticks.Count == 0) return;
            Joystick j = joysticks[0];
            ControllerStatusChangedEventArgs args = new ControllerStatusChangedEventArgs(j.id);
            if (ControllerPreDisconnectEvent != null)
                foreach (Action<ControllerStatusChangedEventArgs> handler in ControllerPreDisconnectEvent.GetInvocationList())
                {
                    try { handler(args); } catch (Exception e) { Debug.LogException(e); }
                }
            foreach (Player p in players.AllPlayers) p.controllers.list.Remove(j);
            controllers.joysticks.Remove(j);
        }

        /// <summary>Host: connects a joystick, assigned to the player with that id, or to none when it is -1.</summary>
        public static Joystick ConnectJoystick(Guid hardwareGuid, string name, int playerId = -1)
        {
            Joystick j = new Joystick(controllers.nextId++, name, hardwareGuid);
            controllers.joysticks.Add(j);
            if (playerId != -1) Find(playerId).controllers.AddController(j, true);
            return j;
        }

        public sealed class PlayerHelper
        {
            readonly List<Player> players = new List<Player>(), all = new List<Player>();

            internal PlayerHelper()
            {
                all.Add(new Player(9999999));
                for (int i = 0; i < 10; i++) players.Add(new Player(i));
                all.AddRange(players);
            }

            public int playerCount { get { return players.Count; } }
            public IList<Player> Players { get { return players.AsReadOnly(); } }
            public IList<Player> AllPlayers { get { return all.AsReadOnly(); } }
            public IList<Player> GetPlayers(bool includeSystemPlayer) { return includeSystemPlayer ? AllPlayers : Players; }
            public Player GetPlayer(int playerId) { return all.Find(p => p.id == playerId); }
            internal void Advance() { foreach (Player p in all) p.Advance(Time.unscaledDeltaTime); }
        }

        public sealed class ControllerHelper
        {
            internal readonly List<Joystick> joysticks = new List<Joystick>();
            internal int nextId;
            public IList<Joystick> Joysticks { get { return joysticks.AsReadOnly(); } }
        }
    }
}
