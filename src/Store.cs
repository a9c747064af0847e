/*
 * Holds a process-wide flag that is kept in memory only, not in PlayerPrefs.
 */
using UnityEngine;

public static class Store
{
    public static bool SeenPreload = false;
}
