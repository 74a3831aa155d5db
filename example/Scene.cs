// The scene: builds what the Unity scene and its prefabs hold, in the plainest form. Sprites are
// blank placeholders named after what they show; buttons call what the inspector would.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Holds the objects the host drives or reads, all filled in by Make.
/// </summary>
public class Scene
{
    public Camera camera;
    public Transform canvas, nameCanvas;
    public MoveJoystick moveStick;
    public FireJoystick fireStick;
    public GameManager gameManager;
    public GUiManager gui;
    public AdvertisementManager ads;

    /// <summary>Clears what an earlier Build left, then builds the scene anew.</summary>
    public static Scene Build()
    {
        // The true argument also finds inactive roots, such as the prefab root, so a second Build
        // leaves no old buttons or sticks for the host to find. Destroying a root takes its
        // children with it.
        foreach (Transform t in Object.FindObjectsOfType<Transform>(true))
        {
            if (t.parent == null) Object.Destroy(t.gameObject);
        }
        Scene scene = new Scene();
        scene.Make();
        return scene;
    }

    void Make()
    {
        // CollisionSystem and AgeSystem start before GameManager, whose Start uses both.
        CollisionSystem collision = new GameObject("CollisionSystem", typeof(CollisionSystem)).GetComponent<CollisionSystem>();
        AgeSystem age = new GameObject("AgeSystem", typeof(AgeSystem)).GetComponent<AgeSystem>();
        age.ageLimits = new List<int>();
        gameManager = new GameObject("GameManager", typeof(GameManager)).GetComponent<GameManager>();
        gui = new GameObject("GUiManager", typeof(GUiManager)).GetComponent<GUiManager>();
        LeaderboardManager leaderboard = new GameObject("LeaderboardManager", typeof(LeaderboardManager)).GetComponent<LeaderboardManager>();
        nameScript names = new GameObject("nameScript", typeof(nameScript)).GetComponent<nameScript>();
        adController adControl = new GameObject("adController", typeof(adController)).GetComponent<adController>();
        ads = new GameObject("AdvertisementManager", typeof(AdvertisementManager)).GetComponent<AdvertisementManager>();

        GameObject cameraObject = new GameObject("Main Camera", typeof(Camera));
        // Show compares only x and y, so the camera's z of -10 does not affect which objects it
        // lists.
        cameraObject.transform.position = new Vector3(0, 0, -10);
        camera = cameraObject.GetComponent<Camera>();
        // A plain Transform without a RectTransform. Show lists non-empty texts under it as name
        // labels.
        nameCanvas = new GameObject("nameCanvas").transform;

        // Prefabs live under an inactive root: they are neither shown nor updated, only copied.
        Transform prefabs = new GameObject("prefabs").transform;
        prefabs.gameObject.SetActive(false);
        // Parented to the inactive root, so this prefab and its children are inactive in the
        // hierarchy.
        GameObject aiPrefab = Prefab("player", prefabs, typeof(SpriteRenderer), typeof(Rigidbody2D));
        aiPrefab.layer = 8;
        aiPrefab.GetComponent<SpriteRenderer>().sprite = Blank("player");
        aiPrefab.GetComponent<Rigidbody2D>().mass = 1;
        aiPrefab.GetComponent<Rigidbody2D>().drag = 2030;
        // The holder sits 1.2 units in front of the player.
        Child("holder", aiPrefab, 1.2f);
        List<GameObject> guns = new List<GameObject>();
        // The loop yields gun1 to gun3 at list indexes 0 to 2. Each gun gets a hitPoint 0.9 units
        // in front.
        for (int i = 1; i <= 3; i++)
        {
            GameObject gun = Prefab("gun" + i, prefabs, typeof(SpriteRenderer), typeof(Animator));
            gun.GetComponent<SpriteRenderer>().sprite = Blank("gun" + i);
            Child("hitPoint", gun, 0.9f);
            guns.Add(gun);
        }
        GameObject itemBasePrefab = Prefab("itemBase", prefabs, typeof(SpriteRenderer), typeof(CircleCollider2D));
        GameObject farmItemPrefab = Prefab("farmItem", prefabs, typeof(SpriteRenderer), typeof(Animator), typeof(CircleCollider2D));
        GameObject nameTxtPrefab = Prefab("nameTxt", prefabs, typeof(Text));

        // A root object outside the prefab root, so it starts active and Show can list it when it
        // is in view.
        GameObject buildTarget = new GameObject("buildTarget", typeof(SpriteRenderer));
        buildTarget.GetComponent<SpriteRenderer>().sprite = Blank("buildTarget");

        canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        // With the canvas at x 960, the sticks placed below at x 200 and 1720 sit symmetrically
        // about it, 760 units to each side.
        canvas.position = new Vector3(960, 540, 0);

        GameObject mainMenu = Panel("mainMenuPanel", canvas);
        names.nameField = Ui("nameField", mainMenu.transform, typeof(InputField)).GetComponent<InputField>();
        // Pressing play calls StartGame with false.
        Btn("playBtn", mainMenu.transform, () => gameManager.StartGame(false));
        gui.higheScoreEndGameTxt = Label("bestScoreTxt", mainMenu.transform);
        gui.videoBtn = Btn("videoBtn", mainMenu.transform, () => adControl.showIncentivizedAd());
        // The video button starts hidden.
        gui.videoBtn.SetActive(false);

        GameObject tutorial = Panel("tutoPanel", canvas);
        // The tutorial starts hidden; its close button hides it again.
        tutorial.SetActive(false);
        GameObject close = Btn("closeBtn", tutorial.transform, () => tutorial.SetActive(false));

        GameObject inGame = Panel("inGamePanel", canvas);
        // These positions are the centres that the host adds its move and aim offsets to.
        moveStick = Stick<MoveJoystick>("moveStick", inGame.transform, new Vector3(200, 200, 0));
        fireStick = Stick<FireJoystick>("fireStick", inGame.transform, new Vector3(1720, 200, 0));
        gui.scoreInGameTxt = Label("scoreTxt", inGame.transform);
        gui.foodTxt = Label("foodTxt", inGame.transform);
        gui.woodTxt = Label("woodTxt", inGame.transform);
        gui.stoneTxt = Label("stoneTxt", inGame.transform);
        gui.ageTxt = Label("ageTxt", inGame.transform);
        gui.ageProgress = Ui("ageBar", inGame.transform, typeof(Image)).GetComponent<Image>();
        gui.healthBar = Ui("healthBar", inGame.transform, typeof(Image)).GetComponent<Image>();
        leaderboard.leaderList = Label("leaderList", inGame.transform);

        // Build buttons in FarmItemTypes order; each count label sits on its button.
        GameObject inventory = Panel("envanterPanel", inGame.transform);
        string[] buildNames = { "food1Btn", "food2Btn", "armor1Btn", "armor2Btn", "spike1Btn", "spike2Btn", "wind1Btn", "wind2Btn", "mineBtn" };
        List<GameObject> build = new List<GameObject>();
        for (int i = 0; i < buildNames.Length; i++)
        {
            // Each lambda needs its own copy of the index. All lambdas would share the single loop
            // variable i, so every button would call HoldBuildItem(9) after the loop.
            int index = i;
            build.Add(Btn(buildNames[i], inventory.transform, () => gui.HoldBuildItem(index)));
        }
        // Only the first eight buttons are stored on the GUI manager; mineBtn, build[8], is
        // reached only through its count label.
        gui.food1Btn = build[0]; gui.food2Btn = build[1];
        gui.armor1Btn = build[2]; gui.armor2Btn = build[3];
        gui.spike1Btn = build[4]; gui.spike2Btn = build[5];
        gui.wind1Btn = build[6]; gui.wind2Btn = build[7];
        // Each count label is a child of its button, and the two food buttons get none.
        gui.armor1CountTxt = Label("armor1CountTxt", build[2].transform);
        gui.armor2CountTxt = Label("armor2CountTxt", build[3].transform);
        gui.spike1CountTxt = Label("spike1CountTxt", build[4].transform);
        gui.spike2CountTxt = Label("spike2CountTxt", build[5].transform);
        gui.wind1CountTxt = Label("wind1CountTxt", build[6].transform);
        gui.wind2CountTxt = Label("wind2CountTxt", build[7].transform);
        gui.mineCountTxt = Label("mineCountTxt", build[8].transform);
        gui.envanterPanel = inventory;
        gui.putItemBtn = Btn("putItemBtn", inGame.transform, () => gui.PutTheHoldingItem());

        gui.age1PopUp = Panel("age1PopUp", inGame.transform);
        // Each pop-up offers two choices, passing 1 or 2 to Age1Choose and Age3Choose and 2 or 3
        // to Age2Choose.
        Btn("food2ChoiceBtn", gui.age1PopUp.transform, () => gui.Age1Choose(1));
        Btn("armor2ChoiceBtn", gui.age1PopUp.transform, () => gui.Age1Choose(2));
        gui.age2PopUp = Panel("age2PopUp", inGame.transform);
        Btn("gun2ChoiceBtn", gui.age2PopUp.transform, () => gui.Age2Choose(2));
        Btn("gun3ChoiceBtn", gui.age2PopUp.transform, () => gui.Age2Choose(3));
        gui.age3PopUp = Panel("age3PopUp", inGame.transform);
        Btn("spikes2ChoiceBtn", gui.age3PopUp.transform, () => gui.Age3Choose(1));
        Btn("windmill2ChoiceBtn", gui.age3PopUp.transform, () => gui.Age3Choose(2));
        gui.mainMenuPanel = mainMenu;
        gui.InGameMenuPanel = inGame;

        // The cross-promotion: a banner of a fixed size in its frame, and an icon with its label.
        GameObject adFrame = Panel("adPanel", canvas);
        // The frame starts hidden. The banner is a button with no listener and carries an Image.
        adFrame.SetActive(false);
        GameObject banner = Btn("adBanner", adFrame.transform, null);
        banner.AddComponent<Image>();
        ((RectTransform)banner.transform).sizeDelta = new Vector2(600, 300);
        Btn("adCloseBtn", adFrame.transform, () => ads.CloseAd());
        GameObject iconFrame = Panel("adIconFrame", canvas);
        iconFrame.SetActive(false);
        // The icon, its frame and its label all start hidden.
        GameObject icon = Btn("adIcon", iconFrame.transform, null);
        icon.AddComponent<RawImage>();
        icon.SetActive(false);
        ads.image = banner.GetComponent<Image>();
        ads.parent = adFrame;
        ads.miniIcon = icon.GetComponent<RawImage>();
        ads.iconText = Label("adIconTxt", iconFrame.transform);
        ads.iconText.gameObject.SetActive(false);

        gameManager.myCamera = camera;
        gameManager.nameCanvas = nameCanvas;
        gameManager.nameTxtPrefab = nameTxtPrefab;
        gameManager.aiPrefab = aiPrefab;
        gameManager.names = names;
        gameManager.leaderboard = leaderboard;
        gameManager.guiManager = gui;
        gameManager.itemBasePrefab = itemBasePrefab;
        gameManager.foodBaseImage = Blank("foodBase");
        gameManager.woodBaseImage = Blank("woodBase");
        gameManager.stoneBaseImage = Blank("stoneBase");
        gameManager.gunPrefabs = guns;
        gameManager.farmItemPrefab = farmItemPrefab;
        gameManager.food1Image = Blank("food1");
        gameManager.food2Image = Blank("food2");
        gameManager.armor1Image = Blank("armor1");
        gameManager.armor2Image = Blank("armor2");
        gameManager.spike1Image = Blank("spike1");
        gameManager.spike2Image = Blank("spike2");
        gameManager.wind1Image = Blank("windmill1");
        gameManager.wind2Image = Blank("windmill2");
        gameManager.mineImage = Blank("mine");
        gameManager.buildTarget = buildTarget.transform;
        // Four fixed colours.
        gameManager.colors = new List<Color> { new Color(0.9f, 0.3f, 0.3f), new Color(0.3f, 0.8f, 0.3f), new Color(0.3f, 0.5f, 0.9f), new Color(0.9f, 0.8f, 0.2f) };
        gameManager.gun1 = Blank("gun1");
        gameManager.gun2 = Blank("gun2");
        gameManager.gun3 = Blank("gun3");
        // Nine offsets: the centre, four at distance 2 along the axes, and four diagonals at (±1,
        // ±1).
        gameManager.orders = new List<Vector2> { new Vector2(0, 0), new Vector2(2, 0), new Vector2(0, 2), new Vector2(-2, 0), new Vector2(0, -2), new Vector2(1, 1), new Vector2(-1, 1), new Vector2(1, -1), new Vector2(-1, -1) };
        // Summing the offsets places the second template's items at (0,0), (2,0), (2,2), (1,2),
        // (0,2), (0,-1) and (2,-1).
        gameManager.templates = new List<FarmTepmlate>
        {
            Template(FarmItemTypes.armor, 0, 0),
            Template(FarmItemTypes.mine, 0, 0, FarmItemTypes.windmill, 2, 0, FarmItemTypes.windmill, 0, 2, FarmItemTypes.armor, -1, 0,
                FarmItemTypes.armor, -1, 0, FarmItemTypes.spikes, 0, -3, FarmItemTypes.spikes, 2, 0),
            Template(FarmItemTypes.windmill2, 0, 0, FarmItemTypes.spikes2, 1, 1, FarmItemTypes.armor2, 1, -1, FarmItemTypes.mine, -2, -2,
                FarmItemTypes.armor, 0, -1, FarmItemTypes.windmill, 2, 0),
        };
        gameManager.tutoPanel = tutorial;
        gameManager.closeButton = close.GetComponent<Button>();
    }

    /// <summary>Items as type, x, y: each offset is from the item before it.</summary>
    static FarmTepmlate Template(params object[] items)
    {
        FarmTepmlate template = new FarmTepmlate { farmItmes = new List<FarmTemplateItem>() };
        // Reads the items in threes, so their count must be a multiple of 3, or items[i + 1] or
        // items[i + 2] throws. Unboxing needs an exact FarmItemTypes and exact ints; a float such
        // as 1.5f throws InvalidCastException.
        for (int i = 0; i < items.Length; i += 3)
        {
            template.farmItmes.Add(new FarmTemplateItem { type = (FarmItemTypes)items[i], relativePosToPrevious = new Vector2((int)items[i + 1], (int)items[i + 2]) });
        }
        return template;
    }

    static Sprite Blank(string name)
    {
        // A blank 64x64 texture with a centred pivot. The name set below is the only thing that
        // tells sprites apart when Show prints them.
        Sprite sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    static GameObject Prefab(string name, Transform root, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        // Parented under the inactive prefab root, so the copy source itself is never live.
        go.transform.SetParent(root);
        return go;
    }

    /// <summary>A child straight in front of the object, which faces up (+y) at angle 0.</summary>
    static void Child(string name, GameObject parent, float ahead)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        // Local y is the object's forward, so the child stays in front as the parent turns.
        child.transform.localPosition = new Vector3(0, ahead, 0);
    }

    static GameObject Ui(string name, Transform parent, params Type[] types)
    {
        // RectTransform goes first so every UI object has one; Host.Size casts to it.
        Type[] all = new Type[types.Length + 1];
        all[0] = typeof(RectTransform);
        types.CopyTo(all, 1);
        GameObject go = new GameObject(name, all);
        go.transform.SetParent(parent);
        return go;
    }

    /// <summary>
    /// A panel is an empty UI object that only groups its children.
    /// </summary>
    static GameObject Panel(string name, Transform parent) { return Ui(name, parent); }

    static Text Label(string name, Transform parent) { return Ui(name, parent, typeof(Text)).GetComponent<Text>(); }

    static GameObject Btn(string name, Transform parent, UnityAction onClick)
    {
        GameObject go = Ui(name, parent, typeof(Button));
        // Passing null leaves the button with no listener, as for the ad banner and icon.
        if (onClick != null) go.GetComponent<Button>().onClick.AddListener(onClick);
        return go;
    }

    /// <summary>
    /// The back carries the joystick script, with the knob as a child at the same position. The
    /// range of 100 uses the same units as the host's move and aim offsets.
    /// </summary>
    static T Stick<T>(string name, Transform parent, Vector3 at) where T : Component
    {
        GameObject back = Ui(name, parent, typeof(T));
        back.transform.position = at;
        GameObject knob = Ui(name + "Knob", back.transform);
        knob.transform.position = at;
        T stick = back.GetComponent<T>();
        RectTransform backRect = (RectTransform)back.transform, knobRect = (RectTransform)knob.transform;
        // The two joystick types are set up in separate branches by casting, so any other T gets
        // no range or rect set.
        MoveJoystick move = stick as MoveJoystick;
        if (move != null)
        {
            move.movementRange = 100;
            move.buttonBack = backRect;
            move.buttonKnob = knobRect;
        }
        FireJoystick fire = stick as FireJoystick;
        if (fire != null)
        {
            fire.movementRange = 100;
            fire.buttonBack = backRect;
            fire.buttonKnob = knobRect;
        }
        return stick;
    }
}
