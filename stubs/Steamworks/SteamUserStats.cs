// Stand-in for Steamworks.NET's SteamUserStats (Steamworks): achievements kept in memory.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        static HashSet<string> unlocked = new HashSet<string>();
        // Host side: how many times the stats were stored
        public static int HostStores;

        public static bool GetAchievement(string name, out bool achieved)
        {
            achieved = unlocked.Contains(name);
            return true;
        }

        public static bool SetAchievement(string name)
        {
            unlocked.Add(name);
            return true;
        }

        public static bool StoreStats()
        {
            HostStores++;
            return true;
        }

        // Host side: Host.Reset clears the achievements and drops the created callbacks
        public static void HostReset()
        {
            unlocked.Clear();
            HostStores = 0;
            Callback.all.Clear();
        }
    }
}
