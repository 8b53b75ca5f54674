// The host's part: the game's scene, built in code (its scene file is lost), played from typed lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the game's objects once and keeps handles to the ones it reports on; Run then plays
/// frames from a typed line and Status turns the result into one line of text.
/// </summary>
public class Scene
{
    /// <summary>
    /// The five layers are the consecutive numbers 8 to 12, and Build writes their names at Ground
    /// + i, so a new layer needs its name at the same position in layerNames. Masks are built as 1
    /// &lt;&lt; Ground, which is 256.
    /// </summary>
    const int Ground = 8, Player = 9, Items = 10, Worms = 11, IgnoreEverything = 12;
    /// <summary>
    /// Every word after the first that has no '=' must be one of these, or Run rejects the whole
    /// line.
    /// </summary>
    static readonly string[] buttons = { "Start", "Repeat", "Jump", "Walk", "Use", "Pick", "m", "q", "b" };
    /// <summary>
    /// The only axis names Run accepts in the form NAME=VALUE.
    /// </summary>
    static readonly string[] axisNames = { "Horizontal", "Vertical" };

    /// <summary>
    /// Handles that Build fills in and Status reads; Status uses every one of them, so it can only
    /// run after Build.
    /// </summary>
    public GameObject player, spear, grass;
    public GameController game;
    public Inventory inventory;
    public Health health;
    public GUIText text;
    public CamShake shake;
    public AudioSource music;
    /// <summary>
    /// Status counts the children of this transform whose GUITexture is enabled.
    /// </summary>
    Transform healthBar;

    //Builds the game's scene and loads it
    public static Scene Build()
    {
        Engine.Reset();
        Scene s = new Scene();
        string[] layerNames = { "Ground", "Player", "Items", "Worms", "IgnoreEverything" };
        // LayerMask.NameToLayer looks a name up by its index in Engine.layers, so "Ground" gives 8
        // and "IgnoreEverything" gives 12.
        for (int i = 0; i < layerNames.Length; i++)
            Engine.layers[Ground + i] = layerNames[i];
        // Marks layer 12 as ignoring every index of Engine.layers, itself included. Objects on it
        // therefore never land on ground and never raise trigger messages.
        for (int i = 0; i < Engine.layers.Length; i++)
            Physics2D.IgnoreLayerCollision(IgnoreEverything, i);

        Box(Make("Ground", null, 0f, -2.5f, layer: Ground), 120f, 0f);

        // The player's 1×1 box spans y = -2 to -1, so the player starts 0.5 above the ground line
        // and falls onto it.
        s.player = Make("Player", null, 0f, -1.5f, "Player", Player);
        s.player.AddComponent<SpriteRenderer>();
        s.player.AddComponent<Rigidbody2D>();
        Box(s.player, 1f, 1f);
        s.player.AddComponent<Animator>();
        s.player.AddComponent<AudioSource>();
        PlayerControl control = s.player.AddComponent<PlayerControl>();
        // Foot rays hit only the ground layer: 1 << 8 = 256.
        control.mask = 1 << Ground;
        control.velIncreaseSpeed = 10f;
        s.health = s.player.AddComponent<Health>();
        ActionsController actions = s.player.AddComponent<ActionsController>();
        Transform p = s.player.transform;
        // The feet sit 0.4 either side of the centre, and each ray runs from -0.4 to -0.7 below
        // the player's centre. When the player rests with its centre at -2.0, a ray spans y -2.4
        // to -2.7 and crosses the ground line at -2.5.
        control.raycastOrigins = new[] { Make("Foot", p, -0.4f, -0.4f).transform, Make("Foot", p, 0.4f, -0.4f).transform };
        control.raycastEnds = new[] { Make("FootEnd", p, -0.4f, -0.7f).transform, Make("FootEnd", p, 0.4f, -0.7f).transform };
        Transform holdPoint = Make("HoldPoint", p, 0.5f, 0f).transform;
        // The reach area is a 3×1.5 trigger centred on the player. Its overlaps with items raise
        // OnTriggerEnter2D and OnTriggerExit2D on the object that holds the Inventory.
        GameObject reach = Make("Inventory", p, 0f, 0f, layer: Player);
        Box(reach, 3f, 1.5f, true);
        s.inventory = reach.AddComponent<Inventory>();
        s.inventory.player = p;
        s.inventory.holdPoint = holdPoint;
        s.inventory.healthScript = s.health;
        actions.throwPoint = Make("ThrowPoint", p, 0.6f, 0.3f).transform;
        // The arrow is a root object, not a child of the player, so moving the player does not
        // carry it along.
        actions.arrow = Make("Arrow", null, 0f, 0f).transform;
        actions.arrow.gameObject.AddComponent<SpriteRenderer>();
        actions.controlScript = control;
        actions.inventoryScript = s.inventory;
        actions.throwForce = 600f;
        actions.angleChangeSpeed = 2f;

        // A rock carries its sprite on its own object, while MakeItem gives the other items a
        // child sprite. At y -2.25 with height 0.5, a rock's bottom lies exactly on the ground
        // line at -2.5.
        MakeItem<RockItem>("Rock", 3f, -2.25f, 0.5f, 0.5f).gameObject.AddComponent<SpriteRenderer>();
        MakeItem<RockItem>("Rock", -6f, -2.25f, 0.5f, 0.5f).gameObject.AddComponent<SpriteRenderer>();
        // At y -2.35, the spear's height of 0.3 also puts its bottom at -2.5. Its held sprite is a
        // separate Sprite from the one on its child.
        SpearItem spearItem = MakeItem<SpearItem>("Spear", -3f, -2.35f, 1.5f, 0.3f);
        spearItem.heldSprite = new Sprite();
        s.spear = spearItem.gameObject;
        // The tip trigger, tagged "Spear", covers x 0.6 to 1.0 from the spear's centre. The shaft
        // ends at 0.75, so the tip overlaps it by 0.15 and sticks out 0.25 beyond it.
        Box(Make("Tip", s.spear.transform, 0.8f, 0f, "Spear"), 0.4f, 0.3f, true);
        MakeItem<SwordItem>("Sword", 6f, -2.35f, 1.5f, 0.3f).swordHeldSprite = new Sprite();

        // The particle prefabs are made before the worm, because the worm's segments, tail and
        // head all keep a reference to insides.
        GameObject insides = Particles("Insides"), dirtBurst = Particles("DirtBurst");
        GameObject worm = Engine.Prefab(Make("Worm", null, 0f, 0f, "Worm", Worms));
        worm.AddComponent<SpriteRenderer>();
        // A gravity scale of 0 stops the head from falling. Its trigger box makes Physics2D.Step
        // skip landing it, so it moves only by its velocity.
        worm.AddComponent<Rigidbody2D>().gravityScale = 0f;
        Box(worm, 1f, 1f, true);
        worm.AddComponent<AudioSource>();
        WormHead head = worm.AddComponent<WormHead>();
        head.castMask = 1 << Ground;
        // The segment and the tail are built the same way and share the same insides prefab.
        head.segmentPrefab = Segment("Segment", insides);
        head.endPrefab = Segment("Tail", insides);
        head.insidesPrefab = insides;
        head.dirtBurstPrefab = dirtBurst;
        // Unlike the worm, the health drop has a solid box and a body, so it falls and lands on
        // the ground line.
        head.healthPrefab = Engine.Prefab(Make("Health", null, 0f, 0f, layer: Items));
        head.healthPrefab.AddComponent<SpriteRenderer>();
        head.healthPrefab.AddComponent<Rigidbody2D>();
        Box(head.healthPrefab, 0.5f, 0.5f);
        head.healthPrefab.AddComponent<HealthItem>();
        GameObject heart = Engine.Prefab(Make("Heart", null, 0f, 0f));
        // The heart is the element the HealthBar is given; its pixel inset is 32×32.
        heart.AddComponent<GUITexture>().pixelInset = new Rect(0f, 0f, 32f, 32f);

        GameObject gameObject = Make("Game", null, 0f, 0f);
        s.game = gameObject.AddComponent<GameController>();
        // A single GUIText is shared by the GameController and Status, so the status line shows
        // whatever text the game writes.
        s.game.text = s.text = Make("Text", null, 0f, 0f).AddComponent<GUIText>();
        s.game.wormsParent = Make("Worms", null, 0f, 0f).transform;
        s.game.wormPrefab = worm;
        s.game.leftBorder = -20f;
        s.game.rightBorder = 20f;
        s.game.healthScript = s.health;
        s.game.deadText = "You died. Press R to try again";
        s.game.spearObject = s.spear;
        // The levels are children of the Game object, and states lists them in play order.
        GameState level1 = Make("Level 1", gameObject.transform, 0f, 0f).AddComponent<GameState>();
        level1.startText = "Level 1: worms below! Throw rocks at them. Press Enter";
        level1.completeText = "Level 1 done. Press Enter for level 2, R to play it again";
        level1.totalWormsToSpawn = 2;
        GameState level2 = Make("Level 2", gameObject.transform, 0f, 0f).AddComponent<GameState>();
        level2.startText = "Level 2: take the spear. Press Enter";
        level2.completeText = "All worms are dead. R plays level 2 again";
        level2.totalWormsToSpawn = 4;
        level2.maxWormsPresent = 2;
        level2.maxWormSpeed = 7f;
        level2.giveSpear = true;
        level1.chanceOfHealth = level2.chanceOfHealth = 0.5f;
        s.game.states = new[] { level1, level2 };

        HealthBar bar = Make("HealthBar", null, 0f, 0f).AddComponent<HealthBar>();
        bar.element_prefab = heart;
        bar.start_point = BaseBar.StartPoint.upper_left;
        bar.indentation_x = bar.indentation_y = 10f;
        bar.max_elements = 4;
        bar.playerHealth = s.health;
        s.healthBar = bar.transform;

        GameObject rig = Make("CameraRig", null, 0f, 0f);
        SmoothFollow follow = rig.AddComponent<SmoothFollow>();
        follow.target = p;
        follow.yPos = 2f;
        follow.leftBorder = -40f;
        follow.rightBorder = 40f;
        // The camera sits at the rig's origin, so its world position is the rig's. Status reads
        // that position through shake.transform, and reads orthographicSize from the Camera on the
        // same object.
        GameObject camera = Make("Main Camera", rig.transform, 0f, 0f, "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        s.shake = camera.AddComponent<CamShake>();
        camera.AddComponent<PixelPerfect>();

        GameObject settings = Make("Settings", null, 0f, 0f);
        GameSettings gameSettings = settings.AddComponent<GameSettings>();
        gameSettings.pixelsToUnit = 32f;
        gameSettings.takeScreenshots = true;
        s.music = settings.AddComponent<AudioSource>();
        // Music starts disabled, so Status reports music=off until a script enables it.
        s.music.enabled = false;

        s.grass = Make("Grass", null, 0f, 0f);
        GrassEngine grassEngine = s.grass.AddComponent<GrassEngine>();
        // This gives 0.03125 units per pixel, the reciprocal of the 32 pixels per unit set above.
        grassEngine.unitsToPixel = 1f / gameSettings.pixelsToUnit;
        grassEngine.leftBorder = -50f;
        grassEngine.rightBorder = 50f;
        grassEngine.minPixelsDelta = 32f;
        grassEngine.maxPixelsDelta = 64f;
        grassEngine.maxPixelsHeightDelta = 4f;
        grassEngine.heightToCastFrom = 10f;
        grassEngine.castLength = 20f;
        grassEngine.groundMask = 1 << Ground;
        grassEngine.prefabHeight = 16f;
        grassEngine.prefabs = new GameObject[3];
        for (int i = 0; i < grassEngine.prefabs.Length; i++)
        {
            // Makes three grass prefabs named "Grass 1" to "Grass 3". Status reports how many
            // children the grass object has.
            grassEngine.prefabs[i] = Engine.Prefab(Make("Grass " + (i + 1), null, 0f, 0f));
            grassEngine.prefabs[i].AddComponent<SpriteRenderer>();
        }
        grassEngine.generate = true;

        Engine.Load();
        return s;
    }

    static GameObject Make(string name, Transform parent, float x, float y, string tag = "Untagged", int layer = 0)
    {
        GameObject go = new GameObject(name) { tag = tag, layer = layer };
        // The parent is attached before localPosition is written, so x and y stay relative to the
        // parent. The parent setter keeps the world position, so the other order would move
        // children: a foot placed at (-0.4,-0.4) and then attached to a player at (0,-1.5) would
        // end up at local (-0.4,1.1).
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    /// <summary>
    /// The box stays centred on its object and is sized in the object's scaled units. Only
    /// non-trigger boxes take part in landing.
    /// </summary>
    static void Box(GameObject go, float width, float height, bool trigger = false)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
    }

    //A loose item; the spear and the sword hold their sprite in a child
    static T MakeItem<T>(string name, float x, float y, float width, float height) where T : Item, new()
    {
        // Only rocks get the "Item" tag. Every item goes on the Items layer with a solid box and a
        // body that falls.
        GameObject go = Make(name, null, x, y, name == "Rock" ? "Item" : "Untagged", Items);
        go.AddComponent<Rigidbody2D>();
        Box(go, width, height);
        // Spear and sword get a child named "Sprite" with a blank sprite; rocks get their renderer
        // from the caller.
        if (name != "Rock")
            Make("Sprite", go.transform, 0f, 0f).AddComponent<SpriteRenderer>().sprite = new Sprite();
        // The item script is added last, after its body, its box and any sprite child exist.
        return go.AddComponent<T>();
    }

    static GameObject Particles(string name)
    {
        GameObject go = Engine.Prefab(Make(name, null, 0f, 0f));
        go.AddComponent<ParticleSystem>();
        go.AddComponent<Renderer>();
        go.AddComponent<Destroyer>().delay = 1f;
        return go;
    }

    static GameObject Segment(string name, GameObject insides)
    {
        // Segments and tail go on the Worms layer with the tag "Worm". Their kinematic body is
        // neither pulled down nor landed by Physics2D.Step, and their 0.8 box is a trigger.
        GameObject go = Engine.Prefab(Make(name, null, 0f, 0f, "Worm", Worms));
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        Box(go, 0.8f, 0.8f, true);
        go.AddComponent<SegmentRemains>().insidesPrefab = insides;
        return go;
    }

    //Runs one typed line: "SECONDS [NAME ...] [AXIS=VALUE ...]"; answers with the status line
    public string Run(string line)
    {
        // Removing empty entries lets words be separated by several spaces. An empty or all-space
        // line gives no words and is rejected below.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float seconds = 0f, value = 0f;
        Dictionary<string, float> axes = new Dictionary<string, float>();
        // A word counts as an axis only if it splits into exactly two parts on '=', names
        // Horizontal or Vertical, and has a finite number after the '='.
        foreach (string[] pair in words.Skip(1).Select(w => w.Split('=')).Where(pair => pair.Length == 2))
            if (axisNames.Contains(pair[0]) && Number(pair[1], out value))
                axes[pair[0]] = value;
        // Every later word without '=' is taken as a button or key name.
        string[] names = words.Skip(1).Where(w => !w.Contains('=')).ToArray();
        // The count check rejects any word that fell into neither group. For "1 Horizontal=x", the
        // axis word is not in axes and, because it contains '=', not in names either, so 0 + 0 ≠
        // 1. For "1 Vertical=1 Vertical=-1", the total is 1 + 0 ≠ 2, so a repeated axis is
        // rejected too.
        if (words.Length == 0 || !Number(words[0], out seconds) || seconds < 0f
            || names.Any(n => !buttons.Contains(n)) || axes.Count + names.Length != words.Length - 1)
            return "cannot read: \"" + line + "\" (SECONDS [" + string.Join("|", buttons) + " ...] [Horizontal=V] [Vertical=V])";
        // The names and axes are set once, before any of the frames run.
        Input.Set(names, axes);
        // The frame count is the seconds divided by the frame step, rounded. With a step of 0.02,
        // 1.5 seconds runs 75 frames, and 0 seconds runs none, so the line "0" only reports the
        // current state.
        for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--)
            Engine.Frame();
        return Status();
    }

    static bool Number(string word, out float value)
    {
        // The invariant culture reads "0.5" the same way on any machine. IsFinite turns away
        // "NaN", "Infinity" and numbers too large for a float, all of which TryParse accepts.
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value) && float.IsFinite(value);
    }

    /// <summary>
    /// The format "0.##" drops trailing zeros: 2.5 prints "2.5" and 3 prints "3".
    /// </summary>
    static string F(float f, string format = "0.##") { return f.ToString(format, CultureInfo.InvariantCulture); }
    /// <summary>
    /// Positions print with one decimal and no z: (0, -2, 0) gives "(0.0,-2.0)".
    /// </summary>
    static string P(Vector3 v) { return "(" + F(v.x, "0.0") + "," + F(v.y, "0.0") + ")"; }
    static string Name(Item item) { return item == null ? "none" : item.GetName(); }

    public string Status()
    {
        // Lists only worm heads that have health above 0 and sit on objects active in the
        // hierarchy, since FindObjectsOfType skips inactive ones.
        string[] worms = Object.FindObjectsOfType<WormHead>().Where(w => w.health > 0f).Select(w => P(w.transform.position) + "hp" + F(w.health)).ToArray();
        // Held items are left out, so the item in hand appears only under item=.
        IEnumerable<string> items = Object.FindObjectsOfType<Item>().Where(i => !i.IsBeingHeld()).Select(i => i.GetName() + P(i.transform.position));
        // Counts the hearts that are shown, not the health value: a heart whose GUITexture is
        // disabled is not counted.
        int hearts = Enumerable.Range(0, healthBar.childCount).Count(i => healthBar.GetChild(i).guiTexture.enabled);
        // text= is empty while the GUIText is disabled, whatever text it holds.
        return "t=" + F(Time.time, "0.00") + " text=\"" + (text.enabled ? text.text : "") + "\""
            + " player=" + P(player.transform.position) + (player.GetComponent<PlayerControl>().facingRight ? " right" : " left")
            + " health=" + F(health.health) + " bar=" + hearts
            + " item=" + Name(inventory.currentItem) + " near=" + Name(inventory.highlightedItem)
            + " worms=" + game.numOfWorms + "/" + game.totalSpawnedWorms + " worm=" + (worms.Length > 0 ? string.Join(",", worms) : "none")
            + " items=" + string.Join(",", items) + " shake=" + F(shake.shakeMultiplicator, "0.00")
            + " cam=" + P(shake.transform.position) + " size=" + F(shake.camera.orthographicSize)
            + " music=" + (music.enabled ? "on" : "off") + " grass=" + grass.transform.childCount;
    }
}
