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
