// The scenes, built in code as Unity would load them: only the objects and components that the
// scripts look up or a job needs, with blank placeholders for meshes, clips and sprites, and each
// button wired to the handler that the scene would call.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

static class Scenes
{
    public static void Register()
    {
        // Main and the level names 0 to 3 all share the Game builder. It reads Config.version and
        // GameController.level as it runs, so one builder yields each variant.
        Add("Menu", Menu);
        Add("Main", Game);
        for (int level = 0; level < 4; level++)
        {
            Add(level.ToString(), Game);
        }
    }

    static void Add(string name, Action build)
    {
        Player.RegisterScene(name, () =>
        {
            // The scene name is printed before building, marking each load in the output.
            Console.WriteLine("scene " + name);
            build();
        });
    }

    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent);
        // New objects are active, so passing false hides one after it is parented; the screens and
        // in-game forms start this way.
        go.SetActive(active);
        return go;
    }

    static GameObject At(GameObject go, Vector3 position)
    {
        go.transform.position = position;
        return go;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        TextMeshProUGUI label = Make(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    static GameObject Button(string name, Transform parent, UnityAction click)
    {
        GameObject go = Make(name, parent);
        go.AddComponent<Button>().onClick.AddListener(click);
        // The label child repeats the button's name, so print on ".../Login/Text" shows Login.
        Text("Text", go.transform, name);
        return go;
    }

    static void Toggle(string name, Transform parent, bool on, UnityAction<bool> changed)
    {
        Toggle toggle = Make(name, parent).AddComponent<Toggle>();
        // isOn is set before the listener is attached, so the starting state never calls the
        // handler.
        toggle.isOn = on;
        toggle.onValueChanged.AddListener(changed);
    }

    /// <summary>A blank box of that size, as the placeholder for every mesh.</summary>
    static Mesh Box(Vector3 size)
    {
        var mesh = new Mesh();
        // Vertex i takes its x, y and z signs from bits 0, 1 and 2, giving eight corners centred
        // on the origin. For example, i = 5 (binary 101) with size (4, 8, 22.4) gives (2, -4,
        // 11.2).
        mesh.vertices = Enumerable.Range(0, 8).Select(i => Vector3.Scale(size, new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f))).ToArray();
        return mesh;
    }

    static GameObject Asset(GameObject go)
    {
        // Passes the object to Player.MakeAsset and returns it, so calls can nest.
        Player.MakeAsset(go);
        return go;
    }

    static void Camera()
    {
        GameObject camera = Make("Main Camera");
        // The MainCamera tag is what Unity's Camera.main looks up; Game also finds this object by
        // its name.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
    }

    static void Sound(GameObject go)
    {
        Sound sound = go.AddComponent<Sound>();
        // Builds one SoundClip per SoundClips value, each holding a single blank clip named after
        // the value; the two music clips are set separately.
        sound.clips = Enum.GetValues(typeof(SoundClips)).Cast<SoundClips>()
            .Select(type => new SoundClip { type = type, clips = new[] { new AudioClip(type.ToString()) } }).ToArray();
        sound.rentevanMusic = new AudioClip("RENTEVAN Music");
        sound.bradenexMusic = new AudioClip("Bradenex Music");
    }

    static Transform Screen(string name, Transform mobile, MainMenu menu, bool back = true)
    {
        GameObject screen = Make(name, mobile, false);
        // Pre-load is the only screen without a MenuObject. The back button, when asked for,
        // returns to Main.
        if (name != "Pre-load") screen.AddComponent<MenuObject>();
        if (back) Button("Back", screen.transform, () => menu.GoTo(MenuScenes.Main));
        return screen.transform;
    }

    static void Menu()
    {
        Camera();
        GameObject managers = Make("Menu Manager");
        MainMenu menu = managers.AddComponent<MainMenu>();
        Sound(managers);
        Make("Firebase").AddComponent<FirebaseController>();
        Make("Facebook").AddComponent<FacebookController>();

        Transform canvas = Make("Canvas").transform;
        Make("Desktop", canvas);
        Transform mobile = Make("Mobile", canvas).transform;
        Make("General", mobile);

        // The screens are created in the same order as the MenuScenes values, Main first and Data
        // Entry last.
        Transform main = Screen("Main", mobile, menu, false);
        main.gameObject.AddComponent<MenuUI>();
        Button("Login", main, menu.Login);
        Button("Login to Facebook", main, menu.Login);
        // These children are named after Version values, which Helpers.AddUIVersioningToChildren
        // keeps active only in the matching edition.
        Make("RENTEVAN", main).AddComponent<Image>().sprite = new Sprite("RENTEVAN logo");
        Make("Bradenex", main).AddComponent<Image>().sprite = new Sprite("Bradenex logo");
        foreach (MenuScenes screen in new[] { MenuScenes.Play, MenuScenes.How_to_play, MenuScenes.Statistics, MenuScenes.Options, MenuScenes.Leaderboard })
        {
            // Underscores become spaces, so How_to_play gives "How to play Button". Each foreach
            // pass has its own screen variable, so every lambda opens its own screen.
            Button(screen.ToString().Replace('_', ' ') + " Button", main, () => menu.GoTo(screen));
        }
        Button("Website", main, menu.LoadWebsite);

        Transform play = Screen("Play", mobile, menu);
        // StartGame takes an int, so the mode is cast.
        Button("Normal", play, () => menu.StartGame((int)GameModes.Normal));
        Button("Crossbar challenge", play, () => menu.StartGame((int)GameModes.Crossbar_Challenge));

        Transform howToPlay = Screen("How to play", mobile, menu);
        GameObject content = Make("Content", howToPlay);
        content.AddComponent<SetHeightOfChild>();
        TextMeshProUGUI rules = Text("Text", content.transform, "Swipe to shoot at the targets before the time runs out.");
        rules.gameObject.AddComponent<ChangeTextOnRENTEVAN>().replacementText = "Swipe to shoot.\\nMiss and you lose a life.";

        Screen("Arcade mode", mobile, menu);
        Screen("Challenge a friend", mobile, menu);

        Transform statistics = Screen("Statistics", mobile, menu);
        statistics.gameObject.AddComponent<StatisticsUI>();
        // Each row holds a label with the row's name and an empty Value text beside it.
        foreach (string row in new[] { "Games Played", "Shots Taken", "Goals", "Misses", "Best Score", "Time spent in game" })
        {
            Transform item = Make(row, statistics).transform;
            Text("Text", item, row);
            Text("Value", item);
        }

        Transform options = Screen("Options", mobile, menu);
        OptionsUI optionsUI = options.gameObject.AddComponent<OptionsUI>();
        // The slider sits at Options/Master Volume/Slider. The host's slide command sets its value
        // and calls SetMasterVolume through this listener.
        Make("Slider", Make("Master Volume", options).transform).AddComponent<Slider>().onValueChanged.AddListener(optionsUI.SetMasterVolume);
        Toggle("Analytics", options, false, optionsUI.OptOutOfAnalytics);

        Transform splash = Screen("Splash", mobile, menu, false);
        splash.gameObject.AddComponent<SplashAnimateIn>();
        Make("Logo", splash);
        Button("Continue", splash, () => menu.GoTo(MenuScenes.Main));

        Transform preload = Screen("Pre-load", mobile, menu, false);
        preload.gameObject.AddComponent<CanvasGroup>();
        preload.gameObject.AddComponent<MoveUpOnSwipe>();

        Transform loading = Screen("Loading", mobile, menu, false);
        loading.gameObject.AddComponent<CanvasGroup>();
        loading.gameObject.AddComponent<FadeIn>();

        Transform leaderboard = Screen("Leaderboard", mobile, menu);
        LeaderboardUI board = leaderboard.gameObject.AddComponent<LeaderboardUI>();
        // These toggles form three radio groups: period, audience and leaderboard type. Each
        // listener ignores the bool and calls its group's handler, and All Time, Everyone and
        // Freekick frenzy start on.
        Toggle("Daily", leaderboard, false, on => board.RadioButtons());
        Toggle("Weekly", leaderboard, false, on => board.RadioButtons());
        Toggle("All Time", leaderboard, true, on => board.RadioButtons());
        Toggle("Just friends", leaderboard, false, on => board.FriendsRadioButtons());
        Toggle("Everyone", leaderboard, true, on => board.FriendsRadioButtons());
        Toggle("Freekick frenzy", leaderboard, true, on => board.LeaderboardTypeRadioButtons());
        Toggle("Crossbar challenge", leaderboard, false, on => board.LeaderboardTypeRadioButtons());
        Transform data = Make("Data", leaderboard).transform;
        Text("Rank", data);
        Text("Name", data);
        Text("Score", data);

        Transform dataEntry = Screen("Data Entry", mobile, menu, false);
        DataEntryUI entry = dataEntry.gameObject.AddComponent<DataEntryUI>();
        Make("Name", dataEntry).AddComponent<InputField>();
        Make("Email", dataEntry).AddComponent<InputField>();
        // This toggle's listener does nothing.
        Toggle("Account Holder", dataEntry, false, on => { });
        // The form's own handler runs before the menu returns to Main.
        Button("Submit", dataEntry, () => { entry.Submit(); menu.GoTo(MenuScenes.Main); });
        Button("Skip", dataEntry, () => { entry.Skip(); menu.GoTo(MenuScenes.Main); });
    }

    static GameObject Ball(string name)
    {
        GameObject ball = Make(name);
        // Rigidbody is added before Ball, whose Awake reads it and also looks up Goal Posts, so
        // the posts must already exist when a ball is made.
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<Renderer>();
        ball.AddComponent<Trajectory>();
        ball.AddComponent<Ball>();
        ball.transform.position = new Vector3(39, 0, 0);
        // Looking at (79, 0, 0) turns the ball's forward along +x toward the goal line at the
        // posts' x, which Ball.Kick and Fly rely on.
        ball.transform.LookAt(new Vector3(79, 0, 0));
        return ball;
    }

    static Target Target(Vector3 position, int worth)
    {
        // Each target is a parent named by its worth, holding a Ping renderer and a tagged Target
        // child. The child's unit box scaled by 4 makes a 4-unit cube.
        Transform parent = At(Make("Target " + worth), position).transform;
        At(Make("Ping", parent), position).AddComponent<Renderer>();
        GameObject child = At(Make("Target", parent), position);
        child.tag = "Target";
        child.transform.localScale = Vector3.one * 4;
        child.AddComponent<MeshFilter>().mesh = Box(Vector3.one);
        Target target = child.AddComponent<Target>();
        target.worth = worth;
        return target;
    }

    static GameObject Flap(string name, RotateAxis axis)
    {
        GameObject flap = Asset(Make(name));
        flap.tag = "Flap";
        Flap script = flap.AddComponent<Flap>();
        script.axis = axis;
        // Each flap is a tagged asset whose Flap opens to 90 on its given axis.
        script.openVal = 90;
        return flap;
    }

    static void Game()
    {
        // The edition is read once, so changing it later does not alter this built scene.
        bool rentevan = Config.version == Version.RENTEVAN;
        Camera();
        GameObject camera = GameObject.Find("Main Camera");
        // CameraControl records this position as its start in Start, so it must be set before any
        // frame runs.
        camera.transform.position = new Vector3(55, 20, 35);
        camera.AddComponent<CameraControl>();

        Engine engine = Make("Engine").AddComponent<Engine>();
        GameController game = Make("GameController").AddComponent<GameController>();
        Sound(Make("Sound"));

        // The posts mark the goal line at x 79. The goal's box, centred at x 81 and 4 deep, spans
        // x 79 to 83, is 8 high and is 22.4 wide, twice Ball's default goalHalfWidth of 11.2.
        At(Make("Goal Posts"), new Vector3(79, 0, 0));
        GameObject net = At(Make("Goal"), new Vector3(81, 0, 0));
        net.AddComponent<MeshFilter>().mesh = Box(new Vector3(4, 8, 22.4f));
        net.AddComponent<Skew>();
        Ball("Ball");

        if (rentevan)
        {
            // The keeper stands one unit before the goal line.
            GameObject keeper = At(Make("Goalkeeper"), new Vector3(78, -0.5f, 0));
            keeper.AddComponent<Goalkeeper>();
            Make("Model", keeper.transform).AddComponent<Animator>();
            Make("holdings advert 01").AddComponent<Renderer>();

            GameObject box = Asset(Make("Box"));
            box.AddComponent<MeshFilter>().mesh = Box(new Vector3(1.5f, 1.5f, 1.5f));
            // One box is the only entry of boxPrefabs.
            game.boxPrefabs = new[] { box.transform };
            game.crossbarFlap = Flap("Crossbar Flap", RotateAxis.X).transform;
            game.lPostFlap = Flap("Left Post Flap", RotateAxis.Y).transform;
            game.rPostFlap = Flap("Right Post Flap", RotateAxis.Y).transform;
        }
        else
        {
            engine.ballPrefab = Asset(Ball("Ball Template")).transform;
            // Worth 1 sits centred at height 3; worths 2 and 3 sit at height 6, 8 units to either
            // side.
            Target[] targets =
            {
                Target(new Vector3(79, 3, 0), 1),
                Target(new Vector3(79, 6, 8), 2),
                Target(new Vector3(79, 6, -8), 3)
            };
            // Valves exist only when GameController.level is 3 at build time, one at each target's
            // position, opening to 90.
            if (GameController.level == 3)
            {
                foreach (Target target in targets)
                {
                    GameObject valve = At(Make("Valve " + target.worth), target.transform.position);
                    ValveController controller = valve.AddComponent<ValveController>();
                    controller.collider = valve.AddComponent<Collider>();
                    controller.target = target;
                    controller.to = 90;
                }
            }
        }

        Transform canvas = Make("Canvas").transform;
        Transform forms = Make("Forms", canvas).transform;
        Transform menu = Make("Menu", forms, false).transform;
        Button("Resume", menu, engine.CloseMenu);
        Button("Restart", menu, engine.Restart);
        Button("Main menu", menu, engine.BackToMenu);
        // This Share button lies under a RENTEVAN object, so versioning can hide it in the other
        // edition; End game's Share has no such parent.
        Button("Share", Make("RENTEVAN", menu).transform, engine.FBShare);

        Transform endGame = Make("End game", forms, false).transform;
        Text("Text", Make("Padder", Make("Panel", endGame).transform).transform);
        Button("Share", endGame, engine.FBShare);
        Button("Restart", endGame, engine.Restart);
        Button("Main menu", endGame, engine.BackToMenu);

        Transform nextLevel = Make("Next level", forms, false).transform;
        Text("Text", Make("Padder", Make("Panel", nextLevel).transform).transform);
        Button("Next", nextLevel, engine.NextLevel);
        Button("Main menu", nextLevel, engine.BackToMenu);

        GameObject hud = Make("HUD", canvas);
        Transform elements = Make("Text Elements", hud.transform).transform;
        Text("Value", Make("Score", elements).transform);
        // Text returns the label, so Time's Value sits under the Time text itself, at Text
        // Elements/Time/Value.
        Text("Value", Text("Time", elements, "Time").transform);
        Transform lives = Make("Lives", elements).transform;
        Text("Value", lives);
        // Three life images, named 1 to 3, sit under Lives beside its Value text.
        for (int life = 1; life <= 3; life++)
        {
            Make(life.ToString(), lives).AddComponent<Image>().sprite = new Sprite("Life");
        }
        IngameUI ingameUI = hud.AddComponent<IngameUI>();
        // AnimationEvents looks up Text Elements/Score/Value in Awake, so the HUD's text children
        // must exist before it is added.
        hud.AddComponent<AnimationEvents>();
        Transform buttons = Make("Buttons", hud.transform).transform;
        Button("Skip", buttons, ingameUI.Skip);
        Button("Pause", buttons, engine.OpenMenu);

        GameObject popup = Make("Popup", canvas);
        popup.AddComponent<Image>();
        // Builds one PopupContainer per Popups value, its sprite named after the value.
        popup.AddComponent<Popup>().popups = Enum.GetValues(typeof(Popups)).Cast<Popups>()
            .Select(type => new PopupContainer { type = type, sprite = new Sprite(type.ToString()) }).ToArray();
        GameObject scoreTemplate = Make("ScoreTemplate", canvas);
        scoreTemplate.AddComponent<TextMeshProUGUI>();
        scoreTemplate.AddComponent<StickToWorldPos>();
    }
}
