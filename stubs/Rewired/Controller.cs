// Stand-in for Rewired's controllers: Controller, Joystick (remembers its vibration), ControllerType and
// the arguments of the connection events.
using System;

namespace Rewired
{
    public enum ControllerType { Joystick = 2 }

    public abstract class Controller
    {
        internal Controller(int id, string name, ControllerType type)
        {
            this.id = id;
            this.name = name;
            this.type = type;
        }

        public int id { get; }
        public string name { get; }
        public ControllerType type { get; }
    }

    public sealed class Joystick : Controller
    {
        internal Joystick(int id, string name, Guid hardwareTypeGuid) : base(id, name, ControllerType.Joystick)
        {
            this.hardwareTypeGuid = hardwareTypeGuid;
        }

        public Guid hardwareTypeGuid { get; }
        public float vibrationLeftMotor { get; private set; }

        /// <summary>
        /// Only the left level is kept; the right level and the durations are ignored, so unlike
        /// Rewired the vibration never stops on its own.
        /// </summary>
        public void SetVibration(float leftMotorLevel, float rightMotorLevel, float leftMotorDuration, float rightMotorDuration)
        {
            vibrationLeftMotor = leftMotorLevel;
        }
    }

    public sealed class ControllerStatusChangedEventArgs : EventArgs
    {
        internal ControllerStatusChangedEventArgs(int controllerId)
        {
            this.controllerId = controllerId;
        }

        public int controllerId { get; }
    }
}
