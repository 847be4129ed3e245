/*
 * xUnit checks of the game's scripts, run on the stub engine. Each test builds the objects it
 * uses, advances time with Engine.Frame and calls trigger and button methods directly. It then
 * asserts on fields, on objects found in the scene and on the Wwise lines captured from standard
 * output. The constructor runs before every test, because xUnit makes a new instance per test,
 * while the scene and Time are static. Log returns the captured text and clears it, so each
 * assertion on it sees only output written since the previous call.
 */
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UIElements;
using Xunit;

// The scene and the clock are static, as in the engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    readonly StringWriter log = new();

    public GameTests()
    {
        SceneManager.LoadScene("Test");
        // Crash and win tests leave the time scale at 0, and Engine.Frame multiplies by it, so a
        // following test would pass no time.
        Time.timeScale = 1;
        // Debug.Log and the Wwise stubs write to the console, so this captures every line the
        // scripts log.
        System.Console.SetOut(log);
    }

    static T Add<T>(string name = "Object") where T : Component, new() => new GameObject(name).AddComponent<T>();

    // What was written to standard output since the last call.
    string Log()
    {
        var text = log.ToString();
        log.GetStringBuilder().Clear();
        return text;
    }

    static Image Hidden()
    {
        var image = Add<Image>("Image");
        image.gameObject.SetActive(false);
        return image;
    }

    static GameManager Manager(float finishTime = 100)
    {
        var manager = Add<GameManager>("Manager");
        Engine.Set(manager, "timerText", Add<TMP_Text>("Timer"));
        Engine.Set(manager, "finishTime", finishTime);
        return manager;
    }

    static HitBehaviour Side(char side, StyleAction[] actions = null)
    {
        var hit = Add<HitBehaviour>("Side");
        Engine.Set(hit, "side", side);
        Engine.Set(hit, "styleActions", actions);
        return hit;
    }

    static Collider2D Contact(string tag) => new GameObject(tag) { tag = tag }.AddComponent<Collider2D>();

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 3);
        Assert.Equal(expected.y, actual.y, 3);
        Assert.Equal(expected.z, actual.z, 3);
    }

    static StyleAction Action() => ScriptableObject.CreateInstance<StyleAction>();

    [Fact]
    public void StyleMeterScoresBaseTimesComboTimesClampedDrunknessOncePerCooldown()
    {
        var car = Add<Car>("Car");
        var meter = Add<StyleMeter>("Meter");
        // No decay, so the frames below leave the combo where the awards put it.
        meter.comboDecayRate = 0;
        meter.maxCombo = 1.3f;
        var drift = Action();
        car.IncreaseDrunkness(3);

        // The expected 300 is 100 times the starting combo of 1 times drunkness 3; the award then
        // lifts the combo to 1.2.
        meter.AddStyle(drift);
        Assert.Equal(300f, meter.styleScore);
        Assert.Equal(1.2f, meter.comboMultiplier, 4);

        // 0.4 s after the first award is still inside the cooldown, so the score must not change.
        Engine.Frame(0.4f);
        meter.AddStyle(drift);
        Assert.Equal(300f, meter.styleScore);

        Engine.Frame(0.2f);
        // Drunkness 203 is expected to count as 100: 300 + 100 × 1.2 × 100 = 12300, and the
        // combo's next 0.2 step is cut from 1.4 to maxCombo 1.3.
        car.IncreaseDrunkness(200);
        meter.AddStyle(drift);
        Assert.Equal(300f + 100 * 1.2f * 100, meter.styleScore, 1);
        Assert.Equal(1.3f, meter.comboMultiplier, 4);
    }

    [Fact]
    public void DriftScoresOnlyBetweenTheSlipAnglesAboveTheSpeedThreshold()
    {
        var meter = Add<StyleMeter>();
        var car = Add<Car>("Car");
        var body = car.gameObject.AddComponent<Rigidbody2D>();
        Engine.Set(car.gameObject.AddComponent<StyleChecker>(), "styleActions", new[] { Action() });
        void Drive(float degrees, float speed)
        {
            // The car's up turns by the given degrees while the velocity points straight up, so
            // the slip angle equals degrees.
            car.transform.rotation = Quaternion.Euler(0, 0, degrees);
            body.linearVelocity = new Vector2(0, speed);
            Engine.Frame(1);
        }

        // 50 degrees is expected to be too wide and 0.3 too slow; 30 degrees at 5 scores 100 even
        // with drunkness 0, so the expected factor does not fall below 1.
        Drive(50, 5);
        Drive(30, 0.3f);
        Assert.Equal(0f, meter.styleScore);
        Drive(30, 5);
        Assert.Equal(100f, meter.styleScore);
    }

    [Fact]
    public void SideHitsAwardTheirActionDestroyTheObjectAndPlaceAnExplosion()
    {
        var meter = Add<StyleMeter>();
        Add<Car>();
        var explosion = new GameObject("Explosion");
        explosion.AddComponent<Animator>();
        explosion.SetActive(false);
        StyleAction[] actions = [Action(), Action(), Action()];
        var cone = Contact("Hittable");
        // An unknown side letter, and then an untagged object, must both leave the cone in place.
        Side('N', actions).OnTriggerEnter2D(cone);
        cone.gameObject.tag = "Untagged";
        Side('F', actions).OnTriggerEnter2D(cone);
        Assert.Same(cone, Object.FindFirstObjectByType<Collider2D>());
        Object.Destroy(cone);

        foreach (var (side, index) in new[] { ('F', 0), ('L', 1), ('R', 1), ('B', 2) })
        {
            var hit = Side(side, actions);
            Engine.Set(hit, "Explosion", explosion);
            hit.transform.position = new Vector3(index, 2, 0);
            Engine.Frame(1);
            float score = meter.styleScore;
            hit.OnTriggerEnter2D(Contact("Hittable"));
            Assert.True(meter.styleScore > score);
            Assert.Same(actions[index], meter.LastAction);
            // The contact is gone, and the Animator found is the clone, because
            // FindFirstObjectByType skips the inactive template.
            Assert.Null(Object.FindFirstObjectByType<Collider2D>());
            var copy = Object.FindFirstObjectByType<Animator>();
            Assert.Equal((hit.transform.position, "Explosion(Clone)"), (copy.transform.position, copy.gameObject.name));
            Object.Destroy(copy);
        }
    }

    [Fact]
    public void CrashEndsTheRunWithTheLossSoundsAndImage()
    {
        var meter = Add<StyleMeter>();
        var lose = Hidden();
        var hit = Side('F');
        Engine.Set(hit, "LooseImage", lose);
        hit.OnTriggerEnter2D(Contact("Crashable"));
        Assert.Null(Object.FindFirstObjectByType<Collider2D>());
        // The expected order is the loss sound, then the crash sound, then the engine stopped.
        Assert.Contains("_akPlayLoose posted on Side\n_akPlayCrash posted on Side\n_akStopEngine posted on Side", Log());
        Assert.True(lose.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        meter.comboMultiplier = 3;
        // With the time scale at 0 this frame has a deltaTime of 0, so a combo of 3 must not
        // decay.
        Engine.Frame(1);
        Assert.Equal(3f, meter.comboMultiplier);
    }

    [Fact]
    public void BeerPickupCountsEachBeer()
    {
        var manager = Add<GameManager>();
        var hit = Side('F');
        hit.OnTriggerEnter2D(Contact("Beer"));
        hit.OnTriggerEnter2D(Contact("Beer"));
        Assert.Null(Object.FindFirstObjectByType<Collider2D>());
        Assert.Contains("_akPlayBeer posted on Side", Log());
        Assert.Equal(2, typeof(GameManager).GetField("_beerAmount", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager));
    }

    [Fact]
    public void DrinkingRaisesDrunknessWhichMultipliesTheNextAward()
    {
        var car = Add<Car>();
        var meter = Add<StyleMeter>();
        Add<GameManager>().DrinkBeer(3);
        Assert.Equal(3f, car.Drunkness);
        meter.AddStyle(Action());
        Assert.Equal(300f, meter.styleScore);
    }

    [Fact]
    public void TimerCountsDownInWholeSecondsAndWinsBelowZero()
    {
        var manager = Manager(3);
        var win = Hidden();
        Engine.Set(manager, "winImage", win);
        Engine.Frame(0.4f);
        // After 0.4 s of a 3 s timer the text is expected to read the whole number 3.
        Assert.Equal("3", Object.FindFirstObjectByType<TMP_Text>().text);
        Assert.False(win.gameObject.activeSelf);
        // Three more seconds take the countdown to -0.4, below zero, which should win.
        Engine.Frame(3);
        Assert.Contains("_akPlayWin posted on Manager", Log());
        Assert.True(win.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Engine.Frame(1);
        Assert.DoesNotContain("_akPlayWin", Log());
    }

    [Fact]
    public void StartButtonRestartsTimeAndLoadsTheMainScene()
    {
        var manager = Add<GameManager>("Manager");
        Engine.Set(manager, "mainSceneName", "Race");
        Time.timeScale = 0;
        manager.BootMainScene();
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("_akPlayMenuButton posted on Manager\nScene loaded: Race", Log());
        Assert.Null(Object.FindFirstObjectByType<GameManager>());
    }

    [Fact]
    public void MelderexToggleSetsTheModeAndItsState()
    {
        var manager = Manager();
        var toggle = new Toggle { value = true };
        Engine.Set(Add<Settings>(), "melderexModeToggle", toggle);
        // Each change of the toggle is picked up on the next frame and sets the matching Wwise
        // state.
        Engine.Frame(0.1f);
        Assert.True(manager.melderexMode);
        Assert.Equal("_akMelderexModeOn set\n", Log());
        toggle.value = false;
        Engine.Frame(0.1f);
        Assert.False(manager.melderexMode);
        Assert.Equal("_akMelderexModeOff set\n", Log());
    }

    [Fact]
    public void FollowCameraClosesOnTheTargetPlusOffset()
    {
        var target = new GameObject("Target").transform;
        target.position = new Vector3(4, 0, 0);
        target.rotation = Quaternion.Euler(0, 0, 90);
        Transform Follow(Transform followed, Vector3 offset, bool rotate)
        {
            var follow = Add<CamFollow>("Camera");
            follow.transform.position = new Vector3(1, 2, -10);
            Engine.Set(follow, "target", followed);
            Engine.Set(follow, "offset", offset);
            Engine.Set(follow, "followRotation", rotate);
            return follow.transform;
        }
        var plain = Follow(target, new Vector3(0, 5, -10), false);
        var kept = Follow(target, Vector3.zero, true);
        var idle = Follow(null, new Vector3(0, 5, -10), true);

        // One 0.1 s frame must move the camera only part of the way from x = 1 toward the target's
        // 4.
        Engine.Frame(0.1f);
        Assert.InRange(plain.position.x, 1.1f, 3.9f);
        target.position = new Vector3(6, 0, 0);
        for (int i = 0; i < 50; i++)
            Engine.Frame(0.1f);
        Near(new Vector3(6, 5, -10), plain.position);
        Assert.Equal(Quaternion.identity, plain.rotation);
        Near(new Vector3(3, 2, -10), kept.position);
        Near(target.up, kept.up);
        Assert.Equal(new Vector3(1, 2, -10), idle.position);
    }

    [Fact]
    public void FittingCameraFramesTheAreaAndRefitsWhenItChanges()
    {
        var camera = Add<Camera>("Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        var area = new GameObject("Area").transform;
        area.position = new Vector3(3, 2, 0);
        area.localScale = new Vector3(16, 9, 1);
        camera.gameObject.AddComponent<Camera2D>().Area = area;
        Engine.Frame(0.1f);
        // A 16 by 9 area on a 1920 by 1080 screen fits at half its height, 4.5, and the camera
        // keeps its z of -10.
        Assert.Equal(4.5f, camera.orthographicSize, 4);
        Assert.Equal(new Vector3(3, 2, -10), camera.transform.position);

        Screen.width = 1080;
        // A square screen alone is expected not to cause a refit.
        Engine.Frame(0.1f);
        Assert.Equal(4.5f, camera.orthographicSize, 4);
        area.position = new Vector3(-1, 0, 0);
        Engine.Frame(0.1f);
        // Moving the area refits: a 16-wide area on a square screen needs a half-height of 8.
        Assert.Equal(8f, camera.orthographicSize, 4);
        Assert.Equal(new Vector3(-1, 0, -10), camera.transform.position);
        area.localScale = new Vector3(9, 9, 1);
        Engine.Frame(0.1f);
        // Put back before the assertion, so a failure cannot leave the square screen to later
        // tests.
        Screen.width = 1920;
        Assert.Equal(4.5f, camera.orthographicSize, 4);
    }

    [Fact]
    public void ExplosionRemovesItselfAtNinetyPercentOfItsAnimation()
    {
        Add<Animator>("Explosion").gameObject.AddComponent<DestroyOnFinish>();
        // At the default length of 1, 0.85 s is below 90 percent and 0.95 s is past it; the
        // Animator updates first, as it was added first.
        Engine.Frame(0.85f);
        Assert.NotNull(Object.FindFirstObjectByType<DestroyOnFinish>());
        Engine.Frame(0.1f);
        Assert.Null(Object.FindFirstObjectByType<DestroyOnFinish>());
    }

    [Fact]
    public void SoundTestPlaysEngineCrashDriftAndStopInCycles()
    {
        var test = Add<AudioTestScript>("Audio");
        string Run(int seconds)
        {
            for (int i = 0; i < seconds; i++)
                Engine.Frame(1);
            return Log();
        }
        // Expected timeline in 1 s frames: the engine sound by 5 s, the engine stop and crash in
        // the 6th second, drift in the 9th, the drift stop and crash by the 12th, then the timer
        // back at 0 and no crash in the next six.
        var start = Run(5);
        Assert.Contains("_akPlayEngine posted on Audio", start);
        Assert.DoesNotContain("_akPlayCrash", start);
        Assert.Contains("_akStopEngine posted on Audio\n_akPlayCrash posted on Audio", Run(1));
        Assert.DoesNotContain("_akPlayDrift", Run(2));
        Assert.Contains("_akPlayDrift posted on Audio", Run(1));
        Assert.Contains("_akStopDrift posted on Audio\n_akPlayCrash posted on Audio", Run(3));
        Assert.Equal(0f, test._timer);
        Assert.DoesNotContain("_akPlayCrash", Run(6));
    }

    [Fact]
    public void StyleMeterRules()
    {
        Add<Car>();
        var meter = Add<StyleMeter>();
        float reported = 0;
        meter.OnStyleChanged = (score, combo) => reported += score;
        var drift = Action();
        meter.AddStyle(drift);
        Assert.Equal(100f, reported);

        // 0.3 s after the first award is inside the cooldown, and 0.6 s is past it.
        Engine.Frame(0.3f);
        meter.AddStyle(drift);
        Assert.Equal(100f, meter.styleScore);
        Engine.Frame(0.3f);
        meter.AddStyle(drift);
        Assert.Equal(200f, meter.styleScore);

        meter.comboMultiplier = 3;
        meter.minCombo = 2;
        // The combo is expected to drop from 3 to 2.4 in one second, then stop at minCombo 2.
        Engine.Frame(1);
        Assert.Equal(2.4f, meter.comboMultiplier, 4);
        Engine.Frame(1);
        Assert.Equal(2f, meter.comboMultiplier);
        meter.ResetStyle();
        Assert.Equal(1f, meter.comboMultiplier);

        var perto = Hidden();
        Engine.Set(meter, "Perto", perto);
        // Perto is expected to show only once the score is above 20000.
        meter.styleScore = 20000;
        Engine.Frame(0.1f);
        Assert.False(perto.gameObject.activeSelf);
        meter.styleScore = 20001;
        Engine.Frame(0.1f);
        Assert.True(perto.gameObject.activeSelf);
    }
}
