using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the scenes that Example builds, a frame of input at a time, as a player would.
/// </summary>
public class GameTests
{
    public GameTests()
    {
        Levels.Register();
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 0);
    }

    private static GameStateController State { get { return SingletonBehaviour<GameStateController>.Instance; } }

    private static CharacterData Player { get { return CharacterManager.instance.PlayerCharacter; } }

    /// <summary>
    /// Gives null when no such object is found, so tests can assert that something, such as a
    /// demon, has not appeared.
    /// </summary>
    private static T Find<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }

    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// Each button in a frame of its own.
    /// </summary>
    private static void Tap(params string[] buttons)
    {
        foreach (string button in buttons)
        {
            Engine.Frame(button);
        }
    }

    private static void Until(Func<bool> done)
    {
        // The condition is checked before each frame, so a condition that already holds runs no
        // frame at all; after 3000 frames the test fails instead of looping forever.
        for (int frame = 0; !done(); frame++)
        {
            Assert.True(frame < 3000, "never came");
            Engine.Frame();
        }
    }

    /// <summary>
    /// The game with the tutorial stopped and the state Playing, as the tutorial leaves it.
    /// </summary>
    private static void Playing()
    {
        // The frame after loading lets the scene's objects set themselves up before TutorInput is
        // looked up.
        Engine.Load(1);
        Engine.Frame();
        Find<TutorInput>().ResetTutorial();
        State.SetTutoringFinished();
    }

    /// <summary>
    /// Taps the buttons, then waits the half second until the demon comes.
    /// </summary>
    private static DemonAI Summon(params string[] buttons)
    {
        Tap(buttons);
        // 25 frames make the half second; the demon is looked up only after them.
        Frames(25);
        return Find<DemonAI>();
    }

    /// <summary>
    /// Inactive children count too, so hidden glyph images on a panel are still listed.
    /// </summary>
    private static Image[] Images(GameObject panel) { return panel.transform.GetComponentsInChildren<Image>(true); }

    [Fact]
    public void TapOnTheTitleLoadsTheGame()
    {
        Engine.Load(0);
        Engine.Frame();
        // The title scene has no GameStateController, so the singleton stays null until the game
        // scene loads.
        Assert.Null(State);
        Tap("Fire");
        // The extra frame gives the scene the tap asked for a chance to load and set its state.
        Engine.Frame();
        Assert.Equal(EGameState.Tutoring_Welcome, State.GameState);
    }

    [Fact]
    public void AxesMoveThePlayerAtFiveUnitsASecond()
    {
        Engine.Load(1);
        Input.SetAxis("Horizontal", 1);
        Input.SetAxis("Vertical", -0.5f);
        // 50 frames at a full horizontal axis give x = 5 at five units a second; half a vertical
        // axis downwards gives y = -2.5.
        Frames(50);
        Assert.Equal(5, Player.transform.position.x, 3);
        Assert.Equal(-2.5, Player.transform.position.y, 3);
    }

    [Fact]
    public void SpritesSortByHeight()
    {
        Engine.Load(1);
        Input.SetAxis("Vertical", -1);
        // 15 frames at -1 is 0.3 s, so y is about -1.5 and the expected order about 150; the range
        // allows 149 because float steps can leave y just short of -1.5 before truncation.
        Frames(15);
        int expected = (int)(Player.transform.position.y * -100);
        Assert.InRange(expected, 149, 150);
        Assert.All(Player.GetComponentsInChildren<SpriteRenderer>(true), s => Assert.Equal(expected, s.sortingOrder));
    }

    [Fact]
    public void TutorialLeadsFromTheTitleToPlaying()
    {
        Engine.Load(0);
        Tap("Summon");
        TutorInput tutor = Find<TutorInput>();
        Until(() => tutor.CurrentTutorialState == TutorInput.TutorialState.WaitForPlayerToGetGlyphs);
        string line = tutor.GetComponentInChildren<Text>().text;
        Assert.Contains(Environment.NewLine, line);
        Assert.DoesNotContain("|", line);
        Tap("Fire");
        // Fire is not the glyph asked for, so 50 frames later the tutor still waits.
        Frames(50);
        Assert.Equal(TutorInput.TutorialState.WaitForPlayerToGetGlyphs, tutor.CurrentTutorialState);
        Tap("Earth");
        Until(() => tutor.CurrentTutorialState == TutorInput.TutorialState.WaitForPlayerToSummon);
        // The wait for a summon must hold until the player actually summons, 50 frames here.
        Frames(50);
        Assert.Equal(TutorInput.TutorialState.WaitForPlayerToSummon, tutor.CurrentTutorialState);
        Tap("Summon", "Slot1", "Summon");
        Until(() => tutor.CurrentTutorialState == TutorInput.TutorialState.TalkToPlayerOhCrap);
        Until(() => State.GameState == EGameState.Playing);
        Assert.Equal(TutorInput.TutorialState.Idle, tutor.CurrentTutorialState);
        Assert.True(tutor.BrokenWindow.activeSelf);
    }

    [Fact]
    public void GlyphButtonsPushGlyphsFromTheGlyphStepOn()
    {
        Engine.Load(1);
        // Before the glyph step the buttons push nothing.
        Tap("Fire");
        Assert.Empty(Player.GlyphStack);
        State.SetTutoringGlyphs();
        Tap("Fire", "Earth", "Wind", "Water");
        // The stack lists the last glyph pushed first, so Water, the last tap, leads.
        Assert.Equal(new[] { DamageType.Water, DamageType.Wind, DamageType.Earth, DamageType.Fire }, Player.GlyphStack);
    }

    [Fact]
    public void SummonBuildsTheDemonFromTheSlots()
    {
        Playing();
        Tap("Wind", "Wind", "Wind", "Wind", "Earth", "Fire", "Fire");
        Tap("Summon", "Slot1", "Slot1", "Slot2", "Slot3", "Slot3", "Slot3", "Slot3", "Summon");
        // 24 frames after the cast is still inside the half second, so no demon yet; the Summon
        // call then waits 25 more.
        Frames(24);
        Assert.Null(Find<DemonAI>());
        DemonAI demon = Summon();
        Weapon weapon = demon.GetComponentInChildren<Weapon>();
        CharacterData data = demon.GetComponent<CharacterData>();
        Assert.Equal(new float[] { 2, 0, 0, 0 }, new[] { weapon.FireDamage, weapon.EarthDamage, weapon.WindDamage, weapon.WaterDamage });
        Assert.Equal(new float[] { 0, 1, 0, 0 }, new[] { data.FireDefence, data.EarthDefence, data.WindDefence, data.WaterDefence });
        Assert.Equal(new[] { 22, 17 }, new[] { weapon.FramesToAttack, weapon.FramesToRecover });
        Assert.Equal(1.8, demon.MovementSpeed, 3);
        Assert.Equal(7, data.GlyphStack.Count);
        DemonConfigurator parts = demon.GetComponent<DemonConfigurator>();
        // Three slots hold glyphs and the other part stays at 1, so one of the four scales
        // differs.
        Assert.Equal(new[] { 1.25f, 1.25f, 1f, 1.25f }, new[] { parts.Arms, parts.Body, parts.Head, parts.Legs }.Select(p => p.localScale.x));
        // Wind leads with 4: white blended 0.4 of the way to (0.6, 0.88, 1), give or take 0.05.
        Assert.All(demon.GetComponentsInChildren<SpriteRenderer>(true), s => Assert.InRange(s.color.r, 0.79f, 0.89f));
        Assert.True(Find<Spawner>().CastSuccess.isPlaying);
        Assert.Contains("Fire(Clone)", Engine.Screen());
        Assert.Equal(EGameState.Playing, State.GameState);
    }

    [Fact]
    public void CastWithEmptySlotsFails()
    {
        Playing();
        // With no glyph on the stack the slot buttons do nothing.
        Assert.Null(Summon("Summon", "Slot1", "Slot2", "Slot3", "Summon"));
        Assert.True(Find<Spawner>().CastFail.isPlaying);
        Assert.False(Find<Spawner>().CastSuccess.isPlaying);
    }

    [Fact]
    public void SummoningScreenShowsTheSlotsAndCancelledPairs()
    {
        Playing();
        SommoningUI screen = Find<SommoningUI>();
        Tap("Water", "Fire", "Earth", "Summon", "Slot1", "Slot2");
        Assert.Equal(new[] { screen.EarthGlyph }, Images(screen.AttackPanel).Select(i => i.sprite));
        Assert.Equal(new[] { screen.FireGlyph }, Images(screen.DefensePanel).Select(i => i.sprite));
        Tap("Slot2");
        Assert.Empty(Images(screen.DefensePanel));
        Image[] pair = Images(screen.DestroyGlyphPanel);
        Assert.Equal(new[] { screen.FireGlyph, screen.WaterGlyph }, pair.Select(i => i.sprite));
        Assert.All(pair, i => Assert.Equal(new Color(1, 0.5f, 0.5f), i.color));
        Frames(7);
        // The cancelled pair is still shown after 7 frames and gone after the 8th, when a glyph
        // effect takes its place on the screen.
        Assert.Equal(2, Images(screen.DestroyGlyphPanel).Length);
        Engine.Frame();
        Assert.Empty(Images(screen.DestroyGlyphPanel));
        Assert.NotNull(screen.transform.FindChild("Glyph Effect(Clone)"));
        // Opening and casting again with no glyphs leaves all three slot panels empty.
        Tap("Summon", "Summon");
        Assert.All(new[] { screen.AttackPanel, screen.DefensePanel, screen.SpeedPanel }, p => Assert.Equal(0, p.transform.childCount));
    }

    [Fact]
    public void DemonWalksToThePlayerAndHits()
    {
        Playing();
        DemonAI demon = Summon("Fire", "Summon", "Slot1", "Summon");
        Weapon weapon = demon.GetComponentInChildren<Weapon>();
        // Distinct damages against distinct defences, one above its damage: each element meets
        // its own defence, and none heals.
        weapon.FireDamage = 1;
        weapon.EarthDamage = 2;
        weapon.WindDamage = 4;
        weapon.WaterDamage = 8;
        Player.EarthDefence = 1;
        Player.WindDefence = 3;
        Player.WaterDefence = 9;
        Until(() => weapon.isAttacking);
        Assert.InRange((Player.transform.position - demon.transform.position).magnitude, 0.9f, weapon.Range);
        // Counting from the first attacking frame, the hit lands on the frame after these, so
        // health is checked just before it and just on it.
        Frames(weapon.FramesToAttack - 2);
        Assert.Equal(10, Player.Health);
        Engine.Frame();
        Assert.Equal(7, Player.Health);
        Player.Health = 3;
        // Health of 3 leaves one hit of 3 to reach zero and end the game.
        Until(() => State.GameState == EGameState.GameOver);
        Assert.Equal(0, Player.Health);
    }

    [Fact]
    public void LeavingTheRangeCancelsTheWindUp()
    {
        Playing();
        Weapon weapon = Summon("Fire", "Summon", "Slot1", "Summon").GetComponentInChildren<Weapon>();
        Until(() => weapon.isAttacking);
        // Ten frames moving left at five units a second take the player two units away, out of the
        // weapon's range, before the wind-up ends.
        Input.SetAxis("Horizontal", -1);
        Frames(10);
        Input.SetAxis("Horizontal", 0);
        // A full wind-up's worth of frames passes without the hit, so the attack was dropped
        // rather than delayed.
        Frames(weapon.FramesToAttack);
        Assert.Equal(10, Player.Health);
    }

    [Fact]
    public void OppositeGlyphsCancelInASlot()
    {
        foreach (string[] pair in new[] { "Fire Water", "Water Fire", "Earth Wind", "Wind Earth" }.Select(p => p.Split(' ')))
        {
            // Each pair reloads the scene so the next pair starts from an empty stack.
            Playing();
            // Two of the first in the slot when its opposite comes: one goes, and the opposite too.
            Weapon weapon = Summon(pair[1], pair[0], pair[0], "Summon", "Slot1", "Slot1", "Slot1", "Summon").GetComponentInChildren<Weapon>();
            Assert.Equal(1f, typeof(Weapon).GetField(pair[0] + "Damage").GetValue(weapon));
            Assert.Equal(0f, typeof(Weapon).GetField(pair[1] + "Damage").GetValue(weapon));
        }
    }

    [Fact]
    public void StatesGuardSummonAndTheTutorial()
    {
        Engine.Load(1);
        Engine.Frame();
        State.SetTutoringGlyphs();
        // Summon does nothing at the glyph step, so the state stays TutoringGlyphs.
        Tap("Summon");
        Assert.Equal(EGameState.TutoringGlyphs, State.GameState);
        // A summon notice while the tutor is not waiting for one leaves the tutorial where it is.
        State.GameState = EGameState.Tutoring_SummoningFinished;
        Assert.Equal(TutorInput.TutorialState.MoveFromBehindBox, Find<TutorInput>().CurrentTutorialState);
    }

    [Fact]
    public void TiedElementsTintInTheOrderFireEarthWaterWind()
    {
        Playing();
        // Three Water and three Earth tie, and Earth comes first: white blended 0.3 towards (0.71,
        // 0.31, 0.17); Water would give (0.77, 0.84, 1).
        Tap("Earth", "Earth", "Earth", "Water", "Water", "Water");
        Color tint = Summon("Summon", "Slot1", "Slot1", "Slot1", "Slot2", "Slot2", "Slot2", "Summon").GetComponent<DemonConfigurator>().Body.GetComponent<SpriteRenderer>().color;
        // Blending white 0.3 of the way gives red 0.91 and blue 0.75 for Earth, while Water would
        // give blue 1, so the blue range tells them apart.
        Assert.InRange(tint.r, 0.86f, 0.97f);
        Assert.InRange(tint.b, 0.70f, 0.81f);
    }
}
