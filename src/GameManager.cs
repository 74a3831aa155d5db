/*
 * Runs the whole match. At scene start it scatters resource bases and AI players over a map about
 * 100 by 100 units. It then moves the AIs every frame, even behind the main menu, until StartGame
 * adds the local player and switches the state to InGame. Each frame it updates the players, runs
 * the CollisionSystem checks, and recycles dead AIs in place. When the local player dies it
 * records the best score and shows the end screen. GetUniquePosition spaces every spawn away from
 * players and bases, and SpawnGun builds the weapon each player carries.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using FyberPlugin;
using System;
public class GameManager : MonoBehaviour
{
    public Camera myCamera;
    public Transform nameCanvas;
    public GameObject nameTxtPrefab;
    public static GameManager instance;
    [HideInInspector] public GameState gameState;
    [HideInInspector] public Transform playerTransform;
    [HideInInspector] public List<Player> allPlayers;
    [HideInInspector] public Player myPlayer;
    public GameObject aiPrefab;
    /// <summary>
    /// Besides the number of AIs spawned, this sets the size of the leaderboard's preallocated list
    /// (this value plus one).
    /// </summary>
    public static int enemyCount = 40;
    public nameScript names;
    public LeaderboardManager leaderboard;
    public GUiManager guiManager;

    #region itemBase & gun

    public List<ItemBase> itemBases;
    public GameObject itemBasePrefab;
    public Sprite foodBaseImage, woodBaseImage, stoneBaseImage;
    public List<GameObject> gunPrefabs;
    public GameObject farmItemPrefab;
    public Sprite food1Image, food2Image, armor1Image, armor2Image, spike1Image, spike2Image, wind1Image, wind2Image, mineImage;
    public Transform buildTarget;


    #endregion

    public List<Color> colors;
    public Sprite gun1, gun2, gun3;
    public List<Vector2> orders;
    public List<FarmTepmlate> templates;
    public GameObject tutoPanel;
    public Button closeButton;
    /// <summary>
    /// The instance is set in Awake so other components can reach it from their own Start methods.
    /// </summary>
    void Awake()
    {
        Application.targetFrameRate = 60;
        instance = this;
        gameState = GameState.MainMenu;
    }

    void Start()
    {
        
        #region initiliaze

        // Both lists must exist before the spawn loops, because GetUniquePosition iterates them.
        itemBases = new List<ItemBase>();
        allPlayers = new List<Player>();

        #endregion

        #region spawn Items

        // Bases are placed before any player exists, so at this point only base-to-base spacing
        // limits their positions. The transform must be assigned first: its setter caches the
        // SpriteRenderer, and the position and scale setters only move the object once a transform
        // is set. Each base is also registered in the collision map at its scale.
        for (int i = 0; i < 15; i++)
        {
            var pos = GetUniquePosition();
            GameObject itemBaseObject = Instantiate(itemBasePrefab, pos, Quaternion.identity);
            ItemBase itemBase = new ItemBase();
            itemBase.transform = itemBaseObject.transform;
            itemBase.position = pos;
            itemBase.scale = 2.25f;
            itemBase.type = BaseTypes.food;
            itemBase.sprite.sprite = foodBaseImage;
            itemBases.Add(itemBase);
            CollisionSystem.instance.FillMap(pos, itemBase.scale);
        }

         for (int i = 0; i < 15; i++)
        {
            var pos = GetUniquePosition();
            GameObject itemBaseObject = Instantiate(itemBasePrefab, pos, Quaternion.identity);
            ItemBase itemBase = new ItemBase();
            itemBase.transform = itemBaseObject.transform;
            itemBase.position = pos;
            itemBase.type = BaseTypes.wood;
            itemBase.scale = 3;
            itemBase.sprite.sprite = woodBaseImage;    
            itemBases.Add(itemBase);
            CollisionSystem.instance.FillMap(pos, itemBase.scale);

        }

         for (int i = 0; i < 15; i++)
        {
            var pos = GetUniquePosition();
            GameObject itemBaseObject = Instantiate(itemBasePrefab, pos, Quaternion.identity);
            ItemBase itemBase = new ItemBase();
            itemBase.transform = itemBaseObject.transform;
            itemBase.position = pos;
            itemBase.type = BaseTypes.stone;
            itemBase.scale = 1.5f;
            itemBase.sprite.sprite = stoneBaseImage;
            itemBases.Add(itemBase);
            CollisionSystem.instance.FillMap(pos, itemBase.scale);

        }

        #endregion


        #region spawnEnemies
        // Each AI's behaviour depends on its spawn order, counted by enemeyCounter in SpawnAI.
        for (int i = 0; i < enemyCount; i++)
        {
            SpawnAI();
        }
        #endregion

        #region set EnemiesPosition
        // A second pass over all players runs after every AI has been spawned.
        for (int i = 0; i < allPlayers.Count; i++)
        {
            allPlayers[i].SetPlayerToEmptyCellOnStart();
        }
        #endregion

        // Centers the menu view on the middle of the 5 to 95 spawn range.
        myCamera.transform.position = new Vector3(50, 50, myCamera.transform.position.z);
    }

    /// <summary>
    /// On first launch this only shows the tutorial and saves the flag. The close button then calls
    /// StartGame again, and that call passes the check. The local player is built from the same
    /// prefab as the AIs and gets a random color and the chosen name. Its label is parented to the
    /// shared name canvas with its scale reset to one. The state is switched to InGame before
    /// SetStartGameUI, which reads the new player's counts.
    /// </summary>
    public void StartGame(bool isRewarded)
    {
        if(PlayerPrefs.GetInt("isTuto",0) == 0)
        {
            tutoPanel.SetActive(true);
            PlayerPrefs.SetInt("isTuto",1);
            closeButton.onClick.AddListener(()=>{StartGame(false);});
            return;
        }
        myCamera.orthographicSize = 4.5f;      
        myPlayer = new PlayerControl();

        var pos = GetUniquePosition();
        GameObject go = Instantiate(aiPrefab, pos, Quaternion.identity);
        myPlayer.headTransform = go.transform;
        myPlayer.rigidBody = go.GetComponent<Rigidbody2D>();
        myPlayer.Position = pos;

        myPlayer.sprite = go.GetComponent<SpriteRenderer>();
        myPlayer.sprite.color = colors[UnityEngine.Random.Range(0,colors.Count)];
        myPlayer.score = 0;

        names.setPlayerName();//handle name
        GameObject nameTxt = Instantiate(nameTxtPrefab, pos, Quaternion.identity);
        nameTxt.name = "asd";
        myPlayer.nameTxt = nameTxt.GetComponent<Text>();
        myPlayer.nameTxt.transform.SetParent(nameCanvas);
        myPlayer.nameTxt.transform.localScale = Vector3.one;
        myPlayer.name = names.getPlayerName();
        myPlayer.nameTxt.text = myPlayer.name;

       
        // The gun is attached before the holder is looked up and before MyStart runs, so the
        // player is fully built when it starts.
        SpawnGun(GunTypes.initial, myPlayer);
        myPlayer.holder = myPlayer.headTransform.GetChild(0);
        myPlayer.MyStart();
        gameState = GameState.InGame;
        allPlayers.Add(myPlayer);
        guiManager.SetStartGameUI();
    }

    /// <summary>
    /// The local player runs MyUpdate before CommonUpdate, while AIs run them the other way round.
    /// Dead AIs are skipped until they are recycled.
    /// </summary>
    void Update()
    {
        #region myPlayer update
        if (gameState == GameState.InGame)
        {
            myPlayer.MyUpdate();
            myPlayer.CommonUpdate();
            CameraUpdate();
        }
        #endregion

        #region aiUpdate
        for (int i = 0; i < allPlayers.Count; i++)
        {
            var tempPlayer = allPlayers[i];
            if (tempPlayer.IsPlayer() == false && tempPlayer.isDead == false)
            {
                tempPlayer.CommonUpdate();
                tempPlayer.MyUpdate();
            }
        }
        #endregion
        #region Collisions
        CollisionSystem.instance.CheckPlayerToPlayerCollision(allPlayers);
        CollisionSystem.instance.CheckPlayerToBaseItems(allPlayers, itemBases);
        CollisionSystem.instance.CheckPlayertoPlayerFarmAssetsCollision(allPlayers);
        if (gameState == GameState.InGame)
        {
            // Spark collisions are checked only during a round.
            CollisionSystem.instance.CheckPlayerToSparkCollision(allPlayers);
        }
        #endregion
        #region take care of died players
        // Only the local player is ever removed from the list; the decrement keeps the loop from
        // skipping the next entry. Dead AIs are respawned in place, so the AI count stays
        // constant.
        for (int i = 0; i < allPlayers.Count; i++)
        {
            var tempPlayer = allPlayers[i];
            if (tempPlayer.isDead)
            {
                if (tempPlayer.IsPlayer())
                {
                    allPlayers.Remove(myPlayer);
                    i--;
                    GameOver();
                }
                else
                    ReStartEnemy(tempPlayer);
            }
        }
        #endregion

        // Rotation and name-label placement run for every player, including ones that did not move
        // this frame.
        SetPlayers();
        if (gameState == GameState.InGame)
        {
            leaderboard.MyUpdate();
        }

    }

    /// <summary>
    /// After GameOver the local player is no longer stepped, but AI physics keeps running.
    /// </summary>
    void FixedUpdate()
    {
        if (gameState == GameState.InGame)
        {
            myPlayer.MyFixedUpdate();
        }
        for (int i = 0; i < allPlayers.Count; i++)
        {
            var tempPlayer = allPlayers[i];
            if (tempPlayer.IsPlayer() == false)
            {
                tempPlayer.MyFixedUpdate();
            }
        }
    }

    void CameraUpdate()
    {
        // The -10 on z keeps the camera in front of the 2D scene while it follows the player.
        myCamera.transform.position = (Vector3)myPlayer.Position + new Vector3(0, 0, -10);
    }

    /// <summary>
    /// With enemyCount at 40, spawn indexes 0 to 5 attack players, index 6 attacks player assets
    /// and is labelled as such, 7 to 30 build farms, and 31 onward walk randomly. The counter is
    /// incremented before the debug check, so only the first AI spawned gets canDebug.
    /// </summary>
    void SpawnAI()
    {
        Player enemy = new EnemyControl();
        var pos = GetUniquePosition();
        GameObject go = Instantiate(aiPrefab, pos, Quaternion.identity);
        enemy.headTransform = go.transform;
        enemy.rigidBody = go.GetComponent<Rigidbody2D>();
        enemy.Position = pos;
        enemy.sprite = go.GetComponent<SpriteRenderer>();
        enemy.sprite.color = colors[UnityEngine.Random.Range(0, colors.Count)];
        enemy.name = names.getRandomName(false);
        enemy.score = 0;
        GameObject nameTxt = Instantiate(nameTxtPrefab, pos, Quaternion.identity);
        enemy.nameTxt = nameTxt.GetComponent<Text>();
        enemy.nameTxt.transform.SetParent(nameCanvas);
        enemy.nameTxt.transform.localScale = Vector3.one;
        enemy.nameTxt.text = enemy.name;

        GameObject baseTxt = Instantiate(nameTxtPrefab, pos, Quaternion.identity);

        SpawnGun(GunTypes.initial, enemy);
        enemy.holder = enemy.headTransform.GetChild(0);
         if(enemeyCounter < 6)
            enemy.enemyType = EnemytBehaviour.attackToPlayer;
         else if (enemeyCounter < 7)
         {
            enemy.enemyType = EnemytBehaviour.attackToPlayerAsset;
            enemy.nameTxt.text = "attck asset";
            enemy.nameTxt.name = "attck asset";
         }
         else if (enemeyCounter < 31)
             enemy.enemyType = EnemytBehaviour.buildingItsFarm;
         else if (enemeyCounter < 31)
            enemy.enemyType = EnemytBehaviour.hittingRandomBase;
            else 
            enemy.enemyType = EnemytBehaviour.randomWalking;

        enemeyCounter++;
        if (enemeyCounter == 1)
           enemy.canDebug = true;
        enemy.MyStart();
        allPlayers.Add(enemy);
    }

    

    int enemeyCounter;

    /// <summary>
    /// The same Player object, GameObject and name label are reused: the AI gets a new spot, color
    /// and name. The GameObject is then renamed to match.
    /// </summary>
    void ReStartEnemy(Player deadEnemy)
    {
        deadEnemy.headTransform.position = new Vector3(-1000,1000,1000);
        deadEnemy.nameTxt.text = string.Empty;
        deadEnemy.Position = new Vector2(-1000,1000);
        var pos = GetUniquePosition();
        deadEnemy.Position = pos;
        deadEnemy.sprite.color = colors[UnityEngine.Random.Range(0, colors.Count)];
        deadEnemy.name = names.getRandomName(false);
        deadEnemy.nameTxt.text = deadEnemy.name;

       deadEnemy.MyStart();
       deadEnemy.SetPlayerToEmptyCellOnStart();
       deadEnemy.headTransform.gameObject.name = deadEnemy.name;

    }

    /// <summary>
    /// The dead player's body is moved far off-screen and its label cleared rather than destroyed.
    /// The best score is compared using the truncated integer score.
    /// </summary>
    void GameOver()
    {
        gameState = GameState.GameOver;
        myPlayer.headTransform.position = new Vector3(-1000, 1000, 1000);
        myPlayer.nameTxt.text = string.Empty;
        if(Items.bestScore < (int)myPlayer.score)
        {
            guiManager.higheScoreEndGameTxt.text = ((int)myPlayer.score).ToString();
            Items.bestScore = (int)myPlayer.score;
        }

        guiManager.SetEndGameUI();
        // Invoke finds ShowAds by its name string, so renaming that method would stop the ad call
        // without any compile error.
        Invoke("ShowAds",1);    }

    void ShowAds()
    {
            adController.current.showAd();
    }

    /// <summary>
    /// Tries up to 2500 random integer points, each coordinate from 5 to 94. A candidate is
    /// rejected if it lies within 6 units of a player (squared distance 36) or within 3 units of a
    /// base (squared distance 9). The first candidate that clears the players is kept as a fallback
    /// and used if none clears both. If even that never happens, a point from 10 to 89 is returned
    /// unchecked. Vector2.zero can serve as the "no fallback" marker because candidates never have
    /// a zero coordinate.
    /// </summary>
    public Vector2 GetUniquePosition()
    {
        bool isFindAlreadyPlayer = true, isFindAlreadyBase = true;
        Vector2 returned = Vector2.zero;

        for (int t = 0; t < 50 * 50; t++)
        {
            isFindAlreadyPlayer = true;
            isFindAlreadyBase = true;
            Vector2 candidate;
            candidate.x = UnityEngine.Random.Range(5, 95);
            candidate.y = UnityEngine.Random.Range(5, 95);
            #region take care of players
            for (int i = allPlayers.Count - 1; i >= 0; i--)
            {
                if ((allPlayers[i].Position - candidate).sqrMagnitude < 36)
                {
                    isFindAlreadyPlayer = false;
                    break;
                }
            }
            #endregion
            if (isFindAlreadyPlayer)
            {
                if(returned == Vector2.zero)
                    returned = candidate;
                #region take care of Bases
                for (int i = itemBases.Count - 1; i >= 0; i--)
                {
                    if ((itemBases[i].position - candidate).sqrMagnitude < 9)
                    {
                        isFindAlreadyBase = false;
                        break;
                    }
                }
                #endregion
                if (isFindAlreadyBase)
                    return candidate;
            }
        }
        if(returned != Vector2.zero)
            return returned;

        return new Vector2(UnityEngine.Random.Range(10,90),UnityEngine.Random.Range(10,90));
    }

    /// <summary>
    /// Each name label sits half the body scale plus 0.5 units above the head. For example, a
    /// bodyScale of 1 puts it 1 unit up.
    /// </summary>
    void SetPlayers()
    {
        for (int i = 0; i < allPlayers.Count; i++)
        {
            var tempPlayer = allPlayers[i];
            tempPlayer.headTransform.localEulerAngles = new Vector3(0,0,tempPlayer.ForwardAngle);
            tempPlayer.nameTxt.transform.position = tempPlayer.headTransform.position + new Vector3(0, tempPlayer.bodyScale / 2 + 0.5f, 0);
        }
    }

    /// <summary>
    /// The gun is instantiated off-screen and then parented to the player's head at local zero. The
    /// animator's speed is set to the attack speed, and the hit cooldown is its inverse. For
    /// example, secondSmall has a speed of 4, giving 0.25 s between hits. Any previous gun
    /// reference on the player is replaced.
    /// </summary>
    public void SpawnGun(GunTypes type, Player player)
    {

        GameObject go = null;
        Gun gun = new Gun();
        switch (type)
        {
            case GunTypes.initial:
                {
                    go = Instantiate(gunPrefabs[0], new Vector2(-1000, 0), Quaternion.identity);
                    gun.colliderScale = 0.25f;
                    gun.speed = 2;
                    gun.damage = 1;
                    // The minimum time between hits is the inverse of the speed: a speed of 2
                    // gives 0.5 s.
                    player.minHitTime = 1 / gun.speed;
                }
                break;
            case GunTypes.secondSmall:
                go = Instantiate(gunPrefabs[1], new Vector2(-1000, 0), Quaternion.identity);
                gun.speed = 4;
                gun.damage = 1.5f;
                player.minHitTime = 1 / gun.speed;
                break;
            case GunTypes.secondLarge:
                go = Instantiate(gunPrefabs[2], new Vector2(-1000, 0), Quaternion.identity);
                gun.speed = 3;
                gun.damage = 2;
                player.minHitTime = 1 / gun.speed;
                break;
        }
        gun.type = type;
        gun.transform = go.transform;
        gun.sprite = go.GetComponent<SpriteRenderer>();
        gun.collider = go.transform.GetChild(0);
        gun.animator = go.GetComponent<Animator>();
        gun.animator.speed = gun.speed;
        gun.transform.SetParent(player.headTransform);
        gun.transform.localPosition = Vector2.zero;
        player.gun = gun;

    }

    /// <summary>
    /// The item is created far from the play area, and the caller positions it.
    /// </summary>
    public GameObject SpawnFarmItem()
    {
        return Instantiate(farmItemPrefab, new Vector2(-2344, 0), Quaternion.identity);
    }
}

/// <summary>
/// Plain data for a player's weapon; SpawnGun fills it in.
/// </summary>
public class Gun
{
    public GunTypes type;
    public Transform transform;
    public Transform collider;
    public float speed; //attackSpeed
    public float colliderScale;
    public Animator animator;
    public float damage;
    public SpriteRenderer sprite;
}

/// <summary>
/// Wraps a resource base's GameObject. Setting position or scale also moves or resizes the
/// transform once it is assigned.
/// </summary>
public class ItemBase
{
    public BaseTypes type;
    public SpriteRenderer sprite;
    private Transform _transform;
    private Vector2 _position;
    private float _scale;
    public Transform transform
    {
        set
        {
            _transform = value;
            sprite = _transform.GetComponent<SpriteRenderer>();
        }
        get
        {
            return _transform;
        }
    }
    public Vector2 position
    {
        get { return _position; }
        set
        {
            _position = value;
            if (transform != null)
                transform.position = _position;

        }
    }
    public float scale
    {
        get
        { return _scale; }
        set
        {
            _scale = value;
            if (transform != null)
                transform.localScale = Vector2.one * _scale;
        }
    }
}
