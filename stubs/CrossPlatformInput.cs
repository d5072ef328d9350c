// Small working replacement for CrossPlatformInputManager of Unity's Standard Assets, which no
// registry serves: named virtual axes that hold the value last set, read as a vehicle reads them.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public class VirtualAxis
        {
            public string name;
            public float value;

            public VirtualAxis(string name)
            {
                this.name = name;
            }
        }

        static Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();

        // A name that is registered already is refused with an error, and its old axis stays.
        public static void RegisterVirtualAxis(VirtualAxis axis)
        {
            if (AxisExists(axis.name))
            {
                UnityEngine.Debug.Log("Error: there is already a virtual axis named " + axis.name);
                return;
            }
            axes.Add(axis.name, axis);
        }

        public static void UnRegisterVirtualAxis(string name)
        {
            axes.Remove(name);
        }

        public static bool AxisExists(string name)
        {
            return axes.ContainsKey(name);
        }

        // A name that is not registered yet gets an axis of its own.
        public static void SetAxis(string name, float value)
        {
            if (!AxisExists(name))
            {
                RegisterVirtualAxis(new VirtualAxis(name));
            }
            axes[name].value = value;
        }

        public static void SetAxisPositive(string name)
        {
            SetAxis(name, 1);
        }

        public static void SetAxisNegative(string name)
        {
            SetAxis(name, -1);
        }

        public static void SetAxisZero(string name)
        {
            SetAxis(name, 0);
        }

        public static float GetAxis(string name)
        {
            return AxisExists(name) ? axes[name].value : 0;
        }
    }
}
