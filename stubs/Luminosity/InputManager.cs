// Stand-in for Luminosity.IO's InputManager (Luminosity InputManager): named buttons and axes played by the host; a control scheme per player.
using UnityEngine;

namespace Luminosity.IO
{
    public enum PlayerID
    {
        One, Two, Three, Four
    }

    public class ControlScheme
    {
        public string Name;

        public ControlScheme(string name)
        {
            Name = name;
        }
    }

    public static class InputManager
    {
        static ControlScheme[] schemes = { new ControlScheme("Keyboard"), new ControlScheme("Xbox"), new ControlScheme("XboxMac") };
        static ControlScheme[] playerSchemes = { schemes[0], schemes[0], schemes[0], schemes[0] };

        public static bool GetButton(string name, PlayerID playerID = PlayerID.One)
        {
            return Host.ButtonHeld(name);
        }

        public static bool GetButtonDown(string name, PlayerID playerID = PlayerID.One)
        {
            return Host.ButtonDown(name);
        }

        public static bool GetButtonUp(string name, PlayerID playerID = PlayerID.One)
        {
            return Host.ButtonUp(name);
        }

        public static float GetAxis(string name, PlayerID playerID = PlayerID.One)
        {
            return Host.Axis(name);
        }

        public static ControlScheme GetControlScheme(PlayerID playerID)
        {
            return playerSchemes[(int)playerID];
        }

        // An unknown name leaves the scheme as it is
        public static void SetControlScheme(string name, PlayerID playerID)
        {
            foreach (ControlScheme scheme in schemes)
            {
                if (scheme.Name == name)
                {
                    playerSchemes[(int)playerID] = scheme;
                    return;
                }
            }
            Debug.LogError("A control scheme named '" + name + "' does not exist");
        }

        // Host side: Host.Reset puts every player back on Keyboard
        public static void HostReset()
        {
            for (int i = 0; i < playerSchemes.Length; i++)
            {
                playerSchemes[i] = schemes[0];
            }
        }
    }
}
