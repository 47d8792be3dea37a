/*
 * Build is the single entry point: it clears the built table, then fills it through Menu or
 * Office. Those two methods make their objects with Make, which registers each one by name. Make
 * registers an object only when it is top-level or its parent is itself registered, which is why
 * Find can return inactive ones later. A later object with the same name replaces an earlier one.
 * Prefab makes objects through GameObject.Asset instead, so they stay out of the table, and so do
 * their children, such as an enemy's weapon and blood. References between objects are set directly
 * on fields, in code order, not looked up.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the game's two scenes as the Unity editor would have saved them: every object made and
/// every field filled before Awake runs. Objects are named after the field they fill.
/// </summary>
public static class Scenes
{
    /// <summary>The objects the current scene was built with, active or not, by name.</summary>
    static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();

    public static void Build(string scene)
    {
        System.Console.WriteLine("scene: " + scene);
        // Cleared first, so the previous scene's names no longer resolve through the table.
        built.Clear();
        if (scene == "Menu")
        {
            Menu();
        }
        else if (scene == "office environment")
        {
            Office();
        }
        else
        {
            // An unknown scene name builds nothing and leaves the table empty.
            Debug.LogError("no scene named " + scene);
        }
    }

    /// <summary>An object the scene was built with, active or not, else an active one of that name.</summary>
    public static GameObject Find(string name)
    {
        GameObject go;
        // The table is checked before GameObject.Find, so a built inactive object is still found.
        // Names that were not built fall back to active objects only.
        return built.TryGetValue(name, out go) ? go : GameObject.Find(name);
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent == null ? null : parent.transform;
        // Active is the default; here only cameraEffect, levelFailComplete, pausePanel and each
        // enemy's blood are made inactive.
        go.SetActive(active);
        // For example, 'active3' is registered because its parent '3' is. An enemy's 'weapon' is
        // not, because its parent is a prefab.
        if (parent == null || built.ContainsValue(parent))
        {
            // The indexer is used, not Add, so a repeated name replaces the earlier entry instead
            // of throwing.
            built[name] = go;
        }
        return go;
    }

    static T Make<T>(string name, GameObject parent = null) where T : Component
    {
        // The component's GameObject carries the given name, so the field it fills can be found by
        // that name.
        return Make(name, parent).AddComponent<T>();
    }

    static TextMesh Text(string name)
    {
        return Make<TextMesh>(name);
    }

    /// <summary>A panel that slides in from the side: position 0 shows it, 1 hides it.</summary>
    static AnimateTweenUsingPositionArray Panel(string name)
    {
        AnimateTweenUsingPositionArray panel = Make<AnimateTweenUsingPositionArray>(name);
        // Position 1 is 1000 units across at the same height. The panel starts there, off screen,
        // until it is moved to 0.
        panel.positions = new Vector3[] { new Vector3(0, 20, 0), new Vector3(1000, 20, 0) };
        panel.transform.localPosition = panel.positions[1];
        return panel;
    }

    static void Menu()
    {
        MainMenu menu = Make<MainMenu>("MainMenu");
        menu.fadeOverlay = Make<CameraFade>("fadeOverlay");
        menu.door = Make("door");
        menu.player = Make("player");
        Controller3DExample1 controller = menu.player.AddComponent<Controller3DExample1>();
        controller.beforeDoor = new Vector3(0, 0, -2);
        controller.throughDoor = new Vector3(0, 0, 3);
        // The player starts at beforeDoor, which matches the controller's untoggled state; the
        // first togglePosition moves it through the door.
        menu.player.transform.position = controller.beforeDoor;
        // One Animator serves as both anim and playerAnim.
        menu.anim = menu.playerAnim = menu.player.AddComponent<Animator>();
        Make<EnterExitDoor>("EnterExitDoor", menu.player);
        NewStoreScript store = Make<NewStoreScript>("StorePrefab");
        // Four labels, so refreshItems covers items 1 to 4. They are top-level objects, not
        // children of StorePrefab.
        store.itemLabels = new TextMesh[] { Text("item1"), Text("item2"), Text("item3"), Text("item4") };
        menu.StorePrefab = store.gameObject;
        menu.StoreScreen = Make("StoreScreen");
        menu.StoreScreen.transform.localEulerAngles = new Vector3(0, 0, -180);
        Make<tk2dUIScrollableArea>("StoreScrollArea", menu.StoreScreen);
        menu.StoreButton = Make("StoreButton");
        menu.StoreButton.transform.localEulerAngles = new Vector3(90, 0, 0);
        menu.PlayButton = Make("PlayButton");
        menu.BackButton = Panel("BackButton");
        menu.Energy = Panel("Energy");
        menu.LevelsMain = Panel("LevelsMain");
        menu.RateUs = Panel("RateUs");
        menu.LevelUp = Panel("LevelUp");
        menu.IAPScreen = Panel("IAPScreen");
        // The in-app handler sits on the IAPScreen panel's own object. The store's inAppPanel
        // points at that same object, so ShowInAppPanel slides this panel.
        InAppScreenHandler iap = menu.IAPScreen.gameObject.AddComponent<InAppScreenHandler>();
        iap.coinCurrency = Text("IAPcoinCurrency");
        iap.cashCurrency = Text("IAPcashCurrency");
        iap.CoinsPanel = Make("CoinsPanel");
        iap.CashPanel = Make("CashPanel");
        store.inAppPanel = iap.gameObject;
        menu.connectingScreenTxt = Text("connectingScreenTxt");
        menu.coinCurrency = Text("coinCurrency");
        menu.cashCurrency = Text("cashCurrency");
        menu.energyFillText = Text("energyFillText");
        menu.levelNumber = Text("levelNumber");
        menu.levelBar = Make("levelBar").transform;
        menu.levelUpScreenVal = Text("levelUpScreenVal");
        menu.levelUpScreenReward = Text("levelUpScreenReward");
        menu.energyTime = Text("energyTime");
        menu.energyFillButton = Make("energyFillButton");
        menu.levels = Make<LevelButtonsInitializer>("levels");
        // Fifteen buttons named '1' to '15', each a registered child of levels, with level i
        // stored at index i - 1. Their state objects are named 'active' or 'locked' plus the
        // number.
        menu.levels.levels = new LevelButtonController[15];
        for (int i = 1; i <= 15; i++)
        {
            LevelButtonController button = Make<LevelButtonController>(i.ToString(), menu.levels.gameObject);
            button.level = i;
            button.activeState = Make("active" + i, button.gameObject);
            button.lockedState = Make("locked" + i, button.gameObject);
            button.menu = menu;
            menu.levels.levels[i - 1] = button;
        }
        menu.energyRefillSound = Make<AudioSource>("energyRefillSound");
        menu.energyConsumedSound = Make<AudioSource>("energyConsumedSound");
        menu.levelUpSound = Make<AudioSource>("levelUpSound");
        menu.shopSound = Make<AudioSource>("shopSound");
        menu.mEnergyBar = Make<EnergyBar>("mEnergyBar");
        // The fill is a child of the bar, and updateBar scales it along X; energyText is a
        // separate top-level object.
        menu.mEnergyBar.fill = Make("energyFill", menu.mEnergyBar.gameObject).transform;
        menu.mEnergyBar.energyText = Text("energyText");
        menu.loading = Make("loading");
        Make<TapdaqManager>("TapdaqManager");
        Make<UpsightAdmanager>("UpsightManager").gameObject.tag = "UpsightManager";
    }

    static void Office()
    {
        HudScript hud = Make<HudScript>("HUD");
        hud.gameObject.AddComponent<TapdaqCaller>();
        hud.gameObject.AddComponent<ShowTapdaq>().tapdaqManager = Make<TapdaqManager>("TapdaqManager");
        // Built inactive, like levelFailComplete and pausePanel, so show reaches it but tap does
        // not until it is activated.
        hud.cameraEffect = Make("cameraEffect", null, false);
        hud.hudCamera = Make<tk2dCamera>("hudCamera");
        hud.TimerSprite = Make<tk2dClippedSprite>("TimerSprite");
        hud.timerText = Text("timerText");
        hud.playerWin = Make<AudioSource>("playerWin");
        hud.playerLoose = Make<AudioSource>("playerLoose");
        hud.BGMusic = Make<AudioSource>("BGMusic");
        hud.healthBar = Make<tk2dUIProgressBar>("healthBar");
        hud.txtCash = Text("txtCash");
        hud.txtCoin = Text("txtCoin");
        hud.txtLvl = Text("txtLvl");
        hud.txtEnemyCount = Text("txtEnemyCount");
        hud.txtEscapeCount = Text("txtEscapeCount");
        hud.missionDetail = Text("missionDetail");
        hud.missionDetail1 = Text("missionDetail1");
        hud.HealthBar = Make("HealthBar");
        hud.PowerBar = Make("PowerBar");
        hud.hBarSprite = Make<tk2dSprite>("hBarSprite");
        hud.levelFailComplete = Make("levelFailComplete", null, false);
        hud.hudItems = Make("hudItems");
        hud.gameItems = Make("gameItems");
        hud.pausePanel = Make("pausePanel", null, false);
        hud.plusBtnSound = Make<AudioSource>("plusBtnSound");
        hud.RateUs = Panel("RateUs");
        hud.LevelUp = Panel("LevelUp");
        hud.MissionScreen = Panel("MissionScreen");
        hud.levelUpScreenVal = Text("levelUpScreenVal");
        hud.levelUpSound = Make<AudioSource>("levelUpSound");
        hud.player = Make("player");
        // AIController's default target tag and AttackAnimationEventReciever's lookup both find
        // this object by this tag.
        hud.player.tag = Constants.TANK3D_TAG_PLAYER;
        // The HUD hears every hit on the player, with the health left and the total.
        hud.player.AddComponent<HealthController>().onHit += hud.onPlayerHit;
        hud.player.AddComponent<CharacterController>();
        // The player's NavMeshAgent is a disabled child object, not a component on the player
        // itself.
        Make<NavMeshAgent>("playerAgent", hud.player).enabled = false;
        EnemySpawnManager spawn = Make<EnemySpawnManager>("spawnManager");
        // Two enemy prefabs: Enemy at index 0 and Guard at index 1.
        spawn.enemyPrefabs = new GameObject[] { Enemy("Enemy"), Enemy("Guard") };
        spawn.HUDscript = hud;
        hud.spawnManager = spawn;
        spawn.wife = Make("wife");
        // SettingTransform steers through the NavMeshAgent added next on this same object, so the
        // two must stay together.
        spawn.wife.AddComponent<CivIllansEnabling>();
        spawn.wife.AddComponent<NavMeshAgent>();
        spawn.escapeCheckPoint = Make("escapeCheckPoint");
        spawn.safeArea = Make("safeArea");
        spawn.guidingArrow = Make("guidingArrow");
        KillBonusManager bonuses = Make<KillBonusManager>("KillBonusManager");
        bonuses.hud = hud;
        bonuses.healthBonus = Prefab<Bonus>("healthBonus").gameObject;
        bonuses.cashBonus = Prefab<Bonus>("cashBonus").gameObject;
        // Only the cash bonus gets a tag.
        bonuses.cashBonus.tag = "CashBonus";
        bonuses.TimeBonus = Prefab<Bonus>("TimeBonus").gameObject;
    }

    static T Prefab<T>(string name) where T : Component
    {
        // Made through GameObject.Asset rather than Make, so it never enters the built table.
        return GameObject.Asset(name).AddComponent<T>();
    }

    static GameObject Enemy(string name)
    {
        GameObject enemy = Prefab<AIController>(name).gameObject;
        enemy.tag = Constants.TANK3D_TAG_ENEMY;
        // Only characterType is set; health keeps its default of 100.
        enemy.AddComponent<HealthController>().characterType = HealthController.ObjectType.ENEMY;
        // The receiver reads this object's AIController for the target tag and applies the child
        // weapon's hitDamage.
        enemy.AddComponent<AttackAnimationEventReciever>().weapon = Make<Weapon>("weapon", enemy);
        enemy.AddComponent<Animator>();
        enemy.AddComponent<CapsuleCollider>();
        enemy.AddComponent<NavMeshAgent>();
        // The blood child starts inactive until spillBlood activates it.
        enemy.AddComponent<bloodSpillScript>().blood = Make("blood", enemy, false);
        return enemy;
    }
}
