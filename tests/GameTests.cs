using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The scene and the clock are static, as in the engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    readonly StringWriter log = new();

    public GameTests()
    {
        SceneManager.LoadScene("Test");
        Time.timeScale = 1;
        System.Console.SetOut(log);
    }

    static T Add<T>(string name = "Object") where T : Component, new() => new GameObject(name).AddComponent<T>();

    static StyleAction Action(string name)
    {
        var action = ScriptableObject.CreateInstance<StyleAction>();
        action.actionName = name;
        return action;
    }

    [Fact]
    public void StyleMeterScoresBaseTimesComboTimesClampedDrunknessOncePerCooldown()
    {
        var car = Add<Car>("Car");
        var meter = Add<StyleMeter>("Meter");
        meter.comboDecayRate = 0;
        meter.maxCombo = 1.3f;
        var drift = Action("Drift");
        car.IncreaseDrunkness(3);

        meter.AddStyle(drift);
        Assert.Equal(300f, meter.styleScore);
        Assert.Equal(1.2f, meter.comboMultiplier, 4);

        Engine.Frame(0.4f);
        meter.AddStyle(drift);
        Assert.Equal(300f, meter.styleScore);

        Engine.Frame(0.2f);
        car.IncreaseDrunkness(200);
        meter.AddStyle(drift);
        Assert.Equal(300f + 100 * 1.2f * 100, meter.styleScore, 1);
        Assert.Equal(1.3f, meter.comboMultiplier, 4);
    }
}
