// The start: plays Unity's part for the game's scene. It builds in code what the scene holds, with the
// game's own classes and the fields the scene file sets, activates it as a scene loads, runs frames,
// gives the input a player would, and prints what each step changed, read from the objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Zalletro.Emitters;
using Zalletro.Managers;
using Zalletro.World.Logics;
using Object = UnityEngine.Object;
using Pointer = UnityEngine.InputSystem.Pointer;
using GeretarionRule = Zalletro.Emitters.GeretarionRule;

// Number formatting uses the invariant culture, so values printed with "0.#" or "0.##" (as in P
// below) always use a dot as the decimal separator, whatever the machine's locale.
System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
Host.Reset();
var root = new GameObject("Scene");
// The root stays inactive while the scene is built, so components under it only wake once it is
// activated further down, with all their fields already set, as after a scene load.
root.SetActive(false);

// Events heard since the last step (the example listens; it does not act on them).
var heard = new List<string>();
// The listener only records the name, so the printed event lists show the order in which listeners
// ran.
void Listen(UnityEvent unityEvent, string name)
{
    unityEvent.AddListener(() => heard.Add(name));
}
string Heard()
{
    // Gives "none" when nothing was heard, and otherwise the names comma-joined in order. Clearing
    // the list means each printed step shows only the events since the previous print.
    string text = heard.Count == 0 ? "none" : string.Join(", ", heard);
    heard.Clear();
    return text;
}

// Blank art.
var texture = new Texture2D(1, 1);
Sprite Art(string name)
{
    // Every sprite shares the one 1x1 texture with a zero pivot. The name is what the output
    // shows, for example target "Sawmill" after the repair window opens.
    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, 1, 1), Vector2.zero);
    sprite.name = name;
    return sprite;
}

// Building prefabs, as the project's assets hold them.
var sawmill = Host.Prefab("Sawmill", typeof(SpriteRenderer), typeof(ClickableBuilding), typeof(DestroyBuilding));
var sawmillClick = sawmill.GetComponent<ClickableBuilding>();
sawmillClick.TypeWindow = TypeWindow.InfoProd;
sawmillClick.InfoProdValues = new InfoProdValues { SourceImg = Art("Sawmill"), ResourseImg = Art("Wood"), Title = "Sawmill", ResourseIncome = "+5" };
sawmill.GetComponent<DestroyBuilding>().BuildName = "Sawmill_Abandoned";
sawmill.GetComponent<DestroyBuilding>().Healh = 30;
var abandoned = Host.Prefab("Sawmill_Abandoned", typeof(SpriteRenderer), typeof(ClickableBuilding), typeof(DestroyBuilding));
var abandonedClick = abandoned.GetComponent<ClickableBuilding>();
abandonedClick.TypeWindow = TypeWindow.Repare;
abandonedClick.RepareValues = new RepareValues
{
    SourceImg = Art("Sawmill_Abandoned"), TargetImg = Art("Sawmill"), ResourseImg = Art("Wood"),
    Title = "Repair the sawmill", WoodNeed = "20", OreNeed = "5", ResourseIncome = "+5", BuildName = "Sawmill",
};
abandoned.GetComponent<DestroyBuilding>().BuildName = "Sawmill_Abandoned";
var pulsePrefab = Host.Prefab("Pulse", typeof(CapsuleCollider2D), typeof(Pulse));
pulsePrefab.GetComponent<Pulse>().radius = 4;
pulsePrefab.GetComponent<Pulse>().Value = 50;

// MenuManager with its PlayerInput, the canvas, the GUI, the six windows and the HUD texts.
var menuObject = Make("MenuManager", root.transform, typeof(PlayerInput), typeof(MenuManager));
var menu = menuObject.GetComponent<MenuManager>();
var input = menuObject.GetComponent<PlayerInput>();
var canvas = Make("Canvas", root.transform, typeof(RectTransform), typeof(Canvas)).GetComponent<Canvas>();
((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
menu.Canvas = canvas;
menu.audioMixer = new AudioMixer();
menu.DayCursor = new Texture2D(1, 1) { name = "DayCursor" };
menu.NightCursor = new Texture2D(1, 1) { name = "NightCursor" };
menu.OpenEye = Art("OpenEye");
menu.CloseEye = Art("CloseEye");
// Creates a child of the canvas for each empty GUI field of these exact types, named after the
// field. For example, Night_HUD becomes a child GameObject named "Night_HUD".
Fill(menu.GUI, canvas.transform, typeof(GameObject), typeof(CanvasGroup), typeof(Slider), typeof(Toggle), typeof(TMP_Dropdown), typeof(Animator), typeof(TMP_Text));
// This only works after Fill, which is what created Night_HUD.
menu.GUI.Night_HUD.SetActive(false);
menu.GUI.MasterSlider.value = 0.5f;
menu.GUI.SoundSlider.value = 1f;
menu.GUI.MusicSlider.value = 1f;
menu.GUI.FullscreenToggle.isOn = true;
Type[] windowTypes = { typeof(HiringWindow), typeof(CastleWindow), typeof(BuildWindow), typeof(RepareWindow), typeof(InfoProdWindow), typeof(InfoArmyWindow) };
foreach (Type type in windowTypes)
{
    // Each window gets a 400x300 rect and a CanvasGroup. The group starts hidden: alpha 0, not
    // interactable and not blocking raycasts.
    var windowObject = Make(type.Name, canvas.transform, typeof(RectTransform), typeof(CanvasGroup), type);
    ((RectTransform)windowObject.transform).sizeDelta = new Vector2(400, 300);
    // The cast needs every type in windowTypes to derive from BaseWindow, or it throws.
    var window = (BaseWindow)windowObject.GetComponent(type);
    window.Canvas = windowObject.GetComponent<CanvasGroup>();
    window.Canvas.alpha = 0;
    window.Canvas.interactable = false;
    window.Canvas.blocksRaycasts = false;
    Fill(window, windowObject.transform, typeof(Image), typeof(TMP_Text));
    // Set looks for a field on menu.Windows named after the class, for example "RepareWindow". A
    // missing field name throws.
    Set(menu.Windows, type.Name, window);
}
// Army and Resources texts go under Day_HUD, which exists only after the GUI Fill above.
Fill(menu.Army, menu.GUI.Day_HUD.transform, typeof(TMP_Text));
Fill(menu.Resources, menu.GUI.Day_HUD.transform, typeof(TMP_Text));
Set(menu.Buildings, "Sawmill", sawmill);
Set(menu.Buildings, "Sawmill_Abandoned", abandoned);
Make("EventSystem", root.transform, typeof(EventSystem));

// Day and night: the sky, the camera, the buildings, the start points, the spots, the enemies.
var night = menu.Night;
night.NightSky = Make("NightSky", root.transform);
night.NightSky.SetActive(false);
night.DayCamera = Make("DayCamera", root.transform);
night.Bildings = Make("Buildings", root.transform);
// The instance sits at (3, 1) under the Buildings object.
var site = Object.Instantiate(abandoned, new Vector3(3, 1, 0), Quaternion.identity, night.Bildings.transform);
// Instantiate names the copy with a "(Clone)" suffix. Renaming it brings back the prefab's name,
// which the output prints.
site.name = "Sawmill_Abandoned";
night.Start = Make("Start", root.transform).transform;
// The gate stands at (4, 1), the same point where the player starts.
Make("Gate", night.Start).transform.position = new Vector3(4, 1, 0);
night.Spots = Make("Spots", root.transform);
for (int i = 0; i < 4; i++)
{
    Make("Spot" + i, night.Spots.transform);
}
// All four spots start inactive. The night step counts how many are active.
night.Spots.SetActive(false);
night.Enemys = Make("Enemys", root.transform);

// The 2D player (shown at night); its attack makes a pulse through a Maker.
var playerObject = Make("Player", root.transform, typeof(Rigidbody2D), typeof(Animator), typeof(SpriteRenderer), typeof(CapsuleCollider2D), typeof(Movement2D), typeof(Player), typeof(Maker));
playerObject.transform.position = new Vector3(4, 1, 0);
playerObject.SetActive(false);
night.Player = playerObject;
var player = playerObject.GetComponent<Player>();
var pulses = Make("Pulses", root.transform).transform;
var maker = playerObject.GetComponent<Maker>();
// The single rule is named "Pulse": it makes pulsePrefab at the player's transform, under the
// Pulses object.
maker.Rules = new[] { new GeretarionRule { Name = "Pulse", Prefub = pulsePrefab, Position = playerObject.transform, Parent = pulses } };
// This listener is added before the Listen call, so on each AttackEvent the Maker runs before the
// name is recorded.
player.AttackEvent.AddListener(() => maker.MakeByRule("Pulse"));

// An enemy that goes for the player.
var enemyObject = Make("Enemy", night.Enemys.transform, typeof(Rigidbody2D), typeof(Animator), typeof(SpriteRenderer), typeof(CapsuleCollider2D), typeof(Movement2D), typeof(Enemy));
// The enemy starts 7 units left of the player at (4, 1). At speed 1 that distance takes several
// seconds to close.
enemyObject.transform.position = new Vector3(-3, 1, 0);
enemyObject.GetComponent<Movement2D>().speed = 1;
var enemy = enemyObject.GetComponent<Enemy>();
enemy.Target = playerObject.transform;

// SoundManager with a speaker prefab and one channel.
var sound = Make("SoundManager", root.transform, typeof(AudioSource), typeof(SoundManager)).GetComponent<SoundManager>();
// These fields are set by name through reflection, so private serialized fields can be reached.
// The music speaker is the manager's own AudioSource.
Set(sound, "SpeakerPrf", Host.Prefab("Speaker", typeof(AudioSource)).GetComponent<AudioSource>());
Set(sound, "Channels", new[] { new AudioChannel { Name = "FX", poolSize = 4 } });
Set(sound, "SpeakerMusic", sound.GetComponent<AudioSource>());

// The scene's persistent listeners.
night.DayEvent.AddListener(menu.ToTown);
night.NightEvent.AddListener(menu.ToBattle);
Listen(night.DayEvent, "DayEvent");
Listen(night.NightEvent, "NightEvent");
Listen(menu.BuyEvent, "BuyEvent");
Listen(menu.DestroyEvent, "DestroyEvent");
Listen(menu.OpenMenuEvent, "OpenMenuEvent");
Listen(menu.CloseMenuEvent, "CloseMenuEvent");
Listen(player.AttackEvent, "Player.AttackEvent");
Listen(playerObject.GetComponent<Movement2D>().StepEvents.WalkEvent, "WalkEvent");
Listen(enemy.AttackEvent, "Enemy.AttackEvent");
Listen(enemy.HitEvent, "Enemy.HitEvent");
Listen(enemy.DeathEvent, "Enemy.DeathEvent");

var camera = menu.GUI.CameraAnim;
var playerAnimator = playerObject.GetComponent<Animator>();
var enemyAnimator = enemyObject.GetComponent<Animator>();
// One hash serves the "Attack" trigger of both the player and the enemy animators.
int attackHash = Animator.StringToHash("Attack");

// The scene loads.
root.SetActive(true);
Host.Frame();
// If masterVolume was never set, out gives 0 and the call returns false.
menu.audioMixer.GetFloat("masterVolume", out float master);
Console.WriteLine($"load: menu open {menu.menuActive}, cursor {Cursor.CurrentTexture?.name}, screen {Screen.width}x{Screen.height} {Screen.fullScreenMode}, "
    + $"{menu.GUI.ResolutionDropdown.options.Count} sizes, master {master:0.#} dB, {sound.transform.childCount} speakers pooled");
Host.Run(1.1f);
Console.WriteLine($"after 1 s: camera To_Town {camera.GetTrigger(Animator.StringToHash("To_Town"))}, enemy at {P(enemyObject.transform.position)}; events {Heard()}");

// Click the abandoned sawmill.
Pointer.current = new Pointer();
// The pointer stands at (600, 500) when the click arrives.
Pointer.current.position.SetValue(new Vector2(600, 500));
// SendMessage calls OnMouseDown on the site's components, as a mouse click on it would.
site.SendMessage("OnMouseDown");
var repare = (RepareWindow)menu.Windows.Values[TypeWindow.Repare];
Console.WriteLine($"click {site.name}: {repare.name} alpha {repare.Canvas.alpha} at {P(repare.transform.position)}, '{repare.Title.text}' wood {repare.WoodNeed.text} ore {repare.OreNeed.text} "
    + $"income {repare.ResourseIncome.text}, target {repare.TargetImg.sprite?.name}, builds {repare.BuildName}, sender {repare.Sender?.name}");

// The window's Build button (its onClick calls RepareWindow.Build).
repare.Build();
// Unity's Destroy takes effect at the end of the frame, so "site == null" becomes true only after
// this frame.
Host.Frame();
// Read after the frame, so the destroyed site is no longer among the children.
var built = night.Bildings.transform.GetChild(0).gameObject;
Console.WriteLine($"Build: {repare.name} alpha {repare.Canvas.alpha}, {night.Bildings.transform.childCount} building: {built.name} at {P(built.transform.position)}, "
    + $"old one gone {site == null}; events {Heard()}");

// The switch to night.
menu.SwitchToNight();
Host.Frame();
// Counts the spots whose own active flag is set, out of the 4 made above.
int lit = Enumerable.Range(0, night.Spots.transform.childCount).Count(i => night.Spots.transform.GetChild(i).gameObject.activeSelf);
Console.WriteLine($"night: On {night.On}, sky {night.NightSky.activeSelf}, day camera {night.DayCamera.activeSelf}, player shown {playerObject.activeSelf} at {P(playerObject.transform.position)}, "
    + $"night HUD {menu.GUI.Night_HUD.activeSelf}, spots lit {lit}/4, cursor {Cursor.CurrentTexture?.name}, camera To_Battle {camera.GetTrigger(Animator.StringToHash("To_Battle"))}; events {Heard()}");

// Walk left for half a second, then let go.
input.actions["Move"].SetValue(new Vector2(-1, 0));
Host.Run(0.5f);
// IsWalk is read while Move is still held. It is read again after release and one frame.
bool walking = playerAnimator.GetBool(Animator.StringToHash("IsWalk"));
input.actions["Move"].SetValue(Vector2.zero);
Host.Frame();
Console.WriteLine($"walk: player at {P(playerObject.transform.position)}, IsWalk {walking} then {playerAnimator.GetBool(Animator.StringToHash("IsWalk"))}, "
    + $"flipX {playerObject.GetComponent<SpriteRenderer>().flipX}, enemy at {P(enemyObject.transform.position)}; events {Heard()}");

// Fire; the attack clip's animation event calls Player.Attack.
input.actions["Fire"].Press();
Host.Frame();
bool attack = playerAnimator.GetTrigger(attackHash);
// The Animator here plays no clips, so the animation event that would call Attack never fires.
// Attack is called by hand instead.
player.Attack();
// The pulse made by the Maker through the AttackEvent listener. GetChild(0) throws if no pulse was
// made.
var pulse = pulses.GetChild(0).GetComponent<CapsuleCollider2D>();
Console.WriteLine($"fire: Attack trigger {attack}, {pulses.childCount} pulse {pulse.name} at {P(pulse.transform.position)}; events {Heard()}");

// The pulse touches the enemy and the sawmill.
enemyObject.SendMessage("OnTriggerEnter2D", pulse);
Console.WriteLine($"pulse the enemy: health {enemy.Healh:0.##}, Damage trigger {enemyAnimator.GetTrigger(Animator.StringToHash("Damage"))}, stopped {enemy.StopOn}; events {Heard()}");
built.SendMessage("OnTriggerEnter2D", pulse);
// Health is read before the frame, while the building may still exist, since a destroyed one is
// gone after it.
float health = built.GetComponent<DestroyBuilding>().Healh;
Host.Frame();
var after = night.Bildings.transform.GetChild(0).gameObject;
Console.WriteLine($"pulse the sawmill: health {health:0.##}, {night.Bildings.transform.childCount} building: {after.name} at {P(after.transform.position)}, old one gone {built == null}; events {Heard()}");

// The enemy walks on to the player.
Host.Run(4f);
Console.WriteLine($"4 s on: enemy at {P(enemyObject.transform.position)}, Attack trigger {enemyAnimator.GetTrigger(attackHash)}; events {Heard()}");

// ESC.
input.actions["ESC"].Press();
Host.Frame();
Console.WriteLine($"ESC: menu open {menu.menuActive}, menu panel shown {menu.GUI.Menu.activeSelf}; events {Heard()}");

static GameObject Make(string name, Transform parent, params Type[] types)
{
    // RectTransform goes into the constructor, so the transform is a RectTransform from the start;
    // the casts of canvas and window transforms rely on this. The other types are added
    // afterwards.
    var gameObject = new GameObject(name, types.Where(t => t == typeof(RectTransform)).ToArray());
    // With worldPositionStays false, the child keeps its local values rather than its world
    // position.
    gameObject.transform.SetParent(parent, false);
    foreach (Type type in types.Where(t => t != typeof(RectTransform)))
    {
        gameObject.AddComponent(type);
    }
    return gameObject;
}

// Sets a serialized field as the scene file does, private ones too.
static void Set(object target, string field, object value)
{
    // GetField returns null for an unknown name, and then SetValue throws NullReferenceException.
    // Private fields declared on a base class are not found from the derived type.
    target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}

// Points each empty serialized field of the given types at a child object named after it, as the scene does.
static void Fill(object target, Transform parent, params Type[] types)
{
    // Only fields of exactly a listed type, that are still null and public or marked
    // [SerializeField], get a child. Private fields of base classes are not seen.
    foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
    {
        if (types.Contains(field.FieldType) && field.GetValue(target) == null && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
        {
            var child = Make(field.Name, parent, typeof(RectTransform));
            // A GameObject field gets the child itself. Any other field gets a new component of
            // the field's type on that child.
            field.SetValue(target, field.FieldType == typeof(GameObject) ? child : child.AddComponent(field.FieldType));
        }
    }
}

static string P(Vector3 v)
{
    // Prints x and y with up to two decimals and drops z. For example, (3.456, 1, 0) becomes
    // "(3.46, 1)".
    return $"({v.x:0.##}, {v.y:0.##})";
}
