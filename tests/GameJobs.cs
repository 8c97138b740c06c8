using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the scene that the start builds, with the start's lines of input.
public class MenuJobs
{
    public MenuJobs() => Game.Build();

    [Fact]
    public void PlayShowsTheHudStartsTimeAndLocksTheCursor()
    {
        Assert.Contains("x0 | menu shown | credits hidden | HUD hidden | cursor None, visible", Game.Step("1"));
        Assert.Contains("x1 | menu hidden | credits hidden | HUD shown | cursor Locked, hidden", Game.Step("1 Play"));
    }

    [Fact]
    public void EscapeClosesTheCreditsWithoutQuittingAndQuitsAfterPlay()
    {
        Assert.Contains("credits shown", Game.Step("1 Credits"));
        Assert.Contains("credits hidden", Game.Step("1 Escape"));
        Assert.False(Application.hasQuit);
        Game.Step("1 Play");
        Game.Step("1 Escape");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void EscapeWithTheCreditsClosedQuitsTheStart()
    {
        var output = new StringWriter();
        Console.SetIn(new StringReader("1\n1 Escape\n1\n"));
        Console.SetOut(output);
        Game.Main();
        Assert.Equal(3, output.ToString().Split("time ").Length - 1);
        Assert.EndsWith("The game quits.", output.ToString().Trim());
    }

    [Fact]
    public void ReputationFallsEachSecondiPerditaRepWithinZeroToHundredAndTheGuiFollows()
    {
        var reputation = Game.Gui.GetComponent<Reputation>();
        Game.Step("1 Play");
        Assert.Contains("reputation 50 fill #7F7F00\n", Game.Step("1"));
        Game.Step("101");
        Assert.Equal(49, reputation.slider.value);
        Assert.Equal(reputation.colore.Evaluate(0.49f), reputation.fillArea.color);
        reputation.Reputazionazione = 15;
        Assert.Contains("reputation 15 fill #D82600 USUCK\n", Game.Screen());
        reputation.Reputazionazione = 85;
        Assert.Contains(" Awesome\n", Game.Screen());
        reputation.Reputazionazione += 20;
        Assert.Equal(100, reputation.Reputazionazione);
        reputation.Reputazionazione = 0;
        Game.Step("101");
        Assert.Equal(0, reputation.Reputazionazione);
    }

    [Fact]
    public void AmbientSoundPlaysARandomClipAtStartAndEverySecondiDelay()
    {
        var source = GameObject.Find("Ambiente").GetComponent<AudioSource>();
        var sounds = source.GetComponent<PlayRandomAudio>();
        Game.Step("1 Play");
        Assert.Equal(1, source.plays);
        Assert.Contains(source.clip, sounds.clip);
        Game.Step($"{sounds.secondiDelay * 50 + 1}");
        Assert.Equal(2, source.plays);
    }
}

public class PlayerJobs
{
    public PlayerJobs()
    {
        Game.Build();
        Game.Step("1 Play");
    }

    [Fact]
    public void MouseLookEasesInTurnsYawFreelyAndClampsPitch()
    {
        Game.Step("1 Mouse_X=2");
        Assert.InRange(Camera.main.transform.localRotation.eulerAngles.y, 0.1f, 1.9f);
        Game.Step("99 Mouse_X=2 Mouse_Y=2");
        Assert.Contains("camera pitch -15.0 yaw -160.0 |", Game.Step("50"));
        Game.Step("99 Mouse_Y=-2");
        Assert.Contains("camera pitch 15.0 yaw -160.0 |", Game.Step("50"));
    }

    [Fact]
    public void WalkingFollowsTheCameraAtThreeUnitsASecondAndSixWithShift()
    {
        var player = Game.Player.transform;
        Game.Step("45 Mouse_X=2");
        Game.Step("20");
        Assert.Contains("player at (2.98, 0.00, 0.00)", Game.Step("50 Vertical=1"));
        Assert.Contains("player at (5.98, 0.00, 0.00)", Game.Step("50 Vertical=1"));
        Game.Step("50 Vertical=1 LeftShift");
        float start = player.position.x;
        Game.Step("50 Vertical=1 LeftShift");
        Assert.InRange(player.position.x - start, 5.99f, 6.01f);
        Game.Step("50");
        start = player.position.x;
        Game.Step("50");
        Assert.Equal(start, player.position.x, 0.01f);
    }

    [Fact]
    public void KeysAndTheWrappingWheelSelectASlotAndItsHand()
    {
        var slots = Game.Hud.GetComponent<Inventario>().slot;
        Game.Step("1 E");
        Assert.Contains("slot 3: [Siringa] [-] [-] [-] | hand - ", Game.Step("1 Alpha3"));
        Assert.Equal(Vector3.one * 1.1f, slots[2].transform.localScale);
        Assert.Equal(Vector3.one, slots[0].transform.localScale);
        Assert.Contains("slot 4:", Game.Step("1 Mouse_ScrollWheel=0.1"));
        Assert.Contains("slot 1: [Siringa] [-] [-] [-] | hand Mano Siringa ", Game.Step("1 Mouse_ScrollWheel=0.1"));
        Assert.Contains("slot 4:", Game.Step("1 Mouse_ScrollWheel=-0.1"));
        Assert.Equal(Vector3.one, slots[0].transform.localScale);
    }

    [Fact]
    public void LookingAtAnItemWithinReachOutlinesItAndLookingAwayClearsIt()
    {
        Assert.EndsWith("outlined: Siringa", Game.Step("1").Split('\n')[3]);
        Assert.EndsWith("outlined:", Game.Step("20 Mouse_X=2").Split('\n')[3]);
        Game.Step("25 Mouse_X=2");
        Assert.EndsWith("outlined: Pasticche", Game.Step("20").Split('\n')[3]);
        Assert.EndsWith("outlined:", Game.Step("20 Vertical=-1").Split('\n')[3]);
    }

    [Fact]
    public void PickingUpFillsTheSelectedSlotAndReplacesWhatItHeld()
    {
        Assert.Contains("slot 1: [Siringa] [-] [-] [-] | hand Mano Siringa ", Game.Step("1 E"));
        Game.Step("45 Mouse_X=2");
        Assert.Contains("slot 1: [Pasticche] [-] [-] [-] | hand Mano Pasticche ", Game.Step("20 E"));
        Assert.False(GameObject.Find("Mano Siringa"));
    }
}
