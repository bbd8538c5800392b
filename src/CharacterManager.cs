using UnityEngine;
using System;

public class CharacterManager : MonoBehaviour
{
    public static CharacterManager instance;

    public CharacterData PlayerCharacter;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        // From the tutorial's glyph step on, the button named after an element gives the player
        // that glyph.
        EGameState state = SingletonBehaviour<GameStateController>.Instance.GameState;
        if (state == EGameState.TutoringGlyphs || state == EGameState.Tutoring_Summoning || state == EGameState.Playing)
        {
            foreach (DamageType glyph in Enum.GetValues(typeof(DamageType)))
            {
                if (Input.GetButtonUp(glyph.ToString()))
                {
                    PlayerCharacter.addGlyphToStack(glyph);
                }
            }
        }
    }
}
