/*
 * Builds each picture-target model as a bundle would deliver it and checks what PlayAnimation
 * does. It reads the Animator's current state, the active flags of the Hide and Lights children,
 * particle playback and other components. Live gives one model started in a chosen Animator state,
 * and Shown, Clip and ParticlesPlaying read state back by child name. One test runs every
 * TargetBase subclass found by reflection and needs no engine error, and the four pattern tests
 * pin the timing of each kind of reaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The picture-target models (TargetBase subclasses), set up as a bundle's model is, in their four behaviour patterns.</summary>
public class ModelTests : AppTest
{
    /// <summary>A model as the AssetBundle stand-in gives it: the host's placeholder with the class's Inspector values, made live.</summary>
    GameObject Live(Type type, string entryState = "idle")
    {
        // The waits on either side let a frame pass before the build and after it, so the copy has
        // been through a frame before the caller taps it.
        Do("wait 0.1");
        GameObject model = UnityEngine.Object.Instantiate(Engine.BuildAsset(() => ARScenes.Model(type, entryState)));
        Do("wait 0.1");
        return model;
    }

    /// <summary>
    /// activeSelf reads the child's own flag regardless of its parents, and a missing child makes
    /// Find return null and this line throw.
    /// </summary>
    static bool Shown(GameObject model, string child) { return model.transform.Find(child).gameObject.activeSelf; }

    static string Clip(GameObject model) { return model.GetComponent<Animator>().CurrentState; }

    static bool ParticlesPlaying(GameObject model) { return model.transform.Find("Particles").GetComponent<ParticleSystem>().isPlaying; }

    [Fact]
    public void EveryModelClassWakesUpdatesAndPlaysWithoutError()
    {
        // IsSubclassOf takes indirect subclasses too and leaves out TargetBase itself.
        List<Type> classes = typeof(TargetBase).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(TargetBase))).ToList();
        Do("wait 0.1");
        List<TargetBase> models = classes.Select(t => UnityEngine.Object.Instantiate(Engine.BuildAsset(() => ARScenes.Model(t))).GetComponent<TargetBase>()).ToList();
        Do("wait 0.5");
        // Two taps 3.5 s apart cover a first play and a second one after the first has had time to
        // end.
        foreach (TargetBase model in models) model.PlayAnimation();
        Do("wait 3.5");
        foreach (TargetBase model in models) model.PlayAnimation();
        Do("wait 0.5");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PatternA_ATapPlaysTheClipWhoseEndUndoesTheTap()
    {
        foreach (Type type in new[] { typeof(Mifeng), typeof(Xiaoche) })
        {
            GameObject model = Live(type);
            model.GetComponent<TargetBase>().PlayAnimation();
            Do("wait 0.1");
            // After 0.1 s the clip plays with Hide off. One second later the clip's end restores
            // Hide and turns off Lights and the Rotor's Roate.
            Assert.Equal("play", Clip(model));
            Assert.False(Shown(model, "Hide"));
            Do("wait 1");
            Assert.Equal("idle", Clip(model));
            Assert.True(Shown(model, "Hide"));
            Assert.False(Shown(model, "Lights"));
            Assert.False(model.transform.Find("Rotor").GetComponent<Roate>().enabled);
        }
    }

    [Fact]
    public void PatternB_ATapPlaysParticlesButNotTheClipWhichIdlesWhenItsOwnPassEnds()
    {
        // Feiji starts in "play", so its own pass ends within about a second and returns it to
        // idle with Hide shown.
        GameObject model = Live(typeof(Feiji), "play");
        model.GetComponent<TargetBase>().PlayAnimation();
        Do("wait 0.1");
        Assert.False(Shown(model, "Hide"));
        Do("wait 1");
        Assert.Equal("idle", Clip(model));
        Assert.True(Shown(model, "Hide"));

        // A tap then starts particles and Lights and hides Hide while the clip stays idle, and 1.5
        // s later none of that has reverted.
        model.GetComponent<TargetBase>().PlayAnimation();
        Do("wait 0.1");
        Assert.Equal("idle", Clip(model));
        Assert.True(ParticlesPlaying(model));
        Assert.True(Shown(model, "Lights"));
        Assert.False(Shown(model, "Hide"));
        Do("wait 1.5");
        Assert.True(Shown(model, "Lights"));
        Assert.False(Shown(model, "Hide"));
    }

    [Fact]
    public void PatternC_ATapPlaysTheClipForTheCountdownThenIdlesAndResetsIt()
    {
        GameObject model = Live(typeof(Gou));
        Gou dog = model.GetComponent<Gou>();
        dog.PlayAnimation();
        // Still playing 1.5 s after the tap and idle by 2.1 s, with the countdown reset to 2 and
        // isPlay cleared, which fits a two-second run.
        Do("wait 1.5");
        Assert.Equal("play", Clip(model));
        Assert.True(Shown(model, "Lights"));

        Do("wait 0.6");
        Assert.Equal("idle", Clip(model));
        Assert.False(Shown(model, "Lights"));
        Assert.Equal(2f, dog.time);
        Assert.False(dog.isPlay);
    }

    [Fact]
    public void PatternD_FlyRisesPlaysAndComesDown_ZhiquAnimTogglesMainAndPose()
    {
        GameObject plane = Live(typeof(Fly));
        Transform body = plane.transform.Find("Fly");
        plane.GetComponent<Fly>().PlayAnimation();
        Do("wait 0.5");
        Assert.Equal("idle", Clip(plane));
        // At 0.5 s the body is still rising, between y 0.05 and 0.2, with the clip idle. By 1.1 s
        // it plays at y = 0.23, and by 3.1 s it is idle at 0 with its TweenPosition removed.
        Assert.InRange(body.localPosition.y, 0.05f, 0.2f);
        Do("wait 0.6");
        Assert.Equal("play", Clip(plane));
        Assert.Equal(0.23f, body.localPosition.y, 3);
        Do("wait 2");
        Assert.Equal("idle", Clip(plane));
        Assert.Equal(0f, body.localPosition.y, 3);
        Assert.Null(body.GetComponent<TweenPosition>());

        GameObject fun = Live(typeof(ZhiquAnim));
        ZhiquAnim anim = fun.GetComponent<ZhiquAnim>();
        anim.PlayAnimation();
        Do("wait 0.5");
        Assert.Equal("play", Clip(fun));
        // A second tap 0.5 s in leaves "play". One 0.6 s later switches to "pose", and one 1.1 s
        // after that switches back to "play".
        anim.PlayAnimation();
        Assert.Equal("play", Clip(fun));
        Do("wait 0.6");
        anim.PlayAnimation();
        Assert.Equal("pose", Clip(fun));
        Do("wait 1.1");
        anim.PlayAnimation();
        Assert.Equal("play", Clip(fun));
    }
}
