// The example host: it does what the engine's editor and player do for the game's scripts. It builds the
// scenes in code with plain working inspector values (the engine's scene files are not written), runs the frames
// through the engine stand-in in stubs/, and reads the commands that README.md lists.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Keeps the number of the loaded level and, in a game level, its Main; Run turns one text command
/// into input changes or frames, and Frames rebuilds the scene whenever a frame asks for another
/// level.
/// </summary>
public class Host
{
    /// <summary>
    /// Each Engine.Tick advances Time.time by FrameTime, so "frames 50" is one second of game time;
    /// PinYaw is the yaw every pin gets, standing or toppled.
    /// </summary>
    const float FrameTime = 0.02f, PinYaw = 203;

    // The opening formation, pins 1 to 12 as x and row; rows from the front: 1 2, 3 10 4, 5 11 12 6, 7 9 8.
    static readonly float[,] Formation =
        { { -0.15f, 0 }, { 0.15f, 0 }, { -0.3f, 1 }, { 0.3f, 1 }, { -0.45f, 2 }, { 0.45f, 2 }, { -0.3f, 3 }, { 0.3f, 3 }, { 0, 3 }, { 0, 1 }, { -0.15f, 2 }, { 0.15f, 2 } };

    int level;
    bool quit;
    /// <summary>
    /// Null outside levels 1 and 3, which Show checks before reading any game state.
    /// </summary>
    Main main;

    public Host()
    {
        // Makes float.Parse on command arguments and the numbers Show prints use '.' whatever the
        // machine's locale is.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Screen.width = 1024;
        Screen.height = 768;
        Application.quit = false;
        // Level 0 is the menu, so the host starts there, as a player would.
        Load(0);
    }

    /// <summary>Runs one command line; false once the game has quit.</summary>
    public bool Run(string line)
    {
        // Text after '#' is dropped, so "frames 10 # wait" runs "frames 10" and a line holding
        // only a comment does nothing.
        line = line.Split('#')[0].Trim();
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and every line after the quit do nothing, and the result stays false from
        // then on.
        if (quit || w.Length == 0)
            return !quit;
        switch (w[0])
        {
            // A missing or malformed argument throws out of Run; nothing here catches it.
            case "frames": Frames(int.Parse(w[1])); break;
            case "mouse": Mouse(w); break;
            // Input.SetKey records a key-down edge only when the key was not already held, so a
            // second "press" of the same key does not count as a new press.
            case "press": Input.SetKey(Enum.Parse<KeyCode>(w[1], true), true); break;
            case "release": Input.SetKey(Enum.Parse<KeyCode>(w[1], true), false); break;
            case "tap": Tap(Enum.Parse<KeyCode>(w[1], true)); break;
            // The mouse is moved first so that GUI.Button sees the left-button edge at the new
            // position in the frame Tap runs.
            case "click": Mouse(w); Tap(KeyCode.Mouse0); break;
            // Substring(4) drops the word "type" but keeps inner spaces, and a written \b becomes
            // a backspace, which TextField treats as a delete: "type ab\b" leaves "a" added to the
            // field that has the keyboard. Input.EndFrame empties the string, so only the next
            // frame sees it.
            case "type": Input.inputString = line.Substring(4).Trim().Replace("\\b", "\b"); break;
            // Every word between the first and the last forms the axis name, so "axis Mouse X 2"
            // sets "Mouse X" to 2 until it is set again.
            case "axis": Input.SetAxis(string.Join(" ", w[1..^1]), float.Parse(w[^1])); break;
            // "topple 7" finds "Pin7"; a number with no such pin gives null from Find and then
            // throws.
            case "topple": Topple(GameObject.Find("Pin" + w[1]).transform); break;
            case "hit": Hit(GameObject.Find(w[1]), GameObject.Find(w[2]), float.Parse(w[3])); break;
            case "show": Show(); break;
            default: Console.WriteLine("unknown command " + w[0]); break;
        }
        return !quit;
    }

    void Frames(int count)
    {
        for (int i = 0; i < count && !quit; i++)
        {
            Engine.Tick(FrameTime);
            // The check follows each tick, so a load asked for during one frame is built before
            // the next, and the frames still to run play in the new level.
            if (Application.quit)
            {
                Console.WriteLine("quit");
                quit = true;
            }
            else if (Application.levelToLoad >= 0)
                Load(Application.levelToLoad);
        }
    }

    void Tap(KeyCode key)
    {
        // The press and the release each get a frame of their own, because Input.EndFrame clears
        // the down and up edges after every tick.
        Input.SetKey(key, true);
        Frames(1);
        Input.SetKey(key, false);
        Frames(1);
    }

    /// <summary>
    /// Commands give y from the top, as GUI positions do, while Input.mousePosition counts from the
    /// bottom: "mouse 100 68" at height 768 gives (100, 700), and GUI.Clicked turns it back.
    /// </summary>
    static void Mouse(string[] w) => Input.mousePosition = new Vector3(float.Parse(w[1]), Screen.height - float.Parse(w[2]), 0);

    /// <summary>Lays the pin on its side on the ground where it stands, as the engine's physics would after a hit.</summary>
    static void Topple(Transform pin)
    {
        Vector3 p = pin.position;
        // With a pitch of 90 the box's local z runs vertically, so half of size.z (0.1 for a pin)
        // puts the box's lower face at y 0, the top of the ground.
        p.y = pin.gameObject.GetComponent<Collider>().size.z / 2;
        pin.rotation = Quaternion.Euler(90, PinYaw, 0);
        pin.position = p;
    }

    static void Hit(GameObject a, GameObject b, float speed)
    {
        // Each side gets the other's collider and an opposite relative velocity along x.
        a.SendMessage("OnCollisionEnter", new Collision(b.GetComponent<Collider>(), new Vector3(speed, 0, 0)));
        b.SendMessage("OnCollisionEnter", new Collision(a.GetComponent<Collider>(), new Vector3(-speed, 0, 0)));
        // Sounds that the collision handlers start are printed at once instead of at the end of
        // the next frame.
        AudioSource.Mix();
    }

    void Show()
    {
        Console.WriteLine($"level {level}" + (main != null ? " step " + main.step : ""));
        if (main != null)
        {
            for (int i = 0; main.playerName != null && i < main.playerAmount; i++)
            {
                string cells = "";
                // Only the rightmost roundCount columns are printed: with scoreBoardCols 10 and
                // roundCount 3 they are columns 7 to 9.
                for (int j = Math.Max(0, main.scoreBoardCols - main.roundCount); j < main.scoreBoardCols; j++)
                    cells += " " + main.playerScore[j, i] switch { -1 => "-", 0 => "X", int v => v.ToString() };
                Console.WriteLine($"{main.playerName[i]} {(main.playerActive[i] ? "in" : "out")}:{cells}");
            }
            Transform player = main.transform, stick = GameObject.Find("Moelkky").transform;
            Vector3 f = player.forward;
            // The yaw comes from forward: (1,0,0) gives atan2(1,0), that is 90, and (0,0,-1) gives
            // 180; adding 360 before the modulo keeps it between 0 and 360.
            Console.WriteLine($"player at {Text(player.position, "0.00")} facing {(Math.Atan2(f.x, f.z) * 180 / Math.PI + 360) % 360:0}");
            Console.WriteLine($"camera z {GameObject.Find("Main Camera").transform.localPosition.z:0.00}");
            Rigidbody body = stick.gameObject.GetComponent<Rigidbody>();
            Quaternion turn = stick.localRotation;
            // 2·atan2(z, w) is the angle of a rotation about z alone: z = sin 45° and w = cos 45°
            // give 90.
            Console.WriteLine($"stick opacity {stick.gameObject.GetComponent<Renderer>().material.color.a:0.00} turn {2 * Math.Atan2(turn.z, turn.w) * 180 / Math.PI:0}"
                + $" force {Text(body.force, "0")} torque {Text(body.torque, "0")}");
            string fallen = "", blinking = "";
            // Children are walked in the order they were added, so pin numbers come out in build
            // order.
            foreach (PinMovement pin in GameObject.Find("Pins").GetComponentsInChildren(typeof(PinMovement)))
            {
                fallen += pin.Fallen() ? " " + pin.score : "";
                // A pin counts as blinking only when its colour equals pinBlinkColor exactly.
                blinking += pin.gameObject.GetComponent<Renderer>().material.color.Equals(main.pinBlinkColor) ? " " + pin.score : "";
            }
            Console.WriteLine($"pins fallen:{fallen}; blinking:{blinking}");
        }
        // GUI.drawn is cleared at the start of every frame's OnGUI pass, so this lists the calls
        // of the last frame run.
        foreach (string d in GUI.drawn)
            Console.WriteLine("  " + d);
    }

    static string Text(Vector3 v, string format) => $"{v.x.ToString(format)},{v.y.ToString(format)},{v.z.ToString(format)}";

    void Load(int n)
    {
        Engine.Clear();
        // Resets the request so that Frames does not load the same level again on the next frame.
        Application.levelToLoad = -1;
        level = n;
        main = null;
        // Level 0 is the menu and level 2 the instructions; every other number builds the game,
        // hidden only for 3.
        if (n == 0)
        {
            GUIMenu menu = Set(new GameObject("Menu").AddComponent<GUIMenu>(),
                "buttonWidth=0.3 buttonHeight=0.1 y1=0.35 y2=0.5 y3=0.65 hideX=0.95 hideY=0.95 hideWidth=0.05 hideHeight=0.05");
            // 358.4 is (1024 − 0.3·1024) / 2, which centres a button 0.3 of the screen wide on the
            // 1024-pixel screen.
            menu.rect1.x = menu.rect2.x = menu.rect3.x = 358.4f;
        }
        else if (n == 2)
            Set(new GameObject("Instructions").AddComponent<GUInstructions>(), "buttonY=0.9 buttonWidth=0.2 buttonHeight=0.1");
        else
            BuildGame(n == 3);
        Console.WriteLine("level " + n);
    }

    /// <summary>Level 1, the game; level 3 is the same with Main.test on and choosePlayerAmount off.</summary>
    void BuildGame(bool hidden)
    {
        GameObject player = new GameObject("Player");
        player.transform.position = new Vector3(0, 0.5f, 0);
        main = Set(player.AddComponent<Main>(), "maxPlayers=6 scoreBoardCols=10 checkFallenInterval=0.5 pushPowerMax=100 pushPowerTrigger=20"
            + " throwFactor=30 throwAddend=500 pushRise=10 pushFall=5");
        main.test = hidden;
        main.choosePlayerAmount = !hidden;
        main.pinBlinkColor = new Color(1, 0.2f, 0.2f, 1);
        Set(player.AddComponent<PlayerMovement>(), "restrictToPlayerArea=true moveSpeedSide=0.05 moveSpeedForward=0.05 xMin=-1.5 xMax=1.5 zMin=-2 zMax=1");
        main.mouseLook = player.AddComponent<MouseLook>();
        main.mouseLook.sensitivityX = 5;

        // The camera sits 3 units behind the player, matching realOffset -3 in the CameraZoom
        // values.
        GameObject camera = Child("Main Camera", player, new Vector3(0, 0, -3));
        CameraZoom zoom = Set(camera.AddComponent<CameraZoom>(), "realOffset=-3 maxZoom=4 zoomSpeed=20 zoomFollowSpeed=10 distance=0.5");
        zoom.cam = camera.transform;
        zoom.player = player.transform;
        GUIScript ui = main.ui = Set(camera.AddComponent<GUIScript>(), "pushOffsetX=0.95 pushOffsetY=0.9 sizeSmall=24 sizeBig=48"
            + " startHeight=0.1 startWidth=0.2 backHeight=0.1 backWidth=0.2 startY=0.8 backY=0.05 upDownHeight=0.08 upDownWidth=0.06"
            + " upY=0.3 downY=0.55 upX=0.1 downX=0.1 numX=0.12 numY=0 namesX=0.35 namesY=0.2 namesDist=0.1 namesWidth=0.3"
            + " namesHeight=0.08 maxNameLength=10 textY=0.02 drawCrossHair=true displayIcons=true scoreDistX=0.06 scoreDistY=0.07"
            + " scoreOffsetX=0.25 scoreOffsetY=0.2 goY=0.85 goScaleX=1 goScaleY=0.5 smallScoreX=0.3 smallScoreY=0.08"
            + " msgWidth=0.4 msgHeight=0.1 msgY=0.3 winY1=0.4 winY2=0.55 winFontScale=1.5");
        ui.main = main;
        ui.zoom = zoom;
        ui.myStyle = new GUIStyle();
        ui.red = new Color(0.8f, 0.1f, 0.1f, 1);
        ui.lightBrown = new Color(0.7f, 0.5f, 0.3f, 1);
        ui.outColor = new Color(0.5f, 0.5f, 0.5f, 1);
        ui.white = Color.white;
        ui.green = new Color(0.1f, 0.7f, 0.1f, 1);
        Set(camera.AddComponent<GUIEscape>(), "y=0.6 buttonY=0.5 buttonX=0.02 scaleButtonX=0.75 scaleButtonY=0.5").main = main;

        // The stick sits at the player's origin and, being a child, moves and turns with the
        // player.
        GameObject stick = Child("Moelkky", player, Vector3.zero);
        stick.tag = "moelkky";
        MoelkkyMovement moelkky = Set(stick.AddComponent<MoelkkyMovement>(),
            "turnSpeed=3 throwAngle=0.3 fadeValue=0.3 fadeSpeed=2 spinMin=50 spinFactor=0.5 spinRandom=0.2");
        moelkky.main = main;
        Body(stick, Vector3.zero, new Vector3(0.1f, 0.1f, 0.5f));
        stick.AddComponent<AudioSource>();

        GameObject checker = Child("PinChecker", player, Vector3.zero);
        // The trigger box is centred 4 ahead and is 8 long, so it spans local z 0 to 8 and covers
        // the pins at z 4 to 4.78 while the player stands at the origin.
        Box(checker, new Vector3(0, 0, 4), new Vector3(0.5f, 1, 8)).isTrigger = true;
        moelkky.pinChecker = checker.AddComponent<PinChecker>();

        GameObject pins = new GameObject("Pins");
        for (int i = 1; i <= 12; i++)
        {
            // Rows are 0.26 apart from z 4: a pin in row 3 stands at z 4.78.
            GameObject pin = Child("Pin" + i, pins, new Vector3(Formation[i - 1, 0], 0, 4 + 0.26f * Formation[i - 1, 1]));
            pin.tag = "pin";
            pin.transform.rotation = Quaternion.Euler(0, PinYaw, 0);
            Set(pin.AddComponent<PinMovement>(), "tolerance=0.05").score = i;
            // A box 1 tall centred 0.5 up spans y 0 to 1, so a standing pin rests on the ground.
            Body(pin, new Vector3(0, 0.5f, 0), new Vector3(0.2f, 1, 0.2f));
        }
        // The ground box's top face is at y 0, the height every pin stands on.
        Box(new GameObject("Ground"), new Vector3(0, -0.5f, 0), new Vector3(40, 1, 40));
    }

    static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        GameObject o = new GameObject(name);
        // The parent is set first because setting it keeps the world position; the localPosition
        // set next is then relative to the parent.
        o.transform.parent = parent.transform;
        o.transform.localPosition = localPosition;
        return o;
    }

    static Collider Box(GameObject o, Vector3 center, Vector3 size)
    {
        Collider c = o.AddComponent<Collider>();
        c.center = center;
        c.size = size;
        return c;
    }

    /// <summary>A wooden body: rigidbody, box, renderer and the wood sound.</summary>
    static void Body(GameObject o, Vector3 center, Vector3 size)
    {
        o.AddComponent<Rigidbody>();
        Box(o, center, size);
        o.AddComponent<Renderer>();
        // Each wooden body gets its own three clips, which keep their source playing for 0.3, 0.4
        // and 0.5 seconds.
        o.AddComponent<AudioWood>().woodWood = new[] { new AudioClip("wood1", 0.3f), new AudioClip("wood2", 0.4f), new AudioClip("wood3", 0.5f) };
    }

    /// <summary>Sets inspector values given as name=value, and a blank placeholder named after each empty Texture2D field.</summary>
    static T Set<T>(T behaviour, string values) where T : MonoBehaviour
    {
        // Pairs are split on single spaces and read as name=value; a name that T has no public
        // field for gives null and throws, and an empty string throws too, as its one piece has no
        // '='.
        foreach (string pair in values.Split(' '))
        {
            FieldInfo f = typeof(T).GetField(pair.Split('=')[0]);
            // Convert.ChangeType parses the text to the field's type, so "true" fills a bool and
            // "0.05" a float.
            f.SetValue(behaviour, Convert.ChangeType(pair.Split('=')[1], f.FieldType, CultureInfo.InvariantCulture));
        }
        foreach (FieldInfo f in typeof(T).GetFields())
            if (f.FieldType == typeof(Texture2D) && f.GetValue(behaviour) == null)
                f.SetValue(behaviour, new Texture2D(128, 128) { name = f.Name });
        return behaviour;
    }
}
