using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;
using Zalletro.Managers;
using Zalletro.World.Logics;

/// <summary>The town scene as the game's scene holds it: MenuManager with its input, GUI, night, windows, HUD texts and building prefabs.</summary>
public abstract class TownScene : SceneTest
{
    protected readonly GameObject Scene;
    protected MenuManager Menu;
    protected PlayerInput Input;
    protected EventSystem Events;
    protected Transform Canvas, Town;
    protected RepareWindow Repare;
    protected InfoProdWindow Prod;
    protected InfoArmyWindow Army;
    protected BuildWindow BuildWin;
    protected readonly Texture2D DayCursor = new Texture2D(1, 1), NightCursor = new Texture2D(1, 1);
    protected int Bought, Destroyed, Days, Nights, Opened, Closed;

    // After SceneTest's reset, which field initialisers would precede.
    protected TownScene() => Scene = Root();

    protected static Sprite NewSprite() => Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);

    protected static GameObject Child(Transform parent, string name, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        go.transform.SetParent(parent);
        return go;
    }

    protected static T Text<T>(Transform parent, string name) where T : Component => Child(parent, name).AddComponent<T>();

    private T Window<T>(string name) where T : BaseWindow
    {
        GameObject go = Child(Canvas, name, typeof(RectTransform));
        ((RectTransform)go.transform).sizeDelta = new Vector2(200, 100);
        T window = go.AddComponent<T>();
        window.Canvas = go.AddComponent<CanvasGroup>();
        window.Canvas.alpha = 0;
        foreach (var field in typeof(T).GetFields().Where(f => f.FieldType == typeof(Image) || f.FieldType == typeof(TMP_Text)))
        {
            field.SetValue(window, Child(go.transform, field.Name).AddComponent(field.FieldType));
        }
        Set(Menu.Windows, name, window);
        return window;
    }

    protected MenuManager MakeTown()
    {
        GameObject menu = Child(Scene.transform, "MenuManager");
        Input = menu.AddComponent<PlayerInput>();
        Menu = menu.AddComponent<MenuManager>();
        Events = menu.AddComponent<EventSystem>();
        Canvas = Child(Scene.transform, "Canvas", typeof(RectTransform)).transform;
        Canvas.localScale = new Vector3(2, 2, 2);
        Menu.Canvas = Canvas.gameObject.AddComponent<Canvas>();
        Menu.audioMixer = new AudioMixer();
        Menu.DayCursor = DayCursor;
        Menu.NightCursor = NightCursor;
        Menu.BuyEvent.AddListener(() => Bought++);
        Menu.DestroyEvent.AddListener(() => Destroyed++);
        Menu.OpenMenuEvent.AddListener(() => Opened++);
        Menu.CloseMenuEvent.AddListener(() => Closed++);
        Menu.Night.DayEvent.AddListener(() => Days++);
        Menu.Night.NightEvent.AddListener(() => Nights++);

        Repare = Window<RepareWindow>("RepareWindow");
        Prod = Window<InfoProdWindow>("InfoProdWindow");
        Army = Window<InfoArmyWindow>("InfoArmyWindow");
        BuildWin = Window<BuildWindow>("BuildWindow");
        Window<CastleWindow>("CastleWindow");
        Window<HiringWindow>("HiringWindow");

        GUI gui = Menu.GUI;
        gui.Day_HUD = Child(Canvas, "Day_HUD");
        gui.Night_HUD = Child(Canvas, "Night_HUD");
        gui.Night_HUD.SetActive(false);
        gui.Menu = Child(Canvas, "Menu");
        Child(gui.Menu.transform, "Main");
        Child(gui.Menu.transform, "Settings").SetActive(false);
        gui.Fade = Text<CanvasGroup>(Canvas, "Fade");
        gui.MasterSlider = Text<Slider>(Canvas, "Master");
        gui.SoundSlider = Text<Slider>(Canvas, "Sound");
        gui.MusicSlider = Text<Slider>(Canvas, "Music");
        gui.FullscreenToggle = Text<Toggle>(Canvas, "Fullscreen");
        gui.ResolutionDropdown = Text<TMP_Dropdown>(Canvas, "Resolution");
        gui.CameraAnim = Text<Animator>(Scene.transform, "Camera");
        gui.DayText = Text<TMP_Text>(Canvas, "Day");

        Night night = Menu.Night;
        night.NightSky = Child(Scene.transform, "NightSky");
        night.NightSky.SetActive(false);
        night.DayCamera = gui.CameraAnim.gameObject;
        night.Player = Child(Scene.transform, "Player2D");
        night.Player.SetActive(false);
        night.Start = Child(Scene.transform, "Start").transform;
        for (int i = 0; i < 3; i++)
            Child(night.Start, "Point" + i).transform.position = new Vector3(i * 10, 5, 0);
        night.Spots = Child(Scene.transform, "Spots");
        night.Spots.SetActive(false);
        for (int i = 0; i < 20; i++)
            Child(night.Spots.transform, "Spot" + i);
        night.Enemys = Child(Scene.transform, "Enemys");

        Set(Menu.Buildings, "Sawmill", Host.Prefab("Sawmill"));
        Set(Menu.Buildings, "Sawmill_Abandoned", Host.Prefab("Sawmill_Abandoned"));
        Town = Child(Scene.transform, "Town").transform;
        return Menu;
    }

    protected ClickableBuilding Building(TypeWindow type, Vector3 position)
    {
        GameObject go = Child(Town, "Site");
        go.transform.position = position;
        go.transform.rotation = Quaternion.Euler(0, 0, 30);
        ClickableBuilding building = go.AddComponent<ClickableBuilding>();
        building.TypeWindow = type;
        return building;
    }

    /// <summary>Loads the scene and runs its first frame; the pointer is at the given place.</summary>
    protected void Play(float x = 500, float y = 500)
    {
        Scene.SetActive(true);
        Host.Frame();
        Pointer.current = new Pointer();
        Pointer.current.position.SetValue(new Vector2(x, y));
    }

    protected static GameObject Pulse(Vector3 position, float radius, float value)
    {
        GameObject go = new GameObject("Pulse", typeof(CapsuleCollider2D));
        go.transform.position = position;
        Pulse pulse = go.AddComponent<Pulse>();
        pulse.radius = radius;
        pulse.Value = value;
        return go;
    }

    protected static void Hit(Component target, GameObject pulse) => target.SendMessage("OnTriggerEnter2D", pulse.GetComponent<Collider2D>());

    protected static bool Shown(BaseWindow window) => window.Canvas.alpha == 1 && window.Canvas.interactable && window.Canvas.blocksRaycasts;
}

public class TownWindowTests : TownScene
{
    [Fact]
    public void AClickOpensTheBuildingsWindowFilledAtThePointerKeptOnTheScreen()
    {
        MakeTown();
        Sprite rank = NewSprite(), mill = NewSprite(), wood = NewSprite();
        ClickableBuilding soldier = Building(TypeWindow.InfoArmy, Vector3.zero);
        soldier.InfoArmyValues.Name = "Gimli";
        soldier.InfoArmyValues.RankImg = rank;
        soldier.InfoArmyValues.BeerNeed = "2";
        ClickableBuilding mine = Building(TypeWindow.InfoProd, Vector3.zero);
        mine.InfoProdValues.Title = "Mine";
        mine.InfoProdValues.ResourseIncome = "+4";
        ClickableBuilding site = Building(TypeWindow.Repare, Vector3.zero);
        RepareValues values = site.RepareValues;
        values.Title = "Sawmill";
        values.SourceImg = mill;
        values.ResourseImg = wood;
        values.WoodNeed = "10";
        values.OreNeed = "5";
        values.BuildName = "Sawmill";
        Play(1900, 50);

        soldier.SendMessage("OnMouseDown");
        Assert.True(Shown(Army));
        Assert.Equal("Gimli", Army.Name.text);
        Assert.Equal("2", Army.BeerNeed.text);
        Assert.Same(rank, Army.RankImg.sprite);

        mine.SendMessage("OnMouseDown");
        Assert.False(Shown(Army));
        Assert.Equal(0f, Army.Canvas.alpha);
        Assert.Equal("Mine", Prod.Title.text);
        Assert.Equal("+4", Prod.ResourseIncome.text);

        site.SendMessage("OnMouseDown");
        Assert.Equal(0f, Prod.Canvas.alpha);
        Assert.True(Shown(Repare));
        Assert.Same(site.gameObject, Repare.Sender);
        Assert.Equal(("Sawmill", "10", "5", "Sawmill"), (Repare.Title.text, Repare.WoodNeed.text, Repare.OreNeed.text, Repare.BuildName));
        Assert.Same(mill, Repare.IconImg.sprite);
        Assert.Same(mill, Repare.SourceImg.sprite);
        Assert.Same(wood, Repare.ResourseImg.sprite);
        // (1900, 50) + (-100, -100), kept inside 1920 x 1080 for a 200 x 100 window at canvas scale 2.
        Assert.Equal(new Vector3(1720, 100, 0), Repare.transform.position);
        Assert.Equal(Canvas.childCount - 1, Repare.transform.GetSiblingIndex());
    }

    [Fact]
    public void NothingOpensAtNightOrWithThePointerOverUI()
    {
        MakeTown();
        ClickableBuilding site = Building(TypeWindow.Repare, Vector3.zero);
        Play();

        Events.PointerOverGameObject = true;
        site.SendMessage("OnMouseDown");
        Assert.False(Shown(Repare));

        Events.PointerOverGameObject = false;
        Menu.SwitchToNight();
        site.SendMessage("OnMouseDown");
        Assert.False(Shown(Repare));
        Assert.Null(Repare.Sender);
    }

    [Fact]
    public void AnInfoWindowKeepsItsResourceImageWhenTheBuildingHasNone()
    {
        MakeTown();
        Sprite ore = NewSprite();
        ClickableBuilding mine = Building(TypeWindow.InfoProd, Vector3.zero);
        mine.InfoProdValues.ResourseImg = ore;
        ClickableBuilding pit = Building(TypeWindow.InfoProd, Vector3.zero);
        pit.InfoProdValues.Title = "Pit";
        Play();

        mine.SendMessage("OnMouseDown");
        pit.SendMessage("OnMouseDown");

        Assert.Equal("Pit", Prod.Title.text);
        Assert.Same(ore, Prod.ResourseImg.sprite);
    }
}

public class TownBuildTests : TownScene
{
    [Fact]
    public void TheRepairWindowsBuildReplacesTheSenderWithTheNamedBuilding()
    {
        MakeTown();
        ClickableBuilding site = Building(TypeWindow.Repare, new Vector3(5, 2, 0));
        site.RepareValues.BuildName = "Sawmill";
        Play();

        site.SendMessage("OnMouseDown");
        Repare.Build();
        Host.Frame();

        Transform mill = Town.GetChild(0);
        Assert.Equal(1, Town.childCount);
        Assert.Equal("Sawmill(Clone)", mill.name);
        Assert.Equal(new Vector3(5, 2, 0), mill.position);
        Assert.Equal(30f, mill.eulerAngles.z, 3);
        Assert.True(site == null);
        Assert.Equal(1, Bought);
        Assert.False(Shown(Repare));
        Assert.Null(Repare.Sender);
    }

    [Fact]
    public void NothingIsBuiltAtNightForAnEmptyNameOrWithoutASender()
    {
        MakeTown();
        ClickableBuilding site = Building(TypeWindow.Build, Vector3.zero);
        Play();

        Menu.Build("");
        Menu.Build("1Sawmill");
        site.SendMessage("OnMouseDown");
        Menu.SwitchToNight();
        Menu.Build("1Sawmill");
        Host.Frame();
        Assert.Equal(1, Town.childCount);
        Assert.Equal(0, Bought);

        // By day the build window's button builds for the window's sender.
        Menu.SwitchToDay();
        Menu.Build("1Sawmill");
        Host.Frame();
        Assert.Equal("Sawmill(Clone)", Town.GetChild(0).name);
        Assert.Equal(1, Town.childCount);
        Assert.Equal(1, Bought);
    }
}

public class TownDestroyTests : TownScene
{
    private DestroyBuilding MakeMill(float health)
    {
        MakeTown();
        GameObject mill = Child(Town, "Sawmill");
        mill.transform.position = new Vector3(3, 4, 0);
        DestroyBuilding building = mill.AddComponent<DestroyBuilding>();
        building.BuildName = "Sawmill_Abandoned";
        building.Healh = health;
        Play();
        return building;
    }

    [Fact]
    public void PulsesDestroyTheBuildingIntoTheNamedRuin()
    {
        DestroyBuilding mill = MakeMill(50);

        Hit(mill, Pulse(new Vector3(3, 5, 0), 4, 50));
        Assert.Equal(12.5f, mill.Healh, 3);
        Hit(mill, Pulse(new Vector3(3, 5, 0), 4, 50));
        Host.Frame();

        Assert.True(mill == null);
        Assert.Equal(1, Destroyed);
        Assert.Equal("Sawmill_Abandoned(Clone)", Town.GetChild(0).name);
        Assert.Equal(new Vector3(3, 4, 0), Town.GetChild(0).position);
        Assert.Equal(1, Town.childCount);
    }

    [Fact]
    public void DamageFallsToNothingAtTheRadiusAndBeyondIt()
    {
        DestroyBuilding mill = MakeMill(100);

        Hit(mill, Pulse(new Vector3(7, 4, 0), 4, 50));
        Hit(mill, Pulse(new Vector3(30, 4, 0), 4, 50));
        Hit(mill, new GameObject("Stone", typeof(CapsuleCollider2D)));
        Assert.Equal(100f, mill.Healh);

        Hit(mill, Pulse(new Vector3(3, 4, 0), 4, 50));
        Assert.Equal(50f, mill.Healh);
    }
}

public class TownEnemyTests : TownScene
{
    private Enemy MakeEnemy(out int[] events)
    {
        GameObject go = Child(Scene.transform, "Enemy", typeof(Rigidbody2D), typeof(Animator), typeof(SpriteRenderer), typeof(CapsuleCollider2D));
        Movement2D movement = go.AddComponent<Movement2D>();
        movement.speed = 5;
        Enemy enemy = go.AddComponent<Enemy>();
        enemy.Target = Child(Scene.transform, "Castle").transform;
        enemy.Target.position = new Vector3(3, 0, 0);
        enemy.Range = 1.05f;
        enemy.AttackEventDelay = 0.5f;
        enemy.FullAttackDelay = 1f;
        int[] counts = events = new int[3];
        enemy.AttackEvent.AddListener(() => counts[0]++);
        enemy.HitEvent.AddListener(() => counts[1]++);
        enemy.DeathEvent.AddListener(() => counts[2]++);
        Scene.SetActive(true);
        return enemy;
    }

    private static bool Trigger(Enemy enemy, string name) => enemy.GetComponent<Animator>().GetTrigger(Animator.StringToHash(name));

    [Fact]
    public void TheEnemyWalksToItsTargetAndAttacksInRange()
    {
        Enemy enemy = MakeEnemy(out int[] events);

        Host.Run(0.2f);
        Assert.Equal(1f, enemy.transform.position.x, 3);
        Assert.True(enemy.GetComponent<Animator>().GetBool(Animator.StringToHash("IsWalk")));
        Assert.False(Trigger(enemy, "Attack"));

        Host.Run(0.25f);
        Assert.True(Trigger(enemy, "Attack"));
        Assert.True(enemy.StopOn);
        Assert.Equal(2f, enemy.transform.position.x, 3);

        Host.Run(0.45f);
        Assert.Equal(0, events[0]);
        Host.Run(0.1f);
        Assert.Equal(1, events[0]);
        Assert.True(enemy.StopOn);
        // The next attack starts without a step either.
        Host.Run(1f);
        Assert.Equal(2, events[0]);
        Assert.Equal(2f, enemy.transform.position.x, 3);
    }

    [Fact]
    public void APulseHurtsByAtLeastATenthCancelsTheAttackAndKillsAtZero()
    {
        Enemy enemy = MakeEnemy(out int[] events);
        enemy.Target.position = new Vector3(0.5f, 0, 0);
        enemy.Healh = 10;
        Host.Frame();
        Host.Frame();
        Assert.True(enemy.StopOn);

        Hit(enemy, Pulse(new Vector3(9, 0, 0), 4, 50));
        Assert.Equal(9.9f, enemy.Healh, 3);
        Assert.Equal(1, events[1]);
        Assert.True(Trigger(enemy, "Damage"));
        Host.Run(0.6f);
        Assert.Equal(0, events[0]);

        // Killed while its next attack is pending.
        Host.Run(0.5f);
        Hit(enemy, Pulse(Vector3.zero, 4, 50));
        Assert.Equal(1, events[2]);
        Assert.Equal(1, events[1]);
        Assert.True(enemy.GetComponent<Animator>().GetBool(Animator.StringToHash("IsDeath")));
        Assert.False(enemy.GetComponent<CapsuleCollider2D>().enabled);
        Assert.False(enemy.On);

        Hit(enemy, Pulse(Vector3.zero, 4, 50));
        Host.Run(2f);
        Assert.Equal((0, 1, 1), (events[0], events[1], events[2]));
        Assert.Equal(0f, enemy.transform.position.x);
    }
}

public class TownPlayerTests : TownScene
{
    [Fact]
    public void MoveAndFireFromTheMenusInputWalkFlipAndAttack()
    {
        MakeTown();
        GameObject go = Child(Scene.transform, "Hero", typeof(Rigidbody2D), typeof(Animator), typeof(SpriteRenderer));
        Movement2D movement = go.AddComponent<Movement2D>();
        movement.speed = 2;
        movement.baseStepSpeed = 0.5f;
        int steps = 0, attacks = 0;
        movement.StepEvents.WalkEvent.AddListener(() => steps++);
        Player player = go.AddComponent<Player>();
        player.AttackEvent.AddListener(() => attacks++);
        Animator animator = go.GetComponent<Animator>();
        Play();

        Input.actions["Move"].SetValue(new Vector2(-1, 0));
        Input.actions["Fire"].Press();
        Host.Run(0.9f);

        Assert.InRange(go.transform.position.x, -1.85f, -1.75f);
        Assert.True(animator.GetBool(Animator.StringToHash("IsWalk")));
        Assert.True(go.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(2, steps);
        Assert.True(animator.GetTrigger(Animator.StringToHash("Attack")));
        player.Attack();
        Assert.Equal(1, attacks);

        player.SetActive(false);
        float x = go.transform.position.x;
        Host.Run(0.5f);
        Assert.Equal(x, go.transform.position.x);
        Assert.False(animator.GetBool(Animator.StringToHash("IsWalk")));
    }
}

public class TownDayNightTests : TownScene
{
    [Fact]
    public void NightShowsThePlayerAtAStartWithTheNightHudAndDayUndoesIt()
    {
        MakeTown();
        Child(Menu.Night.Enemys.transform, "Enemy1");
        Child(Menu.Night.Enemys.transform, "Enemy2");
        Play();
        Assert.Same(DayCursor, Cursor.CurrentTexture);
        Host.Run(0.95f);
        Assert.Equal(0, Days);
        Host.Run(0.1f);
        Assert.Equal(1, Days);

        Menu.SwitchToNight();
        Night night = Menu.Night;
        Assert.True(night.On && night.NightSky.activeSelf && night.Player.activeSelf && night.Spots.activeSelf);
        Assert.False(night.DayCamera.activeSelf);
        Assert.Contains(Enumerable.Range(0, 3), i => night.Start.GetChild(i).position == night.Player.transform.position);
        Assert.True(Menu.GUI.Night_HUD.activeSelf);
        Assert.False(Menu.GUI.Day_HUD.activeSelf);
        var spots = Enumerable.Range(0, 20).Select(i => night.Spots.transform.GetChild(i).gameObject.activeSelf).ToList();
        Assert.Contains(true, spots);
        Assert.Contains(false, spots);
        Assert.Same(NightCursor, Cursor.CurrentTexture);
        Assert.Equal(1, Nights);

        Menu.SwitchToDay();
        Host.Frame();
        Assert.False(night.On || night.NightSky.activeSelf || night.Player.activeSelf || night.Spots.activeSelf || Menu.GUI.Night_HUD.activeSelf);
        Assert.True(night.DayCamera.activeSelf && Menu.GUI.Day_HUD.activeSelf);
        Assert.Equal(0, night.Enemys.transform.childCount);
        Assert.Same(DayCursor, Cursor.CurrentTexture);
        Assert.Equal(2, Days);
    }
}

public class TownMenuTests : TownScene
{
    [Fact]
    public void EscTogglesTheMenuAndItsButtonsSelectLoadAndExit()
    {
        MakeTown();
        Play();
        GameObject menu = Menu.GUI.Menu;

        Input.actions["ESC"].Press();
        Host.Frame();
        Assert.False(menu.activeSelf);
        Input.actions["ESC"].Press();
        Host.Frame();
        Assert.True(menu.activeSelf);
        Assert.Equal((1, 1), (Closed, Opened));

        Menu.SelectPanel("Settings");
        Assert.False(menu.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(menu.transform.GetChild(1).gameObject.activeSelf);
        Menu.LoadScene("Maze");
        Assert.Equal("Maze", UnityEngine.SceneManagement.SceneManager.LastLoadedScene);
        Menu.ExitApp();
        Assert.True(Application.HasQuit);
    }

    [Fact]
    public void AtNightEscIsSilentAndAnUnknownPanelIsLogged()
    {
        MakeTown();
        Play();
        Menu.SwitchToNight();

        Input.actions["ESC"].Press();
        Host.Frame();
        Input.actions["ESC"].Press();
        Host.Frame();
        Assert.True(Menu.GUI.Menu.activeSelf);
        Assert.Equal((0, 0), (Closed, Opened));

        Logs.Clear();
        Menu.SelectPanel("Shop");
        Assert.Contains(Logs, l => l.Contains("'Shop'"));
    }
}

public class TownSettingsTests : TownScene
{
    [Fact]
    public void SlidersToggleAndDropdownSetTheMixerTheModeAndTheResolution()
    {
        MakeTown();
        GUI gui = Menu.GUI;
        gui.MasterSlider.value = 0.1f;
        gui.SoundSlider.value = 1f;
        gui.MusicSlider.value = 0.01f;
        Play();

        float Mixer(string name) => Menu.audioMixer.GetFloat(name, out float value) ? value : float.NaN;
        Assert.Equal(-20f, Mixer("masterVolume"), 3);
        Assert.Equal(0f, Mixer("soundFXVolume"), 3);
        Assert.Equal(-40f, Mixer("musicVolume"), 3);
        Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
        Assert.Equal(new[] { "1920 x 1080 (Full HD)", "1600 x 900 (HD+)", "1280 x 720 (HD)", "1024 x 576 (Low)" }, gui.ResolutionDropdown.options.Select(o => o.text));

        gui.FullscreenToggle.isOn = true;
        Assert.Equal(FullScreenMode.FullScreenWindow, Screen.fullScreenMode);
        gui.ResolutionDropdown.value = 2;
        Assert.Equal((1280, 720), (Screen.width, Screen.height));
    }
}

public class TownHudTests : TownScene
{
    [Fact]
    public void HudValuesAreSetByKeyAndTheCameraTriggerIsResetAfterAFifthOfASecond()
    {
        MakeTown();
        TMP_Text golems = Text<TMP_Text>(Canvas, "Golems"), gold = Text<TMP_Text>(Canvas, "Gold");
        Set(Menu.Army, "Golem_2_Value", golems);
        Set(Menu.Resources, "Gold_Consume", gold);
        Play();

        Menu.SetArmy("Golem_2_Value", "7");
        Menu.SetResources("Gold_Consume", "3");
        Menu.SetArmy("Gold_Consume", "9");
        Menu.SetResources("Golem_2_Value", "9");
        Menu.SetDay("Day 4");
        Menu.SetFade(0.4f);
        Assert.Equal(("7", "3", "Day 4", 0.4f), (golems.text, gold.text, Menu.GUI.DayText.text, Menu.GUI.Fade.alpha));

        Animator camera = Menu.GUI.CameraAnim;
        Menu.ToBattle();
        Menu.ToTown();
        Assert.True(camera.GetTrigger(Animator.StringToHash("To_Battle")) && camera.GetTrigger(Animator.StringToHash("To_Town")));
        Host.Run(0.15f);
        Assert.True(camera.GetTrigger(Animator.StringToHash("To_Battle")));
        Host.Run(0.1f);
        Assert.False(camera.GetTrigger(Animator.StringToHash("To_Battle")) || camera.GetTrigger(Animator.StringToHash("To_Town")));
    }
}

public class TownDragTests : TownScene
{
    [Fact]
    public void APressBringsTheWindowToTheFrontAndADragMovesItInsideTheCanvas()
    {
        GameObject canvas = Child(Scene.transform, "Canvas", typeof(RectTransform));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
        canvas.AddComponent<Canvas>().scaleFactor = 2;
        GameObject window = Child(canvas.transform, "Window", typeof(RectTransform));
        ((RectTransform)window.transform).sizeDelta = new Vector2(400, 200);
        UIDragWindow drag = window.AddComponent<UIDragWindow>();
        Child(canvas.transform, "Other", typeof(RectTransform));
        Play();

        drag.OnPointerDown(new PointerEventData(null));
        Assert.Equal(1, window.transform.GetSiblingIndex());
        drag.OnDrag(new PointerEventData(null) { delta = new Vector2(100, -50) });
        Assert.Equal(new Vector2(50, -25), ((RectTransform)window.transform).anchoredPosition);
        drag.OnDrag(new PointerEventData(null) { delta = new Vector2(5000, -5000) });
        Assert.Equal(new Vector2(760, -440), ((RectTransform)window.transform).anchoredPosition);
    }
}

public class TownTileTests : TownScene
{
    [Fact]
    public void TheTileUnderTheObjectBecomesTransparentAndNothingHappensWithoutATilemap()
    {
        GameObject map = Child(Scene.transform, "Ground");
        map.transform.position = new Vector3(10, 0, 0);
        Tilemap tilemap = map.AddComponent<Tilemap>();
        GameObject hidden = Child(map.transform, "Hidden");
        hidden.transform.position = new Vector3(12.5f, 3.2f, 0);
        hidden.AddComponent<TileDestroyer>();
        Child(Scene.transform, "Loose").AddComponent<TileDestroyer>();
        Play();

        Assert.Equal(0f, tilemap.GetColor(new Vector3Int(2, 3, 0)).a);
        Assert.Equal(Color.white, tilemap.GetColor(new Vector3Int(0, 0, 0)));
        Assert.DoesNotContain(Logs, l => l.Contains("Exception"));
    }
}
