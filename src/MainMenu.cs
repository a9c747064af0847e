/*
 * Runs the front-end menu as a set of screen panels indexed by `MenuScenes`. There is one array
 * for a desktop canvas and one for a mobile canvas. `GoTo` hides every panel, shows the canvas for
 * `activeScreen` and enables the requested panel, with mobile panels sliding off through
 * `MenuObject`. `Start` chooses the first screen from `Store.SeenPreload`. `StartGame` shows the
 * loading panel, waits for the mobile slide tweens to finish, resets game state and loads the game
 * scene. The login buttons branch by `Config.version`, using a data-entry screen in one edition
 * and Facebook in the other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : Singleton<MainMenu>
{
    public ScreenType activeScreen;
    public MenuScenes activeMenu;
    /// <summary>
    /// Both arrays are indexed by `(int)MenuScenes`, so their order must match the enum. The mobile
    /// array has two extra entries (Leaderboard and Data Entry) that the desktop array lacks.
    /// </summary>
    public GameObject[] desktopMenus;
    public GameObject[] mobileMenus;

    GameObject desktopUI;
    GameObject mobileUI;
    GameObject mobileBackground;

    bool startingGame = false;

    /// <summary>
    /// True while any mobile panel still has a running LeanTween. `_StartGame` polls it so the
    /// scene doesn't load mid-slide. Desktop panels are not checked.
    /// </summary>
    public bool isTweeningSomething
    {
        get
        {
            foreach (var item in mobileMenus)
            {
                if (LeanTween.isTweening(item))
                {
                    return true;
                }
            }
            return false;
        }
    }

    void StopTweens()
    {
        LeanTween.cancelAll();
    }

    void Awake()
    {
        // Clears any pause and time scale left over from gameplay before the menu's tweens run.
        Engine.paused = false;
        Time.timeScale = 1;

        desktopUI = GameObject.Find("Desktop");
        mobileUI = GameObject.Find("Mobile");

        desktopMenus = new GameObject[]
        {
            Helpers.FindChild(desktopUI, "Main", true),
            Helpers.FindChild(desktopUI, "Play", true),
            Helpers.FindChild(desktopUI, "How to play", true),
            Helpers.FindChild(desktopUI, "Arcade mode", true),
            Helpers.FindChild(desktopUI, "Challenge a friend", true),
            Helpers.FindChild(desktopUI, "Statistics", true),
            Helpers.FindChild(desktopUI, "Options", true),
            Helpers.FindChild(desktopUI, "Splash", true),
            Helpers.FindChild(desktopUI, "Pre-load", true),
            Helpers.FindChild(desktopUI, "Loading", true)
        };

        mobileMenus = new GameObject[]
        {
            Helpers.FindChild(mobileUI, "Main", true),
            Helpers.FindChild(mobileUI, "Play", true),
            Helpers.FindChild(mobileUI, "How to play", true),
            Helpers.FindChild(mobileUI, "Arcade mode", true),
            Helpers.FindChild(mobileUI, "Challenge a friend", true),
            Helpers.FindChild(mobileUI, "Statistics", true),
            Helpers.FindChild(mobileUI, "Options", true),
            Helpers.FindChild(mobileUI, "Splash", true),
            Helpers.FindChild(mobileUI, "Pre-load", true),
            Helpers.FindChild(mobileUI, "Loading", true),
            Helpers.FindChild(mobileUI, "Leaderboard", true),
            Helpers.FindChild(mobileUI, "Data Entry", true)
        };

        mobileBackground = Helpers.FindChild(mobileUI, "General", true);
    }

    void Start()
    {
        CheckScreenType();

        // The first run shows the pre-load screen without the shared mobile background, then sets
        // the flag. Later runs go straight to the splash screen.
        if (Store.SeenPreload)
        {
            GoTo((int)MenuScenes.Splash);
        }
        else
        {
            mobileBackground.SetActive(false);
            GoTo((int)MenuScenes.Preload);
            Store.SeenPreload = true;
        }

        Singleton<FirebaseController>.Instance.UpdateStatistics();
    }

    /// <summary>
    /// Currently sets `Mobile` on every call, from both `Start` and `Update`, so `GoTo` uses the
    /// mobile canvas.
    /// </summary>
    void CheckScreenType()
    {
        SetScreenType(ScreenType.Mobile);
    }

    void Update()
    {
        CheckScreenType();
    }

    void SetScreenType(ScreenType type)
    {
        activeScreen = type;
    }

    /// <summary>
    /// Desktop panels are turned off at once, and null entries are skipped. An active mobile panel
    /// with a `MenuObject` slides off and deactivates itself when the tween completes. Other mobile
    /// panels are turned off at once.
    /// </summary>
    void HideAll()
    {
        foreach (var item in desktopMenus)
        {
            if (item != null)
            {
                item.SetActive(false);
            }
        }

        foreach (var item in mobileMenus)
        {
            if (item != null)
            {
                if (item.activeSelf && item.GetComponent<MenuObject>() != null)
                {
                    item.GetComponent<MenuObject>().AnimateOff();
                } else
                {
                    item.SetActive(false);
                }
            }
        }
    }

    public void LoadWebsite()
    {
        Application.OpenURL("https://www.sponsor-site.example/");
    }

    public void Login()
    {
        if (Config.version == Version.Bradenex)
        {
            if (Options.isLoggedIn)
            {
                Logout();
            } else
            {
                GoTo((int)MenuScenes.Data_Entry);
            }
        }
        else if (Config.version == Version.RENTEVAN)
        {
            Singleton<FacebookController>.Instance.Login();
        }
    }

    private void Logout()
    {
        Options.name = string.Empty;
        Options.emailAddress = string.Empty;
    }

    public void GoTo(int menu)
    {
        GoTo((MenuScenes)menu);
    }

    /// <summary>
    /// Does nothing when `menu` is already active. `activeMenu` changes only when the target panel
    /// exists, so a missing panel keeps the old value.
    /// </summary>
    public void GoTo(MenuScenes menu)
    {
        if (activeMenu == menu)
        {
            return;
        }

        // The shared background is hidden only for the pre-load screen, which `Start` hides it
        // for, and it is restored for every other screen.
        if (menu != MenuScenes.Preload)
        {
            mobileBackground.SetActive(true);
        } 

        HideAll();

        desktopUI.SetActive(activeScreen == ScreenType.Desktop || activeScreen == ScreenType.Tablet);
        mobileUI.SetActive(activeScreen == ScreenType.Mobile);

        GameObject[] canvases = activeScreen == ScreenType.Mobile ? mobileMenus : desktopMenus;

        // In `Bradenex`, a request for Main is redirected to Data Entry until the player has
        // entered an email.
        if (Config.version == Version.Bradenex && menu == MenuScenes.Main && !Options.enteredEmail)
        {
            menu = MenuScenes.Data_Entry;
        }

        if (canvases[(int)menu] != null)
        {
            canvases[(int)menu].SetActive(true);
            activeMenu = menu;
        }

        Helpers.AddUIVersioningToChildren(canvases[(int)menu]);
        Helpers.AddButtonHelpers(canvases[(int)menu]);
    }

    /// <summary>
    /// Only `RENTEVAN` reads `mode`. Values other than the two listed leave `GameController.mode`
    /// unchanged. `startingGame` stops repeated presses from starting a second loading coroutine.
    /// </summary>
    public void StartGame(int mode)
    {
        if (Config.version == Version.RENTEVAN)
        {
            switch (mode)
            {
                case (int)GameModes.Normal:
                    GameController.mode = GameModes.Normal;
                    break;
                case (int)GameModes.Crossbar_Challenge:
                    GameController.mode = GameModes.Crossbar_Challenge;
                    break;
            }
        }

        if (!startingGame)
        {
            StartCoroutine(_StartGame());
            startingGame = true;
        }
    }

    IEnumerator _StartGame()
    {
        GoTo(MenuScenes.Loading);
        // Waits one frame at a time until no mobile panel is tweening, which includes the outgoing
        // panel's slide-off started by `GoTo`.
        while (isTweeningSomething)
        {
            yield return null;
        }

        // Game state is reset and the played counter is increased before the scene that each
        // edition uses is loaded.
        GameController.level = 0;
        Statistics.gamesPlayed++;
        Helpers.ResetEverything();
        SceneManager.LoadScene(Config.version == Version.RENTEVAN ? "Main" : "0");
    }
}
