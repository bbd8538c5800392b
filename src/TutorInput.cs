/*
 * Drives a tutor character through a fixed tutorial script as a state machine and shows its speech
 * bubble. Game-state changes start the tutorial and resume it after the first summon, and the
 * player's glyph stack resumes it once two glyphs are held. Each NextTutorialStep call moves one
 * step further, playing the Animator state for that step or handing control to
 * GameStateController. Update forwards Direction and DoWalkAnimation to the sprite's animator
 * every frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutorInput : MonoBehaviour
{
    public enum TutorialState { Idle, MoveFromBehindBox, TalkToPlayerGreeting, WalkNextToPlayer, TalkToPlayerGetGlyphs, WaitForPlayerToGetGlyphs, TalkToPlayerHowToSummon, WaitForPlayerToSummon, TalkToPlayerOhCrap, RunAway, Done }
    /// <summary>
    /// Current step; StartTutorial enters the script, NextTutorialStep advances it, and
    /// ResetTutorial returns it to Idle.
    /// </summary>
    private TutorialState _tutorialState = TutorialState.Idle;
    public float Direction = 0;
    public bool DoWalkAnimation = false;

    private Animator _animator;
    private Animator _spriteAnimator;
    private Canvas _speechBubble;
    private Animator _speechAnimator;
    private Text _text;
    private RectTransform _panelTransform;
    private Image _panelImage;

    public Sprite SpeechBubbleSpriteLeft;
    public Sprite SpeechBubbleSpriteRight;

    public GameObject BrokenWindow;

    public AudioClip WindowBreakSound;
    public AudioClip TutorVoice;

    public GameObject Player;

    void Start()
    {
        _animator = GetComponent<Animator>();
        // Children are looked up by these exact names under Tutor Positioner, so the scene
        // hierarchy must keep them.
        _spriteAnimator = transform.FindChild("Tutor Positioner").FindChild("Tutor Sprite").GetComponent<Animator>();
        _speechBubble = transform.FindChild("Tutor Positioner").FindChild("Speech Bubble").GetComponent<Canvas>();
        _speechAnimator = _speechBubble.GetComponent<Animator>();
        _text = _speechBubble.transform.FindChild("Panel").GetComponentInChildren<Text>();
        _panelTransform = _speechBubble.transform.FindChild("Panel").GetComponent<RectTransform>();
        _panelImage = _speechBubble.transform.FindChild("Panel").GetComponent<Image>();
        if (Player != null)
        {
            // Only the player's CharacterData is watched; without a Player the glyph step is never
            // advanced from here.
            Player.GetComponent<CharacterData>().GlyphStackChanged += TutorInput_GlyphStackChanged;
        }
        
        // Setting this state starts the tutorial through Instance_GameStateChanged, which Awake
        // has already subscribed.
        SingletonBehaviour<GameStateController>.Instance.GameState = EGameState.Tutoring_Welcome;
    }

    void TutorInput_GlyphStackChanged(System.Collections.Generic.Stack<DamageType> stack)
    {
        // Advances once the player holds at least two glyphs; the step changes right away, so
        // later stack changes don't advance it again.
        if(_tutorialState == TutorialState.WaitForPlayerToGetGlyphs && stack.Count > 1)
        {
            NextTutorialStep();
        }
    }

    void Awake()
    {
        // Subscribed in Awake rather than Start so the handler exists before any Start sets
        // Tutoring_Welcome.
        SingletonBehaviour<GameStateController>.Instance.GameStateChanged += Instance_GameStateChanged;
    }

    void Instance_GameStateChanged(EGameState oldState, EGameState newState)
    {
        switch (newState)
        {
            case EGameState.Tutoring_Welcome:
                StartTutorial();
                break;
            case EGameState.Tutoring_SummoningFinished:
                // The state check keeps a Tutoring_SummoningFinished outside the summon step from
                // moving the script ahead.
                if (_tutorialState == TutorialState.WaitForPlayerToSummon)
                {
                    NextTutorialStep();
                }
                break;
        }
    }

    public void Speak(string text)
    {
        if (!string.IsNullOrEmpty(text))
        {
            // A trailing '|' selects the left sprite, placed at +0.25 x with a bottom-right pivot.
            // Trim then strips '|' from both ends, and the inner ones become line breaks, e.g.
            // "Hi|there|" shows Hi and there on two lines.
            bool isLeft = text.EndsWith("|");
            text = text.Trim(new char[] { '|' });
            if (isLeft)
            {
                _speechBubble.transform.localPosition = new Vector3(0.25f, 0.25f);
                _speechBubble.GetComponent<RectTransform>().pivot = new Vector2(1, 0);
                _panelTransform.pivot = new Vector2(1, 0);
                _panelImage.sprite = SpeechBubbleSpriteLeft;
            }
            else
            {
                _speechBubble.transform.localPosition = new Vector3(-0.25f, 0.25f);
                _speechBubble.GetComponent<RectTransform>().pivot = new Vector2(0, 0);
                _panelTransform.pivot = new Vector2(0, 0);
                _panelImage.sprite = SpeechBubbleSpriteRight;
            }
            
            _text.text = text.Replace("|", System.Environment.NewLine);
            _speechAnimator.SetBool("Show", true);
            audio.PlayOneShot(TutorVoice);
        }
        else
        {
            // Null or empty text hides the bubble instead.
            _speechAnimator.SetBool("Show", false);
        }
    }
    
    public TutorialState CurrentTutorialState
    {
        get { return _tutorialState; }
    }

    public void ResetTutorial()
    {
        _tutorialState = TutorialState.Idle;
        _animator.Play("tutor_reset_tutorial");
    }

    public void StartTutorial()
    {
        _tutorialState = TutorialState.MoveFromBehindBox;
        _animator.Play("tutor_move_from_behind_box");
    }

    /// <summary>
    /// Advances one step from the current one; Idle and Done have no case, so calls in those states
    /// do nothing.
    /// </summary>
    public void NextTutorialStep()
    {
        switch (_tutorialState)
        {
            case TutorialState.MoveFromBehindBox:
                _tutorialState = TutorialState.TalkToPlayerGreeting;
                _animator.Play("tutor_talk_to_player");
                break;
            case TutorialState.TalkToPlayerGreeting:
                _tutorialState = TutorialState.WalkNextToPlayer;
                _animator.Play("tutor_walk_next_to_player");
                break;
            case TutorialState.WalkNextToPlayer:
                _tutorialState = TutorialState.TalkToPlayerGetGlyphs;
                _animator.Play("tutor_talk_to_player_2");
                break;
            case TutorialState.TalkToPlayerGetGlyphs:
                // No animation here: the script waits until TutorInput_GlyphStackChanged calls
                // this again.
                _tutorialState = TutorialState.WaitForPlayerToGetGlyphs;
                //enable logic to allow player to get glyphs
                SingletonBehaviour<GameStateController>.Instance.SetTutoringGlyphs();
                break;
            case TutorialState.WaitForPlayerToGetGlyphs:
                _tutorialState = TutorialState.TalkToPlayerHowToSummon;
                _animator.Play("tutor_talk_to_player_howto");
                break;
            case TutorialState.TalkToPlayerHowToSummon:
                // Again no animation; the next step comes from Tutoring_SummoningFinished.
                _tutorialState = TutorialState.WaitForPlayerToSummon;
                SingletonBehaviour<GameStateController>.Instance.SetTutoringSummon();
                break;
            case TutorialState.WaitForPlayerToSummon:
                _tutorialState = TutorialState.TalkToPlayerOhCrap;
                _animator.Play("tutor_talk_to_player_crap");
                break;
            case TutorialState.TalkToPlayerOhCrap:
                _tutorialState = TutorialState.RunAway;
                _animator.Play("tutor_run_away");
                break;
            case TutorialState.RunAway:
                // The last step returns to Idle and replays the reset animation through
                // ResetTutorial.
                _tutorialState = TutorialState.Idle;
                SingletonBehaviour<GameStateController>.Instance.SetTutoringFinished();
                ResetTutorial();
                break;
        }
    }

    /// <summary>
    /// Either part is skipped if its asset is not assigned.
    /// </summary>
    public void BreakWindow()
    {
        if (WindowBreakSound != null)
        {
            audio.PlayOneShot(WindowBreakSound);
        }
        if (BrokenWindow != null)
        {
            BrokenWindow.SetActive(true);
        }
    }

    void Update()
    {
        // Direction is truncated to an int for the animator, e.g. -0.5 becomes 0.
        _spriteAnimator.SetInteger("Direction", (int)Direction);
        if (DoWalkAnimation)
        {
            _spriteAnimator.SetFloat("Velocity", 1);
        }
        else
        {
            _spriteAnimator.SetFloat("Velocity", 0);
        }
    }
}
