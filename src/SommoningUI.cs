/*
 * Mirrors the Spawner's three summoning lists as rows of glyph images and briefly shows each pair
 * of glyphs that cancel out. Spawner events drive it: an added glyph rebuilds one row, while a
 * cancellation shows the pair in DestroyGlyphPanel and rebuilds the row. The pair is cleared 0.15
 * seconds later, when a particle effect appears. Entering the Summoming state empties all three
 * rows and the pair panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class SommoningUI : MonoBehaviour
{

    public GameObject AttackPanel;
    public GameObject DefensePanel;
    public GameObject SpeedPanel;
    public GameObject DestroyGlyphPanel;
    public GameObject DestroyGlyphEffectPrefab;
    public Spawner SpawnerObj;

    public Sprite FireGlyph;
    public Sprite WaterGlyph;
    public Sprite WindGlyph;
    public Sprite EarthGlyph;
    /// <summary>
    /// Template image; every glyph shown is a clone of it with its sprite swapped.
    /// </summary>
    public Image MyImage;

    void Start()
    {
        SpawnerObj.AddedGlyphToSummoningStack += SpawnerObj_AddedGlyphToSummoningStack;
        SpawnerObj.DestroyedGlyphFromSummoningStack += SpawnerObj_DestroyedGlyphFromSummoningStack;
        SingletonBehaviour<GameStateController>.Instance.GameStateChanged += Instance_GameStateChanged;
    }

    /// <summary>
    /// Entering Summoming starts a fresh summon, so the rows are rebuilt from an empty list, which
    /// only removes their images.
    /// </summary>
    void Instance_GameStateChanged(EGameState oldState, EGameState newState)
    {
        if(newState == EGameState.Summoming)
        {
            List<DamageType> emptyList = new List<DamageType>();
            rebuildStack(getStackChild(1), emptyList); 
            rebuildStack(getStackChild(2), emptyList);
            rebuildStack(getStackChild(3), emptyList);

            for (int i = 0; i < DestroyGlyphPanel.transform.childCount; i++)
            {
                Destroy(DestroyGlyphPanel.transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Runs 0.15 seconds after a cancellation; the effect is parented to the panel's parent, not
    /// the panel, so later clears of the panel never remove it.
    /// </summary>
    IEnumerator DelayDestroyGlyphPanel()
    {
        yield return new WaitForSeconds(0.15f);
        for (int i = 0; i < DestroyGlyphPanel.transform.childCount; i++)
        {
            Destroy(DestroyGlyphPanel.transform.GetChild(i).gameObject);
        }
        GameObject particle = Instantiate(DestroyGlyphEffectPrefab, DestroyGlyphPanel.transform.position, Quaternion.identity) as GameObject;
        particle.transform.parent = DestroyGlyphPanel.transform.parent;
    }

    void SpawnerObj_DestroyedGlyphFromSummoningStack(List<DamageType> summoningStack, int listIndex, DamageType destroyedSummonGlyph, DamageType destroyedStackGlyph)
    {
        // Stopping the pending delayed clear lets the new pair stay its full 0.15 seconds instead
        // of being removed by the timer of an earlier cancellation.
        StopAllCoroutines();
        for (int i = 0; i < DestroyGlyphPanel.transform.childCount; i++)
        {
            Destroy(DestroyGlyphPanel.transform.GetChild(i).gameObject);
        }

        // Both images are tinted red (1, 0.5, 0.5): first the glyph taken out of the list, then
        // the glyph popped from the player's stack.
        Sprite spriteSummon = GetGlyphChildUi(destroyedSummonGlyph);
        Image newSummonImage = Instantiate(MyImage) as Image;
        newSummonImage.sprite = spriteSummon;
        newSummonImage.color = new Color(1, 0.5f, 0.5f);
        newSummonImage.transform.SetParent(DestroyGlyphPanel.transform);

        Sprite spriteDing = GetGlyphChildUi(destroyedStackGlyph);
        Image newDingImage = Instantiate(MyImage) as Image;
        newDingImage.sprite = spriteDing;
        newDingImage.color = new Color(1, 0.5f, 0.5f);
        newDingImage.transform.SetParent(DestroyGlyphPanel.transform);

        StartCoroutine(DelayDestroyGlyphPanel());

        // The row is rebuilt from the list as it is after the removal, e.g. [Fire, Earth] with a
        // Water cancellation is drawn as [Earth].
        rebuildStack(getStackChild(listIndex), summoningStack);
    }

    void SpawnerObj_AddedGlyphToSummoningStack(List<DamageType> summoningStack, int listIndex, DamageType glyph)
    {
        rebuildStack(getStackChild(listIndex), summoningStack);
    }

    /// <summary>
    /// Redraws a row from scratch: the loop can run over childCount because Destroy takes effect at
    /// the end of the frame, then one cloned image per glyph is appended in list order.
    /// </summary>
    private void rebuildStack(GameObject stackChild, List<DamageType> stackList)
    {
        for (int i = 0; i < stackChild.transform.childCount; i++)
        {
            Destroy(stackChild.transform.GetChild(i).gameObject);
        }
        foreach (DamageType t in stackList)
        {
            Sprite sprite = GetGlyphChildUi(t);
            Image newImage = Instantiate(MyImage) as Image;
            newImage.sprite = sprite;
            newImage.transform.SetParent(stackChild.transform);
        }
    }

    private void DestroyGlyph(GameObject glyph)
    {
    }

    /// <summary>
    /// Maps the Spawner's list index to a row: 1 attack, 2 defense, 3 speed; any other index gives
    /// null.
    /// </summary>
    private GameObject getStackChild(int stackIndex)
    {
        switch (stackIndex)
        {
            case 1:
                return AttackPanel;
            case 2:
                return DefensePanel;
            case 3:
                return SpeedPanel;
        }
        return null;
    }

    private Sprite GetGlyphChildUi(DamageType glyphType)
    {
        switch (glyphType)
        {
            case DamageType.Earth:
                return EarthGlyph;
            case DamageType.Fire:
                return FireGlyph;
            case DamageType.Water:
                return WaterGlyph;
            case DamageType.Wind:
                return WindGlyph;
            default:
                return null;
        }
    }

    void Update()
    {
    }
}
