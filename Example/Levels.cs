// The editor's part: builds the title and game scenes and the prefabs, sets the scripts' public
// fields as the inspector would, and holds the tutor's clips. Art and sound are blank placeholders.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder runs inside Engine.Load while the build flag is set, and Engine.Wake does nothing
/// during that time, so these objects get no Awake until the whole level exists; this is why fields
/// below can be wired in any order.
/// </summary>
public static class Levels
{
    /// <summary>
    /// Keys are build indexes: Engine.Load(0) runs Title, and Application.LoadLevel(1) queues Game
    /// to be built at the end of the current frame.
    /// </summary>
    public static void Register()
    {
        Engine.Levels[0] = Title;
        Engine.Levels[1] = Game;
    }

    public static void Title()
    {
        new GameObject("Title Screen").AddComponent<TitleScreen>();
    }

    public static void Game()
    {
        new GameObject("Game State").AddComponent<GameStateController>();

        // This CharacterData is the one CharacterManager hands out: DemonAI reads it through
        // CharacterManager.instance to chase and hit the player, and glyph button taps are pushed
        // onto its stack.
        GameObject player = Sprite(Make("Player", null, 0, 0), "player");
        CharacterData playerData = player.AddComponent<CharacterData>();
        playerData.Type = CharacterType.Player;
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<movementtest>();
        player.AddComponent<ZOrder>();
        new GameObject("Character Manager").AddComponent<CharacterManager>().PlayerCharacter = playerData;

        // As a prefab the demon stays out of the scene and gets no messages. A copy made from it
        // points public fields that refer inside its tree, such as the configurator's part
        // transforms, at the copy's own parts.
        GameObject demon = Engine.Prefab(Make("Demon", null, 0, 0));
        demon.AddComponent<DemonController>();
        demon.AddComponent<Animator>();
        demon.AddComponent<DemonAI>();
        demon.AddComponent<Rigidbody2D>();
        demon.AddComponent<CharacterData>().Type = CharacterType.Demon;
        DemonConfigurator configurator = demon.AddComponent<DemonConfigurator>();
        // The parts sit at fixed offsets from the demon's origin, for example the head 0.7 above
        // and the legs 0.5 below, so DemonConfigurator's scaling grows each part about its own
        // position.
        configurator.Arms = Sprite(Make("Arms", demon.transform, 0, 0.3f), "demon_arms").transform;
        configurator.Body = Sprite(Make("Body", demon.transform, 0, 0), "demon_body").transform;
        configurator.Head = Sprite(Make("Head", demon.transform, 0, 0.7f), "demon_head").transform;
        configurator.Legs = Sprite(Make("Legs", demon.transform, 0, -0.5f), "demon_legs").transform;
        demon.AddComponent<ZOrder>();
        // DemonAI finds this Weapon with GetComponentInChildren, so it has to stay somewhere under
        // the demon.
        Make("Weapon Holder", demon.transform, 0, 0).AddComponent<Weapon>();

        GameObject spawnerObject = Make("Spawner", null, 3, 0);
        Spawner spawner = spawnerObject.AddComponent<Spawner>();
        Sound(spawnerObject, "summon");
        spawner.CastFail = Sound(Make("Cast Fail", spawnerObject.transform, 0, 0), "cast_fail");
        spawner.CastSuccess = Sound(Make("Cast Success", spawnerObject.transform, 0, 0), "cast_success");
        spawner.DemonPrefab = demon;
        // The fire point is 0.5 above a spawner placed at (3, 0), so FireSpawn puts each fire copy
        // at (3, 0.5).
        spawner.Fire = Make("Fire Spawn", spawnerObject.transform, 0, 0.5f).AddComponent<FireSpawn>();
        spawner.Fire.FirePrefab = Engine.Prefab(Sprite(Make("Fire", null, 0, 0), "fire"));

        // UI objects are built on a RectTransform, and a copy of one keeps that transform type.
        GameObject summoningScreen = UI("Summoning UI", null, 0, 0);
        summoningScreen.AddComponent<Canvas>();
        SommoningUI summoning = summoningScreen.AddComponent<SommoningUI>();
        summoning.AttackPanel = UI("Attack Panel", summoningScreen.transform, -2, -3);
        summoning.DefensePanel = UI("Defense Panel", summoningScreen.transform, 0, -3);
        summoning.SpeedPanel = UI("Speed Panel", summoningScreen.transform, 2, -3);
        summoning.DestroyGlyphPanel = UI("Destroy Glyph Panel", summoningScreen.transform, 0, -2);
        summoning.DestroyGlyphEffectPrefab = Engine.Prefab(Sprite(Make("Glyph Effect", null, 0, 0), "glyph_effect"));
        summoning.SpawnerObj = spawner;
        summoning.FireGlyph = new Sprite("glyph_fire");
        summoning.WaterGlyph = new Sprite("glyph_water");
        summoning.WindGlyph = new Sprite("glyph_wind");
        summoning.EarthGlyph = new Sprite("glyph_earth");
        // MyImage is the Image of a prefab; cloning a component copies its whole object and
        // returns the matching component of the copy.
        summoning.MyImage = Engine.Prefab(UI("Glyph Image", null, 0, 0)).AddComponent<Image>();

        GameObject window = Sprite(Make("Broken Window", null, -5, 2), "broken_window");
        // While hidden, the window and its sprite are left out of the printed screen; the tutor
        // holds it as BrokenWindow.
        window.SetActive(false);
        GameObject tutorObject = Make("Tutor", null, -4, 0);
        // These clips are looked up by state name, and when the Animator plays one, each event is
        // sent by name to every script on this object, TutorInput among them.
        tutorObject.AddComponent<Animator>().clips = TutorClips();
        tutorObject.AddComponent<AudioSource>();
        TutorInput tutor = tutorObject.AddComponent<TutorInput>();
        tutor.SpeechBubbleSpriteLeft = new Sprite("speech_bubble_left");
        tutor.SpeechBubbleSpriteRight = new Sprite("speech_bubble_right");
        tutor.BrokenWindow = window;
        tutor.WindowBreakSound = new AudioClip("window_break");
        tutor.TutorVoice = new AudioClip("tutor_voice");
        tutor.Player = player;
        GameObject positioner = Make("Tutor Positioner", tutorObject.transform, 0, 0);
        Sprite(Make("Tutor Sprite", positioner.transform, 0, 0), "tutor").AddComponent<Animator>();
        GameObject bubble = UI("Speech Bubble", positioner.transform, 0, 0);
        bubble.AddComponent<Canvas>();
        bubble.AddComponent<Animator>();
        GameObject panel = UI("Panel", bubble.transform, 0, 0);
        panel.AddComponent<Image>();
        UI("Text", panel.transform, 0, 0).AddComponent<Text>();
    }

    /// <summary>
    /// A clip for every state that TutorInput plays; the talk clips end by hiding the bubble and
    /// moving the tutorial on.
    /// </summary>
    private static AnimationClip[] TutorClips()
    {
        // Clips are found by name, so their order here does not matter. Event times count seconds
        // from when the state was played, so 1 s is 50 frames of 0.02 s.
        return new[]
        {
            Clip("tutor_move_from_behind_box", At(1, "NextTutorialStep")),
            Talk("tutor_talk_to_player", "Welcome, young summoner!|Stay where you are, I'm coming over.|"),
            Clip("tutor_walk_next_to_player", At(1, "NextTutorialStep")),
            Talk("tutor_talk_to_player_2", "A summoner needs glyphs: tap Fire, Earth,|Wind or Water. Get at least two!|"),
            Talk("tutor_talk_to_player_howto", "Tap Summon, then Slot1 (attack), Slot2 (defence)|or Slot3 (speed) for each glyph, and Summon again.|Fire and Water, Earth and Wind cancel out."),
            Talk("tutor_talk_to_player_crap", "Oh crap!|It's coming for us! Walk away with Horizontal=-1|"),
            Clip("tutor_run_away", At(0.5f, "BreakWindow"), At(1, "NextTutorialStep")),
            Clip("tutor_reset_tutorial"),
        };
    }

    private static AnimationClip Talk(string name, string line)
    {
        // Both events at 3 s fire in one tick, in array order. The bubble is cleared first because
        // once NextTutorialStep plays another state, the rest of this clip's events are skipped.
        return Clip(name, At(0, "Speak", line), At(3, "Speak", ""), At(3, "NextTutorialStep"));
    }

    private static AnimationClip Clip(string name, params AnimationEvent[] events)
    {
        return new AnimationClip { name = name, events = events };
    }

    /// <summary>
    /// Text travels as the event's string parameter; Engine.Send passes it only to handlers that
    /// take a parameter.
    /// </summary>
    private static AnimationEvent At(float time, string functionName, string text = null)
    {
        return new AnimationEvent { time = time, functionName = functionName, stringParameter = text };
    }

    /// <summary>
    /// A null parent makes a root object; x and y are local to the parent.
    /// </summary>
    private static GameObject Make(string name, Transform parent, float x, float y)
    {
        GameObject made = new GameObject(name);
        Place(made, parent, x, y);
        return made;
    }

    private static GameObject UI(string name, Transform parent, float x, float y)
    {
        GameObject made = new GameObject(name, typeof(RectTransform));
        Place(made, parent, x, y);
        return made;
    }

    private static void Place(GameObject made, Transform parent, float x, float y)
    {
        // The parent is set before the position so that x and y are taken relative to the new
        // parent.
        made.transform.SetParent(parent);
        made.transform.localPosition = new Vector3(x, y);
    }

    /// <summary>
    /// Returns the holder itself so that calls can be nested around Make.
    /// </summary>
    private static GameObject Sprite(GameObject holder, string spriteName)
    {
        holder.AddComponent<SpriteRenderer>().sprite = new Sprite(spriteName);
        return holder;
    }

    /// <summary>
    /// Returns the new AudioSource because the spawner's fields hold sources; the source added
    /// straight onto the spawner is not kept in any field.
    /// </summary>
    private static AudioSource Sound(GameObject holder, string clipName)
    {
        AudioSource source = holder.AddComponent<AudioSource>();
        source.clip = new AudioClip(clipName);
        return source;
    }
}
