/*
 * Keeps the single game state, reached through SingletonBehaviour, and raises GameStateChanged
 * with the old and new value on each real change. The tutorial moves the state along through the
 * Set methods and TutorialDemonSummoned. The Summon button switches between a playing state and
 * Summoming and remembers which state to return to.
 */
using UnityEngine;

public class GameStateController : SingletonBehaviour<GameStateController>
{
    public delegate void GameStateChangedHandler(EGameState oldState, EGameState newState);
    public event GameStateChangedHandler GameStateChanged;

    private EGameState _gameState = EGameState.Init;
    private EGameState _stateBeforeSummoning;

    public EGameState GameState
    {
        get { return _gameState; }
        set
        {
            // Listeners only hear real changes; setting the current value again does nothing.
            if (_gameState != value)
            {
                EGameState oldState = _gameState;
                _gameState = value;
                if (GameStateChanged != null)
                {
                    GameStateChanged(oldState, value);
                }
            }
        }
    }

    public void SetTutoringGlyphs()
    {
        GameState = EGameState.TutoringGlyphs;
    }

    public void SetTutoringSummon()
    {
        GameState = EGameState.Tutoring_Summoning;
    }

    public void SetTutoringFinished()
    {
        GameState = EGameState.Playing;
    }

    /// <summary>
    /// Spawner calls this after every demon; only the tutorial's summon moves the state on.
    /// </summary>
    public void TutorialDemonSummoned()
    {
        // While the spawner is open the state is Summoming, so a summon made then moves nothing.
        if (GameState == EGameState.Tutoring_Summoning)
        {
            GameState = EGameState.Tutoring_SummoningFinished;
        }
    }

    void Update()
    {
        // Summon opens the spawner; tapped again it casts, going back to the state it came from.
        if (Input.GetButtonUp("Summon"))
        {
            if (GameState == EGameState.Playing || GameState == EGameState.Tutoring_Summoning)
            {
                // Through this button the saved state is Playing or Tutoring_Summoning, for
                // example Tutoring_Summoning to Summoming and back to Tutoring_Summoning on the
                // second tap.
                _stateBeforeSummoning = GameState;
                GameState = EGameState.Summoming;
            }
            else if (GameState == EGameState.Summoming)
            {
                GameState = _stateBeforeSummoning;
            }
        }
    }
}
