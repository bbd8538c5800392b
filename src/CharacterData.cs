/*
 * Holds one character's type, health, per-element defences and glyph stack. Every push or pop
 * raises GlyphStackChanged with the live stack itself, so listeners see its new contents. Damage
 * lowers Health, and a player at or below zero switches the shared game state to GameOver.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterData : MonoBehaviour
{
    public CharacterType Type;
    public float Health = 10;
    public float FireDefence = 0;
    public float EarthDefence = 0;
    public float WaterDefence = 0;
    public float WindDefence = 0;

    public delegate void GlyphStackChangedHandler(Stack<DamageType> stack);
    public event GlyphStackChangedHandler GlyphStackChanged;

    private Stack<DamageType> _glyphStack = new Stack<DamageType>();

    public Stack<DamageType> GlyphStack
    {
        get { return _glyphStack; }
    }

    public void addGlyphToStack(DamageType glyph)
    {
        _glyphStack.Push(glyph);
        onGlyphStackChanged();
    }

    public DamageType popGlyphStack()
    {
        // Pop on an empty stack throws before the event is raised, so GlyphStack.Count has to be
        // checked first.
        DamageType glyph = _glyphStack.Pop();
        onGlyphStackChanged();
        return glyph;
    }

    private void onGlyphStackChanged()
    {
        if (GlyphStackChanged != null)
        {
            GlyphStackChanged(_glyphStack);
        }
    }

    /// <summary>
    /// Each element's defence takes off that element's damage, down to 0.
    /// </summary>
    public void doDamageToChar(float fire, float earth, float wind, float water)
    {
        // For example, fire 5 against FireDefence 2 and earth 1 against EarthDefence 3 costs 3 + 0
        // = 3, taking Health from 10 to 7; a defence higher than the damage never heals.
        Health -= Mathf.Max(0, fire - FireDefence) + Mathf.Max(0, earth - EarthDefence)
            + Mathf.Max(0, wind - WindDefence) + Mathf.Max(0, water - WaterDefence);
        if (Type == CharacterType.Player && Health <= 0)
        {
            // Later hits set GameOver again, but the setter ignores an unchanged value, so the
            // event is raised once.
            SingletonBehaviour<GameStateController>.Instance.GameState = EGameState.GameOver;
        }
    }
}
