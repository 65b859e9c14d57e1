// Stand-in for Luminosity.IO's InputManager (Luminosity InputManager): named buttons and axes played by the host; the one player's control scheme.
using UnityEngine;

namespace Luminosity.IO
{
    public enum PlayerID
    {
        One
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
        static ControlScheme playerScheme = schemes[0];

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
            return playerScheme;
        }

        // An unknown name leaves the scheme as it is
        public static void SetControlScheme(string name, PlayerID playerID)
        {
            foreach (ControlScheme scheme in schemes)
            {
                if (scheme.Name == name)
                {
                    playerScheme = scheme;
                    return;
                }
            }
            Debug.LogError("A control scheme named '" + name + "' does not exist");
        }

        // Host side: Host.Reset puts the player back on Keyboard
        public static void HostReset()
        {
            playerScheme = schemes[0];
        }
    }
}
