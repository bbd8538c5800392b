/*
 * Shared enums: the two character kinds, the four glyph elements used for damage and defence, and
 * the game states.
 */
using UnityEngine;

public enum CharacterType { Player, Demon };

public enum DamageType
{
    Fire, Earth, Wind, Water
};

public enum EGameState
{
    Init,
    Tutoring_Welcome,
    TutoringGlyphs,
    Tutoring_Summoning,
    Tutoring_SummoningFinished,
    Tutoring_Byebye,
    Playing,
    Summoming,
    GameOver
}
