/*
 * Builds the objects of each scene in code and registers a builder for "Menu" and for each level
 * as "Level_1" to "Level_3". Both kinds first call Shared for the camera, game manager and player
 * data. The menu then adds audio, stats and a canvas whose panels and buttons call into UI_Menu. A
 * level adds inactive prefabs handed to M_PoolObject by tag, the player dragon, the background,
 * the spawners, two bosses and the gameplay canvas. The tag strings given to spawners, projectiles
 * and bosses must match the pool tags built here, and the layer constants link each collider to
 * the targetLayer values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Unity's part: builds in code the objects that the menu and level scenes hold, with the game's own
/// components and plain inspector values.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Box writes these numbers into the object's layer. Foods and projectiles share ItemLayer and
    /// aim at PlayerLayer, while bosses aim at BreathLayer.
    /// </summary>
    public const int PlayerLayer = 8, BreathLayer = 9, EnemyLayer = 10, EnemyBreathLayer = 11, ItemLayer = 12;

    public static void Register()
    {
        Engine.AddScene("Menu", Menu);
        for (int i = 0; i < Assets.levels.Length; i++)
        {
            // The copy is needed because a for loop's variable is shared by all iterations.
            // Without it, every lambda would see i = 3 and index past the levels.
            int level = i;
            Engine.AddScene("Level_" + (i + 1), () => Level(level));
        }
    }

    #region HELPERS
    static GameObject Make(string _name, Transform _parent = null, float _x = 0, float _y = 0, bool _active = true)
    {
        var go = new GameObject(_name);
        // Parent comes first, so the position set next is relative to the parent; a null parent
        // leaves the object at the root.
        go.transform.SetParent(_parent);
        go.transform.localPosition = new Vector3(_x, _y, 0);
        go.SetActive(_active);
        return go;
    }

    static RectTransform Panel(string _name, Transform _parent, bool _active = true)
    {
        return Make(_name, _parent, 0, 0, _active).AddComponent<RectTransform>();
    }

    static Text Label(string _name, Transform _parent, string _text = "")
    {
        Text text = Panel(_name, _parent).gameObject.AddComponent<Text>();
        text.text = _text;
        return text;
    }

    //A button with its click sound beside its action, as the scenes wire them
    static Button MakeButton(string _name, Transform _parent, UnityAction _action, UnityAction _sound, string _label = null)
    {
        Button button = Panel(_name, _parent).gameObject.AddComponent<Button>();
        // The action is added before the sound, and UnityEvent.Invoke runs listeners in list order
        // and catches each one's exception, so the sound still plays when the action throws.
        button.onClick.AddListener(_action);
        button.onClick.AddListener(_sound);
        if (_label != null)
        {
            Label("Label", button.transform, _label);
        }
        return button;
    }

    static T Add<T>(GameObject _go, string _sprite = null) where T : Component, new()
    {
        if (_sprite != null)
        {
            // The SpriteRenderer gets a blank sprite named _sprite, which Show prints, and is
            // added before T.
            _go.AddComponent<SpriteRenderer>().sprite = Assets.Blank(_sprite);
        }
        return _go.AddComponent<T>();
    }

    static BoxCollider2D Box(GameObject _go, int _layer, float _width, float _height)
    {
        // The collider's layer is set on the whole object, so every object with a Box is on
        // exactly one of the layer constants.
        _go.layer = _layer;
        BoxCollider2D box = _go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(_width, _height);
        return box;
    }

    static Animator Anim(GameObject _go, RuntimeAnimatorController _controller = null)
    {
        Animator anim = _go.AddComponent<Animator>();
        anim.runtimeAnimatorController = _controller;
        return anim;
    }

    static void Shared(int _level)
    {
        // The camera sits at z = -10, behind the sprites at z = 0.
        Make("Main Camera", null, 0, 0).AddComponent<Camera>().transform.localPosition = new Vector3(0, 0, -10);

        M_Game game = Make("Game").AddComponent<M_Game>();
        // currentLevel is a 0-based index into info; the menu passes 0.
        game.currentLevel = _level;
        game.info = Assets.levels;
        game.gameBaseSpeed = 1;
        game.dragonStat = Assets.dragons;

        M_Player player = Make("Player Data").AddComponent<M_Player>();
        player.save = new Save_Config { saveName = "Save", saveFolderName = "Saves", saveNameExtension = "json" };
        player.saveData = new Saves_Config_Player();
    }
    #endregion

    #region MENU
    static void Menu()
    {
        Shared(0);

        GameObject audio = Make("Audio");
        M_Audio m_Audio = audio.AddComponent<M_Audio>();
        var sounds = new List<Sound>();
        foreach (string music in Assets.Music)
        {
            sounds.Add(new Sound { name = music, clip = Assets.Clip(music) });
        }
        // One sound per music name plus "Click"; the loading events refer to sounds by the same
        // Assets.Music strings.
        sounds.Add(new Sound { name = "Click", clip = Assets.Clip("Click") });
        m_Audio.sounds = sounds.ToArray();
        m_Audio.BGMSource = audio.AddComponent<AudioSource>();
        m_Audio.BGMSource.volume = 0.2f;
        m_Audio.SFXSource = audio.AddComponent<AudioSource>();
        m_Audio.anim = Anim(audio, Assets.loading);
        // Unscaled time keeps the loading animation and its events running when timeScale is 0, as
        // after leaving a paused level.
        m_Audio.anim.updateMode = AnimatorUpdateMode.UnscaledTime;

        M_Stat stat = Make("Stats").AddComponent<M_Stat>();
        stat.playerStat = Assets.dragons;
        stat.currentStat = Assets.dragons[0];

        RectTransform canvas = Panel("Canvas", null);
        UI_Menu menu = canvas.gameObject.AddComponent<UI_Menu>();
        // One delegate is reused as the click sound of every menu button.
        UnityAction click = menu.SoundClick;
        MakeButton("Start", canvas, menu.StartButton, click);
        MakeButton("Collection", canvas, menu.CollectionButton, click);
        MakeButton("Credit", canvas, menu.CreditButton, click);

        menu.StartMenu = Panel("Start Menu", canvas, false).gameObject;
        menu.PlayButtons = new GameObject[Assets.levels.Length];
        menu.ScoreTexts = new Text[Assets.levels.Length];
        for (int i = 0; i < Assets.levels.Length; i++)
        {
            int level = i + 1;
            // The copied level is 1-based for Play, unlike the 0-based index Shared takes.
            menu.PlayButtons[i] = MakeButton("Level_" + level, menu.StartMenu.transform, () => menu.Play(level), click, "Level " + level).gameObject;
            menu.ScoreTexts[i] = Label("Score_" + level, menu.StartMenu.transform);
        }
        // The argument of CloseButton picks the panel: 0 is Start, 1 is Collection (below) and 2
        // is Credit.
        MakeButton("Close", menu.StartMenu.transform, () => menu.CloseButton(0), click);

        menu.CollectionMenu = Panel("Collection Menu", canvas, false).gameObject;
        MakeButton("Foods", menu.CollectionMenu.transform, () => menu.ChooseCollection(0), click);
        MakeButton("Dragons", menu.CollectionMenu.transform, () => menu.ChooseCollection(1), click);
        MakeButton("Close", menu.CollectionMenu.transform, () => menu.CloseButton(1), click);

        // Collection Food starts active and Collection Dragon inactive, so the foods show first
        // when the collection opens.
        menu.CollectionFood = Panel("Collection Food", menu.CollectionMenu.transform).gameObject;
        menu.foods = new GameObject[Assets.foods.Length];
        menu.foodsImage = new Image[Assets.foods.Length];
        for (int i = 0; i < Assets.foods.Length; i++)
        {
            menu.foods[i] = Panel("Food_" + i, menu.CollectionFood.transform).gameObject;
            menu.foodsImage[i] = menu.foods[i].AddComponent<Image>();
            menu.foodsImage[i].sprite = Assets.Blank(Assets.FoodNames[i]);
            // Food images start disabled.
            menu.foodsImage[i].enabled = false;
            Label("Name", menu.foods[i].transform, Assets.FoodNames[i]);
        }

        menu.CollectionDragon = Panel("Collection Dragon", menu.CollectionMenu.transform, false).gameObject;
        menu.StatsTexts = new Text[Assets.dragons.Length];
        menu.equipButtons = new Button[Assets.dragons.Length];
        for (int i = 0; i < Assets.dragons.Length; i++)
        {
            int dragon = i;
            menu.StatsTexts[i] = Label("Stats_" + i, menu.CollectionDragon.transform, Assets.dragons[i].d_Name);
            // The dragon index is copied for the lambda for the same reason as the level above.
            menu.equipButtons[i] = MakeButton("Equip_" + i, menu.CollectionDragon.transform, () => menu.ChangeStat(dragon), click, "Equip");
        }

        menu.CreditMenu = Panel("Credit Menu", canvas, false).gameObject;
        Label("Credits", menu.CreditMenu.transform, "Made by the dragon team");
        MakeButton("Close", menu.CreditMenu.transform, () => menu.CloseButton(2), click);
    }
    #endregion

    #region LEVEL
    static void Level(int _level)
    {
        Shared(_level);
        // Camera.main finds the camera Shared just made, so Shared must run first.
        Camera.main.gameObject.AddComponent<Camera_Shake>();
        LevelInfo info = Assets.levels[_level];

        var pools = new List<Pool>();
        foreach (SO_Food food in Assets.foods)
        {
            // The name is "Food_" plus the index, since f_IndexStatus equals it. It doubles as the
            // pool tag that foodTags, dropTags and the boss tags look up.
            GameObject prefab = Make("Food_" + food.f_IndexStatus, null, 0, 0, false);
            Food_Item item = Add<Food_Item>(prefab, food.f_Name);
            item.stat = food;
            item.targetLayer = PlayerLayer;
            // Each prefab gets its own Movement_Obj and Rigidbody2D, so pooled items do not share
            // movement data.
            item.movement_obj = new Movement_Obj { rb = prefab.AddComponent<Rigidbody2D>(), speed = 3, accel = 1, lifeTime = 5 };
            Box(prefab, ItemLayer, 0.8f, 0.8f);
            pools.Add(new Pool { tag = prefab.name, prefab = prefab, size = 3 });
        }
        // Rock and Log: pool of 6, 1 point when passed, 5 when destroyed; only Log drops food. The
        // next two tags must equal the monster's mo_SkillTag and the dragons' d_AI_SkillTag: pools
        // of 8, 0 and 2 points.
        pools.Add(Projectile("Rock", 6, 1, 5, false));
        pools.Add(Projectile("Log", 6, 1, 5, true));
        pools.Add(Projectile(Assets.monster.mo_SkillTag, 8, 0, 2, false));
        pools.Add(Projectile("Fireball", 8, 0, 2, false));
        foreach (string tag in new[] { "Obstacle_Audio", "Food_Audio" })
        {
            GameObject prefab = Make(tag, null, 0, 0, false);
            Add<Obstacle_Audio>(prefab).lifeTime = 0.5f;
            prefab.AddComponent<AudioSource>();
            pools.Add(new Pool { tag = tag, prefab = prefab, size = 4 });
        }
        foreach (SO_Dragon dragon in Assets.dragons)
        {
            // One particle pool of two per dragon, tagged by d_ParticleTag, such as
            // "Particle_Ember".
            GameObject prefab = Make(dragon.d_ParticleTag, null, 0, 0, false);
            Add<Particle>(prefab, "Smoke").duration = 1;
            pools.Add(new Pool { tag = dragon.d_ParticleTag, prefab = prefab, size = 2 });
        }
        M_PoolObject poolManager = Make("Pool").AddComponent<M_PoolObject>();
        // With the camera's orthographic size of 5 the view spans y from -5 to 5, so the pool at
        // -20 is out of sight.
        poolManager.transform.localPosition = new Vector3(0, -20, 0);
        poolManager.pools = pools;

        //The dragon flies on three lanes: -1.5, 0 and 1.5
        GameObject dragonObj = Make("Dragon");
        Dragon_Player dragon_Player = Add<Dragon_Player>(dragonObj);
        dragon_Player.stat = Assets.dragons[0];
        dragon_Player.anim = Anim(dragonObj);
        dragon_Player.sprite = dragonObj.AddComponent<SpriteRenderer>();
        dragon_Player.source = dragonObj.AddComponent<AudioSource>();
        dragon_Player.sourceHit = dragonObj.AddComponent<AudioSource>();
        dragon_Player.clips = new[] { Assets.Clip("Roar"), Assets.Clip("Death") };
        dragon_Player.spawnPoint = new Vector3(200, 0, 0);
        // increment 1.5 is the step between the lanes.
        dragon_Player.increment = 1.5f;
        dragon_Player.speed = dragon_Player.accel = 5;
        dragon_Player.breathDamage = 3;
        Box(dragonObj, PlayerLayer, 1, 1);
        // The breath box is 15 wide and centered 8 ahead, so it covers x from 0.5 to 15.5 in front
        // of the dragon.
        dragon_Player.breath = Breath("Breath", dragonObj.transform, 8, BreathLayer, false, 0);
        // Breath has added an Animator to the breath object, which is read back here.
        dragon_Player.breathAnim = dragon_Player.breath.GetComponent<Animator>();

        GameObject background = Make("Background", null, 0, 0);
        BackGround backGround = background.AddComponent<BackGround>();
        backGround.levelImages = new BGLVL_Images[Assets.levels.Length];
        for (int i = 0; i < Assets.levels.Length; i++)
        {
            backGround.levelImages[i] = new BGLVL_Images { BGLoop = Assets.Blank("Sky " + (i + 1)), BGEnd = Assets.Blank("Castle " + (i + 1)) };
        }
        // Three looper children are created under the background.
        backGround.loopersBG = new GameObject[3];
        for (int i = 0; i < backGround.loopersBG.Length; i++)
        {
            backGround.loopersBG[i] = Make("Looper_" + i, background.transform);
            backGround.loopersBG[i].AddComponent<SpriteRenderer>();
        }
        backGround.loopersDistance = 0.5f;
        backGround.endX = -0.5f;
        backGround.startX = 1f;

        M_Spawner spawner = Make("Spawner").AddComponent<M_Spawner>();
        spawner.breakTime = 1;
        spawner.isSpawn = true;
        spawner.foodTags = new string[Assets.foods.Length];
        for (int i = 0; i < Assets.foods.Length; i++)
        {
            spawner.foodTags[i] = "Food_" + i;
        }
        spawner.obsTags = new[] { "Rock", "Log" };
        // Pattern 0 spawns on the outer lanes, 1 on the middle lane and 2 on all three, with
        // delays of 1, 0.9 and 1.2.
        float[][] lanes = { new[] { -1.5f, 1.5f }, new[] { 0f }, new[] { -1.5f, 0f, 1.5f } };
        float[] delays = { 1f, 0.9f, 1.2f };
        spawner.patterns = new GameObject[lanes.Length];
        for (int i = 0; i < lanes.Length; i++)
        {
            spawner.patterns[i] = Make("Pattern_" + i, spawner.transform, 0, 0, false);
            foreach (float lane in lanes[i])
            {
                // At 1920 by 1080 the view's half-width is 5 × 16/9, about 8.9, so x = 9.5 is just
                // past its right edge.
                Make("Spawn point", spawner.patterns[i].transform, 9.5f, lane).AddComponent<Spawner_Object>().delayTime = delays[i];
            }
        }

        Spawner_Boss spawner_Boss = Make("Boss Spawner").AddComponent<Spawner_Boss>();
        spawner_Boss.Boss1 = Boss("Golem", false, info);
        spawner_Boss.Boss2 = Boss("Dragon Boss", true, info);

        Interface();
    }

    static Pool Projectile(string _tag, int _size, int _freePoints, int _destroyedPoints, bool _hasDrop)
    {
        GameObject prefab = Make(_tag, null, 0, 0, false);
        Projectile_Enemy projectile = Add<Projectile_Enemy>(prefab, _tag);
        projectile.movement_obj = new Movement_Obj { rb = prefab.AddComponent<Rigidbody2D>(), speed = 3, accel = 1, lifeTime = 5 };
        projectile.targetLayer = PlayerLayer;
        projectile.breathLayer = BreathLayer;
        projectile.freePoints = _freePoints;
        projectile.destroyedPoints = _destroyedPoints;
        projectile.hasDrop = _hasDrop;
        // All projectiles share these drop tags, but only Log has hasDrop set.
        projectile.dropTags = new[] { "Food_0", "Food_3" };
        Box(prefab, ItemLayer, 0.8f, 0.8f);
        return new Pool { tag = _tag, prefab = prefab, size = _size };
    }

    //A breath reaches 15 units ahead of its dragon on one lane
    static GameObject Breath(string _name, Transform _parent, float _x, int _layer, bool _isEnemy, int _targetLayer)
    {
        GameObject breathObj = Make(_name, _parent, _x, 0, false);
        DragonB_Player breath = Add<DragonB_Player>(breathObj, "Fire");
        breath.isEnemy = _isEnemy;
        breath.targetLayer = _targetLayer;
        breath.damageToPlayer = 1;
        breath.source = breathObj.AddComponent<AudioSource>();
        Anim(breathObj);
        // A box 0.8 high fits inside one lane, since the lanes are 1.5 apart.
        Box(breathObj, _layer, 15, 0.8f);
        return breathObj;
    }

    static GameObject Boss(string _name, bool _isDragon, LevelInfo _info)
    {
        GameObject bossObj = Make(_name, null, 9.5f, 0, false);
        Monster_Enemy boss = Add<Monster_Enemy>(bossObj, _name);
        boss.isDragon = _isDragon;
        boss.moStat = Assets.monster;
        // The dragon boss uses the level's unlock dragon: level 0 gets Frost (1) and level 2 gets
        // Gold (3).
        boss.draStat = Assets.dragons[_info.unlockedDragonIdx];
        boss.anim = Anim(bossObj);
        boss.source = bossObj.AddComponent<AudioSource>();
        boss.increment = 1.5f;
        boss.dodgeDelay = 0.2f;
        boss.dodgeBackTime = 0.6f;
        // pattern and duration have the same length, 4 for the Golem or 5 for the dragon, and
        // should be changed together.
        boss.pattern = new bool[_isDragon ? 5 : 4];
        boss.duration = _isDragon ? new[] { 1.5f, 1.5f, 1.5f, 1.5f, 2.5f } : new[] { 1.5f, 1.5f, 1.5f, 1.5f };
        boss.s_middle = Make("Middle", bossObj.transform, -1, 0, false);
        // The shoot and food points sit one unit in front of the boss on the lower and upper
        // lanes.
        boss.s_sides = new[] { Make("Side_Down", bossObj.transform, -1, -1.5f, false), Make("Side_Up", bossObj.transform, -1, 1.5f, false) };
        boss.s_food = new[] { Make("Food_Down", bossObj.transform, -1, -1.5f, false), Make("Food_Up", bossObj.transform, -1, 1.5f, false) };
        boss.shootTime = 0.6f;
        boss.breakTime = 0.5f;
        boss.foodTags = new[] { "Food_0", "Food_3", "Food_6" };
        // Food_9 is the Golden Egg, the only myth food.
        boss.foodDrop = "Food_9";
        boss.targetLayer = BreathLayer;
        Box(bossObj, EnemyLayer, 1.5f, 1.5f);
        if (_isDragon)
        {
            // The enemy breath faces left, covering x from -15.5 to -0.5, and hits only
            // PlayerLayer.
            boss.breath = Breath("Enemy Breath", bossObj.transform, -8, EnemyBreathLayer, true, PlayerLayer);
            boss.breathAnim = boss.breath.GetComponent<Animator>();
        }
        return bossObj;
    }

    static void Interface()
    {
        RectTransform canvas = Panel("Canvas", null);
        // The canvas takes the screen size, 1920 by 1080.
        canvas.sizeDelta = new Vector2(Screen.width, Screen.height);
        UI_Gameplay ui = canvas.gameObject.AddComponent<UI_Gameplay>();
        UnityAction click = ui.SoundClick;
        ui.Canvas_Rect = canvas;
        ui.deathDelay = 1;

        ui.Navigator_Rect = Panel("Navigator", canvas);
        ui.navigator = ui.Navigator_Rect.gameObject.AddComponent<Slider>();
        ui.navEnemies = new[] { Panel("Boss_1", ui.Navigator_Rect), Panel("Boss_2", ui.Navigator_Rect) };
        // Pause and Resume both call Button_Pause.
        MakeButton("Pause", canvas, ui.Button_Pause, click);

        UI_Hearts hearts = Make("Hearts", canvas).AddComponent<UI_Hearts>();
        hearts.fullHearts = Assets.Blank("Heart");
        hearts.emptyHearts = Assets.Blank("Empty Heart");
        // Six hearts match the highest max health, Gold's 3 + 3.
        hearts.hearts = new Image[6];
        for (int i = 0; i < hearts.hearts.Length; i++)
        {
            hearts.hearts[i] = Panel("Heart_" + (i + 1), hearts.transform).gameObject.AddComponent<Image>();
            hearts.hearts[i].sprite = hearts.fullHearts;
        }
        UI_Energy energy = Make("Energy", canvas).AddComponent<UI_Energy>();
        energy.energyBar = energy.gameObject.AddComponent<Slider>();
        UI_Score score = Make("Score", canvas).AddComponent<UI_Score>();
        score.scoreText = Label("Score Text", score.transform, "0");
        score.anim = Anim(score.gameObject);

        ui.Pause_Rect = Panel("Pause Menu", canvas, false);
        ui.Pause_UI = ui.Pause_Rect.gameObject;
        MakeButton("Resume", ui.Pause_Rect, ui.Button_Pause, click);
        MakeButton("Home", ui.Pause_Rect, ui.Button_Home, click);

        ui.GameOver_Rect = Panel("Game Over", canvas, false);
        ui.GameOver_UI = ui.GameOver_Rect.gameObject;
        MakeButton("Revive", ui.GameOver_Rect, ui.Button_Revive, click);
        MakeButton("Restart", ui.GameOver_Rect, ui.Button_Restart, click);
        // This is the second "Home" button; a Click by name reaches whichever "Home" comes first.
        MakeButton("Home", ui.GameOver_Rect, ui.Button_Home, click);

        ui.End_Rect = Panel("End", canvas, false);
        ui.End_UI = ui.End_Rect.gameObject;
        ui.HighScore = Label("High Score", ui.End_Rect, "Score");
        ui.EndReward = Label("Rewards", ui.End_Rect);
        ui.EndHighScore = Label("End Score", ui.End_Rect);
        MakeButton("Home", ui.End_Rect, ui.Button_Home, click);
    }
    #endregion
}
