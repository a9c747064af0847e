/*
 * Stores player settings and identity in PlayerPrefs, so every read and write goes straight to
 * persistent storage and values survive restarts.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Options
{
    public static float masterVolume
    {
        get
        {
            // Volume defaults to full (1) when nothing has been saved.
            return PlayerPrefs.GetFloat("MasterVolume", 1);
        }
        set
        {
            PlayerPrefs.SetFloat("MasterVolume", value);
        }
    }

    public static bool enteredEmail
    {
        get
        {
            // Booleans are stored as ints: 1 means true and anything else reads as false. Unset
            // keys default to false here.
            return PlayerPrefs.GetInt("EnteredEmail", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("EnteredEmail", value ? 1 : 0);
        }
    }

    public static string facebookID
    {
        get
        {
            // The Facebook ID, name and email default to an empty string, which isLoggedIn uses in
            // BRADENEX to mean not entered.
            return PlayerPrefs.GetString("FacebookID", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("FacebookID", value);
        }
    }

    public static string name
    {
        get
        {
            return PlayerPrefs.GetString("Name", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("Name", value);
        }
    }

    public static string emailAddress
    {
        get
        {
            return PlayerPrefs.GetString("Email", string.Empty);
        }
        set
        {
            PlayerPrefs.SetString("Email", value);
        }
    }

    /// <summary>
    /// BRADENEX counts a player as logged in when both a name and an email are stored; the other
    /// edition uses the Facebook login state.
    /// </summary>
    public static bool isLoggedIn
    {
        get
        {
            if (Config.version == Version.BRADENEX)
            {
                return name != string.Empty && emailAddress != string.Empty;
            }
            else
            {
                return FacebookController.isLoggedIn;
            }

        }
    }

    public static bool registeredUser
    {
        get
        {
            return PlayerPrefs.GetInt("RegisteredUser", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("RegisteredUser", value ? 1 : 0);
        }
    }

    public static bool allowAnalytics
    {
        get
        {
            // Analytics defaults to allowed, because the fallback value is 1, unlike the other
            // flags.
            return PlayerPrefs.GetInt("AllowAnalytics", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("AllowAnalytics", value ? 1 : 0);
        }
    }
}
