// Stand-in for Unity's legacy Input class: it sees the joysticks Rewired sees, and no axes.
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        public static string[] GetJoystickNames() { return Rewired.ReInput.controllers.Joysticks.Select(j => j.name).ToArray(); }
        public static float GetAxis(string axisName) { return 0f; }
    }
}
