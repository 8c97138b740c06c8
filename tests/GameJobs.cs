/*
 * Drives the game through Game.Build, which rebuilds the scene, and Game.Step, which plays a line
 * of input (a frame count, then held keys or axis values) and returns the screen text that the
 * asserts search. MenuJobs covers the menu, credits, quitting, reputation and ambient sound.
 * PlayerJobs covers looking, walking, slots, outlines and picking up. ResidentJobs covers spawning
 * residents, their requests and how items change reputation. The scene is reached through static
 * members, so test parallelization is turned off to keep one test's build from replacing
 * another's.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the scene that the start builds, with the start's lines of input.
public class MenuJobs
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts from a freshly built scene.
    /// </summary>
    public MenuJobs() => Game.Build();

    [Fact]
    public void PlayShowsTheHudStartsTimeAndLocksTheCursor()
    {
        // Before Play the screen shows x0 and a free, visible cursor; one frame with Play switches
        // to x1, swaps the menu for the HUD and locks and hides the cursor.
        Assert.Contains("x0 | menu shown | credits hidden | HUD hidden | cursor None, visible", Game.Step("1"));
        Assert.Contains("x1 | menu hidden | credits hidden | HUD shown | cursor Locked, hidden", Game.Step("1 Play"));
    }

    [Fact]
    public void EscapeClosesTheCreditsWithoutQuitting()
    {
        Assert.Contains("credits shown", Game.Step("1 Credits"));
        Assert.Contains("credits hidden", Game.Step("1 Escape"));
        Assert.False(Application.hasQuit);
    }

    [Fact]
    public void EscapeWithTheCreditsClosedQuitsTheStart()
    {
        var output = new StringWriter();
        // Five input lines go in; the second Escape comes with the credits closed.
        Console.SetIn(new StringReader("1 Credits\n1 Escape\n1 Play\n1 Escape\n1\n"));
        Console.SetOut(output);
        Game.Main();
        // Splitting on "time " gives one more piece than there are screens, so this requires one
        // screen for each of the five lines.
        Assert.Equal(5, output.ToString().Split("time ").Length - 1);
        Assert.EndsWith("The game quits.", output.ToString().Trim());
    }

    [Fact]
    public void ReputationFallsEachSecondiPerditaRepWithinZeroToHundredAndTheGuiFollows()
    {
        var reputation = Game.Gui.GetComponent<Reputation>();
        Game.Step("1 Play");
        Assert.Contains("reputation 50 fill #7F7F00\n", Game.Step("1"));
        // Over these 101 frames the value falls by exactly one, from 50 to 49, and the slider
        // carries it.
        Game.Step("101");
        Assert.Equal(49, reputation.slider.value);
        // Setting the property refreshes the screen: 15 shows the USUCK label and a new fill, and
        // 85 shows Awesome.
        reputation.Reputazione = 15;
        Assert.Contains("reputation 15 fill #D82600 USUCK\n", Game.Screen());
        reputation.Reputazione = 85;
        Assert.Contains(" Awesome\n", Game.Screen());
        // 85 + 20 = 105, which the property clamps to 100.
        reputation.Reputazione += 20;
        Assert.Equal(100, reputation.Reputazione);
        // At 0 the timed fall can't go lower.
        reputation.Reputazione = 0;
        Game.Step("101");
        Assert.Equal(0, reputation.Reputazione);
    }

    [Fact]
    public void AmbientSoundPlaysARandomClipAtStartAndEverySecondiDelay()
    {
        var source = GameObject.Find("Ambiente").GetComponent<AudioSource>();
        var sounds = source.GetComponent<PlayRandomAudio>();
        Game.Step("1 Play");
        Assert.Equal(1, source.plays);
        Assert.Contains(source.clip, sounds.clip);
        // Steps run at 50 frames a second, so this is the delay plus one frame; a delay of 10
        // gives 501 frames and a second play.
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
        // One frame of input turns the yaw only part of the way, between 0.1 and 1.9 degrees.
        Game.Step("1 Mouse_X=2");
        Assert.InRange(Camera.main.transform.localRotation.eulerAngles.y, 0.1f, 1.9f);
        Game.Step("99 Mouse_X=2 Mouse_Y=2");
        // Holding both axes drives the pitch to -15, its limit.
        Assert.Contains("camera pitch -15.0 yaw -160.0 |", Game.Step("50"));
        Game.Step("99 Mouse_Y=-2");
        // Reversing Mouse_Y stops the pitch at +15; with no Mouse_X held, the yaw stays put.
        Assert.Contains("camera pitch 15.0 yaw -160.0 |", Game.Step("50"));
    }

    [Fact]
    public void WalkingFollowsTheCameraAtThreeUnitsASecondAndSixWithShift()
    {
        var player = Game.Player.transform;
        // These 65 frames turn the camera until walking forward moves along +x.
        Game.Step("45 Mouse_X=2");
        Game.Step("20");
        // One second at 3 units a second; 2.98 rather than 3 leaves room for the start-up.
        Assert.Contains("player at (2.98, 0.00, 0.00)", Game.Step("50 Vertical=1"));
        Assert.Contains("player at (5.98, 0.00, 0.00)", Game.Step("50 Vertical=1"));
        // An unmeasured second with LeftShift reaches full speed; the next one must cover about 6
        // units.
        Game.Step("50 Vertical=1 LeftShift");
        float start = player.position.x;
        Game.Step("50 Vertical=1 LeftShift");
        Assert.InRange(player.position.x - start, 5.99f, 6.01f);
        // A second with no input brings the player to rest; after that the position must not
        // change.
        Game.Step("50");
        start = player.position.x;
        Game.Step("50");
        Assert.Equal(start, player.position.x, 0.01f);
    }

    [Fact]
    public void KeysAndTheWrappingWheelSelectASlotAndItsHand()
    {
        var slots = Game.Hud.GetComponent<Inventario>().slot;
        // E takes the syringe in view into slot 1.
        Game.Step("1 E");
        // Slot 3 is empty, so the hand shows "-", and the selected slot grows to 1.1 scale.
        Assert.Contains("slot 3: [Siringa] [-] [-] [-] | hand - ", Game.Step("1 Alpha3"));
        Assert.Equal(Vector3.one * 1.1f, slots[2].transform.localScale);
        Assert.Contains("slot 4:", Game.Step("1 Mouse_ScrollWheel=0.1"));
        // Scrolling up past slot 4 wraps to slot 1, which shows the syringe's hand model.
        Assert.Contains("slot 1: [Siringa] [-] [-] [-] | hand Mano Siringa ", Game.Step("1 Mouse_ScrollWheel=0.1"));
        // Scrolling down from slot 1 wraps to slot 4, and slot 1 goes back to scale 1.
        Assert.Contains("slot 4:", Game.Step("1 Mouse_ScrollWheel=-0.1"));
        Assert.Equal(Vector3.one, slots[0].transform.localScale);
    }

    [Fact]
    public void LookingAtAnItemWithinReachOutlinesItAndLookingAwayClearsIt()
    {
        // The fourth screen line names the outlined item; the syringe starts in view and within
        // reach.
        Assert.EndsWith("outlined: Siringa", Game.Step("1").Split('\n')[3]);
        Assert.EndsWith("outlined:", Game.Step("20 Mouse_X=2").Split('\n')[3]);
        Game.Step("25 Mouse_X=2");
        Assert.EndsWith("outlined: Pasticche", Game.Step("20").Split('\n')[3]);
        // Backing away for 20 frames leaves reach, so the outline clears even while facing the
        // item.
        Assert.EndsWith("outlined:", Game.Step("20 Vertical=-1").Split('\n')[3]);
    }

    [Fact]
    public void PickingUpFillsTheSelectedSlotAndReplacesWhatItHeld()
    {
        Assert.Contains("slot 1: [Siringa] [-] [-] [-] | hand Mano Siringa ", Game.Step("1 E"));
        Game.Step("45 Mouse_X=2");
        Assert.Contains("slot 1: [Pasticche] [-] [-] [-] | hand Mano Pasticche ", Game.Step("20 E"));
        // A destroyed or absent GameObject converts to false.
        Assert.False(GameObject.Find("Mano Siringa"));
    }
}

public class ResidentJobs
{
    readonly Reputation reputation;

    public ResidentJobs()
    {
        Game.Build();
        reputation = Game.Gui.GetComponent<Reputation>();
        // A long fall interval keeps the timed fall out of the reputation figures below.
        reputation.secondiPerditaRep = 1000;
    }

    // The next resident that the spawner brings; with stop, the spawner waits and the resident stands still.
    static Vecchio Next(bool stop = true)
    {
        var spawn = GameObject.Find("Spawner").GetComponent<Spawn>();
        var before = Object.FindObjectsOfType<Vecchio>();
        spawn.enabled = true;
        Vecchio vecchio = null;
        // The lambda returns the first resident missing from the snapshot; a null result converts
        // to false, so Until keeps stepping.
        Until(() => vecchio = Object.FindObjectsOfType<Vecchio>().Except(before).FirstOrDefault());
        // The chained assignment sets the spawner and the resident's agent to the same state: both
        // off when stop is true.
        spawn.enabled = vecchio.GetComponent<NavMeshAgent>().enabled = !stop;
        return vecchio;
    }

    static Richiesta RequestOf(Vecchio vecchio)
    {
        Until(() => vecchio.GetCurrentRequest());
        return vecchio.GetCurrentRequest();
    }

    static void Until(Func<bool> done)
    {
        // One frame is stepped for each failed check; 1500 frames at 50 a second is the 30 s
        // limit.
        for (int frame = 0; !done(); frame++, Game.Step("1"))
            Assert.True(frame < 1500, "nothing happened in 30 s");
    }

    [Theory]
    [InlineData(50, 4, 8)]
    [InlineData(80, 2, 4)]
    [InlineData(20, 8, 16)]
    public void ResidentsAppearAtTheSpawnerAfterADelayHalvedOrDoubledByReputation(sbyte start, float min, float max)
    {
        reputation.initialReputation = start;
        Game.Step("1 Play");
        for (int i = 0; i < 3; i++)
        {
            float since = Time.time;
            var vecchio = Next(false);
            // Reputation 80 halves the 4 to 8 s delay to 2 to 4 s, and 20 doubles it; 0.03 s
            // covers frame rounding.
            Assert.InRange(Time.time - since, min - 0.03f, max + 0.03f);
            Assert.Equal(new Vector3(0, 0, 12), vecchio.transform.position);
        }
    }

    [Fact]
    public void AResidentWalksToTheTargetWandersTalksAndAsksUntilItsTimeRunsOut()
    {
        Game.Step("1 Play");
        var vecchio = Next(false);
        var target = GameObject.Find("SpawnTarget").transform.position;
        Until(() => !vecchio.goToSpawnTarget);
        // The resident stops 1 to 1.1 units short of the target.
        Assert.InRange(Vector3.Distance(vecchio.transform.position, target), 1, 1.1f);
        var request = RequestOf(vecchio);
        Assert.NotEqual(target, vecchio.transform.position);
        request.Parla = true;
        request.voglioMorire = false;
        Assert.Equal(request.sprite, vecchio.Fumetto.sprite);
        // A quarter of the request's time, in frames; the timer fill should then be 0.75.
        Game.Step($"{request.tempo * 50 / 4}");
        Assert.True(vecchio.img.activeSelf && vecchio.Tempo.enabled);
        Assert.Equal(0.75f, vecchio.Tempo.fillAmount, 0.01f);
        Assert.Equal(vecchio.colore.Evaluate(vecchio.Tempo.fillAmount), vecchio.Tempo.color);
        // The rest of the time runs out the request, hides the bubble and costs 15, from 50 to 35.
        Game.Step($"{request.tempo * 50 * 3 / 4}");
        Assert.False(vecchio.GetCurrentRequest() || vecchio.img.activeSelf);
        Assert.Contains(vecchio.GetComponent<AudioSource>().clip, vecchio.random);
        Assert.Equal(35, reputation.Reputazione);
    }

    [Fact]
    public void AnExpiredItemRequestKillsAndTheBodyIsThrownThenRemoved()
    {
        Game.Step("1 Play");
        var vecchio = Next();
        var request = RequestOf(vecchio);
        Assert.Contains(vecchio.GetComponent<AudioSource>().clip, vecchio.requests.Concat(vecchio.voglioMorire));
        Assert.Equal(!request.voglioMorire, vecchio.Tempo.enabled);
        request.Parla = false;
        var body = vecchio.gameObject;
        // An item request left to expire kills: the resident script, agent, outline, animator and
        // children are removed.
        Game.Step($"{request.tempo * 50}");
        Assert.False(vecchio || body.GetComponent<NavMeshAgent>() || body.GetComponent<Outline>()
            || body.GetComponent<Animator>() || body.transform.childCount > 0);
        Assert.Equal(35, reputation.Reputazione);
        var rigidbody = body.GetComponent<Rigidbody>();
        Assert.True(!rigidbody.isKinematic && rigidbody.useGravity && rigidbody.velocity.z < 0);
        // The body lasts until two frames short of 10 s and is gone two frames later.
        Game.Step($"{10 * 50 - 2}");
        Assert.True(body);
        Game.Step("2");
        Assert.False(body);
    }

    [Fact]
    public void UsingAnItemOnAResidentFollowsItsRequestAndUsesTheItemUp()
    {
        // Only one request is left.
        var requests = GameObject.Find("Richieste").transform;
        // The loop starts at 1, so child 0 stays.
        for (int i = 1; i < requests.childCount; i++) Object.Destroy(requests.GetChild(i).gameObject);
        Game.Step("1 Play");
        // Sets the request that the resident shows, if it is to show one, then uses the syringe on it.
        int Use(Vecchio vecchio, bool asks = true, bool cura = false, bool parla = false, bool morire = false)
        {
            var request = asks ? RequestOf(vecchio) : null;
            // The tuple sets whether the item cures, whether the request is to talk and whether it
            // is voglioMorire.
            if (asks) (request.tipiCheCurano[0], request.Parla, request.voglioMorire) = (cura, parla, morire);
            int before = reputation.Reputazione;
            Game.Step("1 E");
            vecchio.transform.position = new Vector3(0, 0, 1);
            // Mouse0 uses the syringe in hand: slot 1 empties and the hand shows Attacca.
            Assert.Contains("slot 1: [-] [-] [-] [-] | hand Mano Siringa Attacca |", Game.Step("1 Mouse0"));
            Assert.Contains("hand - ", Game.Step("21"));
            // Moving the resident to z 30 puts it out of reach before the next use.
            vecchio.transform.position = new Vector3(0, 0, 30);
            return reputation.Reputazione - before;
        }
        // With no request, using the item costs 15.
        Assert.Equal(-15, Use(Next(), asks: false));
        var vecchio = Next();
        Assert.Equal(10, Use(vecchio, cura: true));
        Assert.Contains(vecchio.GetComponent<AudioSource>().clip, vecchio.satisfaction);
        // A talk request gives 10 and clears the request, but the resident stays.
        Assert.Equal(10, Use(vecchio, parla: true));
        Assert.True(vecchio && !vecchio.GetCurrentRequest());
        // A voglioMorire request gives 15 and removes the resident.
        Assert.Equal(15, Use(vecchio, morire: true));
        Assert.False(vecchio);
        Assert.Equal(-15, Use(Next()));
        Next().transform.position = new Vector3(0, 0, 1);
        // With an empty hand, Mouse0 on a resident in reach shows Attacca2.
        Assert.Contains("hand - Attacca2 | outlined: Vecchi", Game.Step("1 Mouse0"));
        // 50 - 15 + 10 + 10 + 15 - 15 = 55.
        Assert.Equal(55, reputation.Reputazione);
    }
}
