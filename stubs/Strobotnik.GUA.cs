// Stand-in for Strobotnik's Google Universal Analytics plug-in: keeps the player's opt-out in
// PlayerPrefs and sends nothing.
using UnityEngine;

namespace Strobotnik.GUA
{
    public static class Analytics
    {
        public static void setPlayerPref_disableAnalyticsByUserOptOut(bool disable)
        {
            PlayerPrefs.SetInt("GUA-DisableAnalyticsByUserOptOut", disable ? 1 : 0);
        }
    }
}
