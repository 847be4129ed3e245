// Plays the editor's part: builds in code what the game's scenes hold, sets their serialized
// fields, steps the engine's frames and calls what a button or the physics engine would call.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UIElements;

// Menu: a camera fitting the background, the timer and the melderex mode toggle.
var menuCamera = Add<Camera>("Main Camera");
menuCamera.transform.position = new Vector3(0, 0, -10);
var background = new GameObject("Background").transform;
background.position = new Vector3(2, 1, 0);
// 16 by 9 matches the stub screen's 1920 by 1080, and for such an area the fitting-camera test
// expects a size of 4.5, half the area's height.
background.localScale = new Vector3(16, 9, 1);
menuCamera.gameObject.AddComponent<Camera2D>().Area = background;
// A finish time of 1000 s cannot run out in the menu's six frames of 0.1 s.
var (menu, menuTimer, _) = Manager(1000);
var toggle = new Toggle();
Engine.Set(Add<Settings>("Settings"), "melderexModeToggle", toggle);
Run(3);
Debug.Log("Melderex mode toggle clicked");
// Stands in for a click; the stub Toggle only holds its value, so scripts see the change only when
// they read it on a later frame.
toggle.value = true;
Run(3);
Debug.Log($"Menu: timer {menuTimer.text}, melderex mode {menu.melderexMode}, camera size {menuCamera.orthographicSize} at {menuCamera.transform.position}");
// What the start button calls; each Race below builds its whole scene again in code.
menu.BootMainScene();
Race(crash: false);
Race(crash: true);

// Sound test, in a play session of its own.
SceneManager.LoadScene("Sound test");
// The crash test expects a crash to set the time scale to 0, and Engine.Frame multiplies by it, so
// without this no time would pass.
Time.timeScale = 1;
var audioTest = Add<AudioTestScript>("Audio test");
Run(120);
Debug.Log($"Sound test: timer {audioTest._timer:F1}, crashed {audioTest._hasCrashed}");

void Race(bool crash)
{
    var meter = Add<StyleMeter>("StyleMeter");
    Engine.Set(meter, "Perto", Hidden("Perto"));
    // Five seconds to the finish; the loop at the end drives until the win or lose image shows.
    var (manager, timer, win) = Manager(5);
    var lose = Hidden("Lose");
    var explosion = new GameObject("Explosion");
    // At full time scale, six Drive frames (0.6 s) outlast this 0.5 s clip, so each explosion
    // should be gone before the next hit.
    explosion.AddComponent<Animator>().length = 0.5f;
    explosion.AddComponent<DestroyOnFinish>();
    // Inactive, so it stays a template: Frame never updates it, and FindFirstObjectByType finds
    // only the active clones that Instantiate makes.
    explosion.SetActive(false);

    var car = Add<Car>("Car");
    var body = car.gameObject.AddComponent<Rigidbody2D>();
    Engine.Set(car.gameObject.AddComponent<StyleChecker>(), "styleActions", new[] { Action() });
    // Shared by all four sides; the side-hit test maps F to the first, L and R to the second and B
    // to the third.
    var actions = new[] { Action(), Action(), Action() };
    var sides = new List<HitBehaviour>();
    foreach (var side in "FLRB")
    {
        var hit = Add<HitBehaviour>("Side " + side);
        Engine.Set(hit, "side", side);
        Engine.Set(hit, "styleActions", actions);
        Engine.Set(hit, "Explosion", explosion);
        Engine.Set(hit, "LooseImage", lose);
        sides.Add(hit);
    }
    var camera = Add<Camera>("Main Camera");
    Engine.Set(camera.gameObject.AddComponent<CamFollow>(), "target", car.transform);

    // The physics engine's part: the car moves by its velocity.
    void Drive(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame(0.1f);
            // Moves after the frame's scripts have run: at 5 units a second and 0.1 s a frame,
            // that is 0.5 units a frame.
            car.transform.position += (Vector3)body.linearVelocity * Time.deltaTime;
        }
    }

    body.linearVelocity = new Vector2(0, 5);
    Drive(5);
    // Nose turned 30 degrees while the velocity still points straight up, a slip the drift test
    // expects to score at this speed.
    car.transform.rotation = Quaternion.Euler(0, 0, 30);
    Drive(5);
    Debug.Log($"Drifted 30 degrees off its nose: style {meter.styleScore:F0}");
    car.transform.rotation = Quaternion.identity;
    foreach (var hit in sides)
    {
        hit.OnTriggerEnter2D(Contact("Cone", "Hittable"));
        Debug.Log(Object.FindFirstObjectByType<DestroyOnFinish>().gameObject.name + " made");
        Drive(6);
        Debug.Log("Explosion gone: " + (Object.FindFirstObjectByType<DestroyOnFinish>() == null));
    }
    var front = sides[0];
    front.OnTriggerEnter2D(Contact("Beer", "Beer"));
    manager.DrinkBeer(2);
    if (crash)
        front.OnTriggerEnter2D(Contact("Wall", "Crashable"));
    while (!win.gameObject.activeSelf && !lose.gameObject.activeSelf)
        Drive(1);
    Debug.Log($"Race: style {meter.styleScore:F0}, combo {meter.comboMultiplier:F2}, drunkness {car.Drunkness}, timer {timer.text}, win shown {win.gameObject.activeSelf}, lose shown {lose.gameObject.activeSelf}, camera at {camera.transform.position}");
    // Starts the next race from an empty scene; after a crash, the sound test's LoadScene clears
    // it instead.
    if (!crash)
        manager.BootMainScene();
}

static void Run(int frames)
{
    for (int i = 0; i < frames; i++)
        Engine.Frame(0.1f);
}

// AddComponent runs Awake at once, before any Engine.Set call, so Awake sees only default field
// values.
static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

static Image Hidden(string name)
{
    var image = Add<Image>(name);
    image.gameObject.SetActive(false);
    return image;
}

static (GameManager, TMP_Text, Image) Manager(float finishTime)
{
    var manager = Add<GameManager>("GameManager");
    var timer = Add<TMP_Text>("Timer");
    var win = Hidden("Win");
    Engine.Set(manager, "timerText", timer);
    Engine.Set(manager, "winImage", win);
    Engine.Set(manager, "mainSceneName", "Race");
    Engine.Set(manager, "finishTime", finishTime);
    return (manager, timer, win);
}

static StyleAction Action() => ScriptableObject.CreateInstance<StyleAction>();

static Collider2D Contact(string name, string tag) => new GameObject(name) { tag = tag }.AddComponent<Collider2D>();
