// The start: it plays the engine's part. It registers the game's scenes in build order, builds each
// in code with the objects and wiring its scripts use, then reads commands, one a line, and runs a
// frame after each (see README.md).
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Each input line runs as one command followed by its frames, until the game quits or input
    /// ends.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                // Scripts are reached through SendMessage's reflective Invoke, which wraps their
                // exceptions in TargetInvocationException, so the inner exception holds the
                // script's own message.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
    }

    /// <summary>
    /// Reset clears objects, scenes, prefs and time, so Start can run again, as each test does. The
    /// scenes must be added before Load, because their list index is the build index that
    /// Application.loadedLevel reports.
    /// </summary>
    public static void Start()
    {
        Engine.Reset();
        Engine.AddScene("MainMenu", MainMenu);
        Engine.AddScene("SceneSelection", SceneSelection);
        Engine.AddScene("LevelSelection", LevelSelection);
        // The same builder is registered a second time, so a second index and name lead to an
        // identical scene.
        Engine.AddScene("LevelSelection2", LevelSelection);
        // These builders only request a load. Load clears pending before building, so the request
        // survives, and the next Frame loads the named scene.
        Engine.AddScene("LoadingScene 4", () => Application.LoadLevel("CityScene"));
        Engine.AddScene("LoadingScene 5", () => Application.LoadLevel("MilitaryScene"));
        Engine.AddScene("CityScene", Level);
        Engine.AddScene("MilitaryScene", Level);
        // Load builds scene 0 and wakes it (Awake, OnEnable); the Frame then runs Start and the
        // first Update before any command is read.
        Engine.Load(0);
        Engine.Frame();
    }

    /// <summary>
    /// Commands are split on single spaces. The second word is looked up with GameObject.Find,
    /// which sees only active objects, so a hidden or unknown name gives null and the command then
    /// throws.
    /// </summary>
    public static void Run(string line)
    {
        var word = line.Split(' ');
        var target = word.Length > 1 ? GameObject.Find(word[1]) : null;
        switch (word[0])
        {
            case "call":
                // Locked returns false for a target without a Selectable, so a message to a plain
                // object goes through.
                if (Locked(target.GetComponent<Selectable>()))
                    Console.WriteLine(word[1] + " is locked");
                else
                    target.SendMessage(word[2], word.Length > 3 ? Argument(word[3]) : null);
                break;
            case "toggle":
                // XOR with true flips the value, and the stub Toggle calls its listeners on every
                // change.
                target.GetComponent<Toggle>().isOn ^= true;
                break;
            case "scroll":
                // InvariantCulture makes "0.75" parse the same under any locale.
                target.GetComponent<Scrollbar>().value = float.Parse(word[2], CultureInfo.InvariantCulture);
                break;
            case "click":
                // Every click handler on the object gets its own empty event.
                foreach (var handler in target.GetComponents<IPointerClickHandler>())
                    handler.OnPointerClick(new PointerEventData());
                break;
            case "key":
                // Enum.Parse throws on a name that is not a KeyCode. The key stays pressed until
                // the frames below clear it, so GetKeyDown sees it during those frames.
                Engine.Press((KeyCode)Enum.Parse(typeof(KeyCode), word[1]));
                break;
            case "wait":
                // A frame is 0.02 s, 50 a second. The loop starts at 1 and runs round(50 * s) - 1
                // frames, and the frame loop at the end adds at least one more; for "wait 2.5"
                // that is 124 + 1 = 125 frames. With timeScale 0 the frames still run but add no
                // game time.
                for (int i = 1; i < Math.Round(double.Parse(word[1], CultureInfo.InvariantCulture) * 50); i++)
                    Engine.Frame();
                break;
            case "look":
                Look();
                break;
            case "prefs":
                // These keys are printed in a fixed order, and an unset key prints 0.
                foreach (var key in new[] { "Sound", "Soundfirst", "Scene", "Level_", "Scene_1_Level_Complete_", "Scene_2_Level_Complete_", "GunPurchased", "EquipedWeapon" })
                    Console.WriteLine(key + " " + PlayerPrefs.GetInt(key));
                Console.WriteLine("Totalscore " + PlayerPrefs.GetFloat("Totalscore"));
                break;
            default:
                Console.WriteLine("commands: call, toggle, scroll, click, key, wait, look, prefs");
                break;
        }
        // Frame returns true when it loaded a scene, so frames run until one loads nothing; a
        // loading scene's own request is carried into the next scene before the next command.
        while (Engine.Frame()) { }
    }

    // A disabled or not interactable button neither shows as clickable nor takes a click.
    static bool Locked(Selectable button)
    {
        // A null or destroyed button converts to false, so it never counts as locked.
        return button && !(button.enabled && button.interactable);
    }

    static object Argument(string text)
    {
        float number;
        // Integers are tried first, so "9" becomes an int and "0.5" a float. Any other text stays
        // a string, and SendMessage later converts the value to the parameter's type.
        if (int.TryParse(text, out int whole))
            return whole;
        if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            return number;
        return text;
    }

    static void Look()
    {
        // The scene is printed as its build index and registered name, then each active object
        // follows in creation order.
        Console.WriteLine("scene " + Application.loadedLevel + " " + Application.loadedLevelName);
        foreach (var o in Engine.objects.Where(o => o.activeInHierarchy))
        {
            var seen = o.name;
            // The first matching arm wins. An enabled Text prints its text and a disabled one
            // falls to the "hidden" arm. A Toggle shows on or off and never "locked". A Button
            // prints "locked" only when Locked is true, and otherwise adds nothing.
            foreach (var c in o.GetComponents<Component>())
                seen += c switch
                {
                    Text t when t.enabled => " \"" + t.text + "\"",
                    Toggle t => t.isOn ? " on" : " off",
                    Scrollbar s => " value " + s.value,
                    Selectable s when Locked(s) => " locked",
                    Text or Image or Canvas => ((Behaviour)c).enabled ? "" : " hidden",
                    Animation a when a.playing != null => " playing " + a.playing,
                    AudioSource a when a.isPlaying => " plays " + a.clip.name + (a.loop ? " looped" : ""),
                    _ => ""
                };
            // The position is printed only when it is away from the origin.
            if (Vector3.Distance(o.transform.position, Vector3.zero) > 0)
                seen += " at " + o.transform.position;
            Console.WriteLine(seen);
        }
    }

    // Scene building: objects in order, a parent, active or not.
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        // The constructor registers the object in Engine.objects. The parent is set before
        // SetActive so activeInHierarchy sees it. The stub's parent setter uses its value, so the
        // setter is skipped when no parent is given. While Load builds a scene, SetActive wakes
        // nothing, and Load wakes the new roots afterwards.
        var o = new GameObject(name);
        if (parent)
            o.transform.parent = parent.transform;
        o.SetActive(active);
        return o;
    }

    static GameObject At(string name, float x, float y, float z, GameObject parent = null)
    {
        // The stub keeps world positions only, so a child's coordinates here are not offsets from
        // its parent.
        var o = Obj(name, parent);
        o.transform.position = new Vector3(x, y, z);
        return o;
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component, new()
    {
        return Obj(name, parent).AddComponent<T>();
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>
    /// The Image is added before the Button, so Selectable.image finds it.
    /// </summary>
    static Button Btn(string name, GameObject parent)
    {
        var o = Obj(name, parent);
        o.AddComponent<Image>();
        return o.AddComponent<Button>();
    }

    // Every clip is blank: a name and a length.
    static AudioClip Clip(string name, float length = 1)
    {
        // Both the name and the length are plain fields; nothing here plays any audio.
        return new AudioClip { name = name, length = length };
    }

    static GameController Manager()
    {
        // Every scene builds its own GameManager, because Load destroys the old scene's objects
        // that DontDestroyOnLoad has not kept.
        var manager = Add<GameController>("GameManager");
        manager.ClickBtn = Clip("Click");
        manager.DieSound = Clip("Die");
        return manager;
    }

    static void MainMenu()
    {
        var manager = Manager();
        var main = Obj("MainMenu");
        var toggle = Add<Toggle>("SoundToggle", main);
        var shop = Obj("Shop");
        manager.menu = new[] { main, shop };
        manager.sound = toggle;
        // Only the third slot is filled, with the ExitPanel that starts hidden.
        manager.Panel = new[] { null, null, Obj("ExitPanel", null, false) };

        var music = Obj("Sound");
        music.AddComponent<AudioSource>();
        var control = music.AddComponent<MultipleSoundControl>();
        control.Sounds = new[] { Clip("Intro", 5), Clip("Theme", 60) };
        control.sounds = toggle;
        // The one toggle drives both the manager's sound setting and the menu music, in that
        // order.
        toggle.onValueChanged.AddListener(on => { manager.ToggleSound(); control.ToggleSound(); });

        var weapons = shop.AddComponent<WeaponShop>();
        // Five guns each get their own five buttons, stored at the gun's index in each array.
        weapons.guns = new GameObject[5];
        weapons.Buy = new Button[5];
        weapons.Lock = new Button[5];
        weapons.UnLock = new Button[5];
        weapons.equip = new Button[5];
        weapons.equiped = new Button[5];
        for (int i = 0; i < 5; i++)
        {
            // Only gun 0 starts active; the rest are shown as the shop pages through them.
            var gun = weapons.guns[i] = Obj("Gun" + i, shop, i == 0);
            weapons.Buy[i] = Btn("Buy" + i, gun);
            weapons.Lock[i] = Btn("Lock" + i, gun);
            weapons.UnLock[i] = Btn("UnLock" + i, gun);
            weapons.equip[i] = Btn("Equip" + i, gun);
            weapons.equiped[i] = Btn("Equiped" + i, gun);
            // At first only the Buy and Lock images show on each gun; UnLock, Equip and Equiped
            // are switched off.
            foreach (var hidden in new[] { weapons.UnLock[i], weapons.equip[i], weapons.equiped[i] })
                hidden.image.enabled = false;
        }
        weapons.next = Btn("Next", shop);
        weapons.prev = Btn("Prev", shop);
        weapons.CurrentScore = Label("CurrentScore", shop);
        weapons.RequiredScore = Label("RequiredScore", shop);
        weapons.message = Label("Message", shop, "Not enough score").gameObject;
        weapons.ClickBtn = manager.ClickBtn;
    }

    static void SceneSelection()
    {
        var manager = Manager();
        var maps = Add<SceneManager>("Maps", Obj("SceneSelection"));
        // Both maps start hidden under Maps.
        maps.Scene = new[] { Obj("City", maps.gameObject, false), Obj("Military", maps.gameObject, false) };
        maps.next = Btn("Next", maps.gameObject);
        maps.prev = Btn("Prev", maps.gameObject);
        maps.ClickBtn = manager.ClickBtn;
    }

    static void LevelSelection()
    {
        var manager = Manager();
        Add<GoogleMobileAdsDemoScript>("Admob");
        var panel = Obj("LevelSelection");
        // The buttons are named "1" to "10", so commands can find a level button by its number.
        for (int i = 1; i <= 10; i++)
            Btn(i.ToString(), panel).gameObject.AddComponent<levelSelection>().ClickBtn = manager.ClickBtn;
    }

    // CityScene and MilitaryScene: the HUD, the panels, the player, the level groups with their
    // soldiers, a helicopter and the level's music.
    static void Level()
    {
        var manager = Manager();
        var hood = Obj("Hood");
        manager.hood = hood.AddComponent<Canvas>();
        manager.myTime = Label("Time", hood);
        manager.Score = Label("Score", hood);
        manager.Timeup = Label("Timeup", hood, "Time's UP");
        // Ten health images start hidden under the HUD.
        manager.health = Enumerable.Range(0, 10).Select(i => Obj("Health" + i, hood, false)).ToArray();
        var up = Obj("LevelUpPanel", null, false);
        manager.LevelTime = Label("LevelTime", up);
        manager.levelscr = Label("LevelScore", up);
        manager.levelshoot = Label("LevelKills", up);
        var over = Obj("GameOverPanel", null, false);
        manager.OverTime = Label("OverTime", over);
        manager.overscr = Label("OverScore", over);
        manager.overshoot = Label("OverKills", over);
        manager.Panel = new[] { up, over };
        manager.GamePause = Obj("PausePanel", null, false);
        manager.ad_mob = Add<GoogleMobileAdsDemoScript>("Admob").gameObject;
        // Spawn1 and Spawn2 sit at z = -20 and z = 20, so the player's z shows which one was used.
        manager.PlayerPos = new[] { At("Spawn1", 0, 0, -20), At("Spawn2", 0, 0, 20) };
        var player = Add<InputControl>("Player").gameObject;
        // The tag lets FindWithTag locate the player.
        player.tag = "Player";
        manager.player = player.transform;
        // Ten level groups start hidden, and only the first two get a soldier below.
        manager.levels = Enumerable.Range(1, 10).Select(i => Obj("Level" + i, null, false)).ToArray();

        var patrol = Soldier(manager.levels[0]).AddComponent<WayPoint>();
        patrol.Points = new[] { At("Point1", 10, 0, 5), At("Point2", 10, 0, -5) };
        patrol.stop = 0.5f;
        // Child 0 of a soldier is Muzzle, as Soldier creates it first.
        patrol.canon = patrol.transform.GetChild(0).gameObject;
        patrol.EnemyFire = Clip("EnemyFire");
        var guard = Soldier(manager.levels[1]).AddComponent<FixPoint>();
        guard.canon = guard.transform.GetChild(0).gameObject;
        guard.EnemyFire = patrol.EnemyFire;

        var heli = At("Helicopter", 0, 20, -40).AddComponent<heliAI>();
        heli.heli = heli.transform;
        heli.destination = new[] { At("Destination1", 0, 20, 40), At("Destination2", 60, 20, 0) };
        heli.stop = 5;
        heli.Cannon = Obj("Cannon", heli.gameObject);

        var cameras = Add<CameraSwitch>("CameraSwitch", hood);
        // Only the first camera starts active.
        cameras.objects = new[] { Obj("PlayerCamera"), Obj("HeliCamera", null, false), Obj("TopCamera", null, false) };
        cameras.text = Label("CameraName", hood);
        var objective = Add<TextTyper>("Objective");
        // The three objective images start hidden under Objective.
        objective.images = Enumerable.Range(1, 3).Select(i => Obj("Objective" + i, objective.gameObject, false)).ToArray();
        Btn("LevelReset", hood).gameObject.AddComponent<LevelReset>();
        Add<UnitySampleAssets.CrossPlatformInput.InputAxisScrollbar>("Steer", hood).axis = "Horizontal";

        var music = Obj("Sound");
        var source = music.AddComponent<AudioSource>();
        source.clip = Clip("Battle", 60);
        source.loop = true;
        music.AddComponent<SoundControl>();
    }

    // A soldier: a muzzle flash, a rifle and a body that plays the animations.
    static GameObject Soldier(GameObject level)
    {
        // The children's order matters: GetChild(0) is Muzzle, used as the soldier's canon, and
        // GetChild(2) is Body, which holds the Animation.
        var soldier = At("SoldierNPC", 10, 0, 0, level);
        Obj("Muzzle", soldier);
        Obj("Rifle", soldier);
        Obj("Body", soldier).AddComponent<Animation>();
        return soldier;
    }
}
