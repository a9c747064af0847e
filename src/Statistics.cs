/*
 * Keeps lifetime play statistics in PlayerPrefs. Int and float reads default to 0 for keys that
 * have never been written.
 */
using UnityEngine;

public static class Statistics
{
    public static int misses
    {
        get
        {
            return PlayerPrefs.GetInt("Misses");
        }
        set
        {
            PlayerPrefs.SetInt("Misses", value);
        }
    }

    public static int shotsTaken
    {
        get
        {
            return PlayerPrefs.GetInt("Shots");
        }
        set
        {
            PlayerPrefs.SetInt("Shots", value);
        }
    }

    public static int goals
    {
        get
        {
            return PlayerPrefs.GetInt("Goals");
        }
        set
        {
            PlayerPrefs.SetInt("Goals", value);
        }
    }

    public static int gamesPlayed
    {
        get
        {
            return PlayerPrefs.GetInt("GamesPlayed");
        }
        set
        {
            PlayerPrefs.SetInt("GamesPlayed", value);
        }
    }

    public static int highestScore
    {
        get
        {
            return PlayerPrefs.GetInt("HighestScore");
        }
        set
        {
            // The high score only ever rises: a lower or equal value is ignored, so it cannot be
            // reset through this setter.
            if (highestScore < value)
            {
                PlayerPrefs.SetInt("HighestScore", value);
            }
        }
    }

    public static float timeInGame
    {
        get
        {
            return PlayerPrefs.GetFloat("TimeInGame");
        }
        set
        {
            // Time in game is stored as a float, so callers can add frame times to it.
            PlayerPrefs.SetFloat("TimeInGame", value);
        }
    }
}
