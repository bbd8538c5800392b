/*
 * Collects glyphs from the player's stack into attack, defence and speed lists while the Summoming
 * state lasts, and turns them into a demon when that state ends. Update pops a glyph on a slot
 * button. popStackToSlot then either cancels that glyph against its opposite element in the chosen
 * list or appends it, and raises an event that SommoningUI listens to. Leaving Summoming with at
 * least one glyph plays the cast effects and calls SpawnDemon half a second later. SpawnDemon
 * converts the list contents into weapon damage, defence, speed, random demon glyphs, body part
 * sizes and a tint.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class Spawner : MonoBehaviour
{

    public GameObject DemonPrefab;
	public FireSpawn Fire;
    private List<DamageType> AttackGlyphs = new List<DamageType>();
    private List<DamageType> DefenceGlyphs = new List<DamageType>();
    private List<DamageType> SpeedGlyphs = new List<DamageType>();
    /// <summary>
    /// True only between entering and leaving Summoming; Update ignores slot input while it is
    /// false.
    /// </summary>
    private bool SpawnerOpen;
    /// <summary>
    /// Pairs of elements that cancel each other, filled in both directions in Start: Fire with
    /// Water, Earth with Wind.
    /// </summary>
    private Dictionary<DamageType, DamageType> OppositeDamageType = new Dictionary<DamageType, DamageType>();


    public AudioSource CastFail;
    public AudioSource CastSuccess;

    public delegate void AddedGlyphToSummoningStackHandler(List<DamageType> summoningStack, int listIndex, DamageType glyph);
    public event AddedGlyphToSummoningStackHandler AddedGlyphToSummoningStack;

    public delegate void DestroyedGlyphFromSummoningStackHandler(List<DamageType> summoningStack, int listIndex, DamageType destroyedSummonGlyph, DamageType destroyedStackGlyph);
    public event DestroyedGlyphFromSummoningStackHandler DestroyedGlyphFromSummoningStack;

    void Start()
    {
        SpawnerOpen = false;

        OppositeDamageType[DamageType.Fire] = DamageType.Water;
        OppositeDamageType[DamageType.Earth] = DamageType.Wind;
        OppositeDamageType[DamageType.Water] = DamageType.Fire;
        OppositeDamageType[DamageType.Wind] = DamageType.Earth;

        SingletonBehaviour<GameStateController>.Instance.GameStateChanged += GameStateHandler;
    }

    private void GameStateHandler(EGameState oldState, EGameState newState)
    {
        if (newState == EGameState.Summoming)
        {
            Debug.Log("Spawner opened");
            AttackGlyphs.Clear();
            DefenceGlyphs.Clear();
            SpeedGlyphs.Clear();
            SpawnerOpen = true;

            printGlyphStack();
        }
        else if (oldState == EGameState.Summoming)
        {
            Debug.Log("Spawner closed");

            String attackText = "Attack: ";
            foreach (DamageType t in AttackGlyphs)
            {
                attackText += t.ToString();
            }
            String defenceText = "Defence: ";
            foreach (DamageType t in DefenceGlyphs)
            {
                defenceText += t.ToString();
            }
            String speedText = "Speed: ";
            foreach (DamageType t in SpeedGlyphs)
            {
                speedText += t.ToString();
            }
            Debug.Log(attackText);
            Debug.Log(defenceText);
            Debug.Log(speedText);
            // The spawner closes before the cast, so slot presses during the 0.5 second delay no
            // longer change the lists SpawnDemon reads.
            SpawnerOpen = false;
            if (AttackGlyphs.Count > 0 || DefenceGlyphs.Count > 0 || SpeedGlyphs.Count > 0)
            {
				Fire.Spawn();
                audio.Play();
                CastSuccess.Play();
                // SpawnDemon reads the lists half a second later; they are cleared only when
                // Summoming is entered again.
                Invoke("SpawnDemon", 0.5f);
            }
            else
            {
                CastFail.Play();
            }
        }
    }

    /// <summary>
    /// Builds the demon at the spawner's position; every stat below is derived from the three
    /// lists, so they must still hold this summon's glyphs.
    /// </summary>
    private void SpawnDemon()
    {
        GameObject demon = Instantiate(DemonPrefab, transform.position, Quaternion.identity) as GameObject;
        Weapon demonWeapon = demon.GetComponentInChildren<Weapon>();
        DemonAI demonAI = demon.GetComponentInChildren<DemonAI>();


        // Rechne Attack in Weapon um
        foreach (DamageType t in AttackGlyphs)
        {
            // Each attack glyph adds one point of damage of its element, e.g. [Fire, Fire, Wind]
            // adds 2 fire and 1 wind on top of the prefab's values.
            switch (t)
            {
                case DamageType.Fire:
                    demonWeapon.FireDamage++;
                    break;
                case DamageType.Earth:
                    demonWeapon.EarthDamage++;
                    break;
                case DamageType.Water:
                    demonWeapon.WaterDamage++;
                    break;
                case DamageType.Wind:
                    demonWeapon.WindDamage++;
                    break;
            }
        }

        // Rechne Defence in Defencelayer um
        CharacterData demonData = demon.GetComponentInChildren<CharacterData>();
        foreach (DamageType t in DefenceGlyphs)
        {
            // Each defence glyph likewise adds one point of defence against its element.
            switch (t)
            {
                case DamageType.Fire:
                    demonData.FireDefence++;
                    break;
                case DamageType.Earth:
                    demonData.EarthDefence++;
                    break;
                case DamageType.Water:
                    demonData.WaterDefence++;
                    break;
                case DamageType.Wind:
                    demonData.WindDefence++;
                    break;
            }
        }

        // Rechne Speed um
        float speedGlyphs = SpeedGlyphs.Count;
        // Speed glyphs scale linearly up to ten. For example, four glyphs give 0.4, which means
        // movement 1 + (MaxSpeed - 1) * 0.4, 22 frames to attack and 17 to recover. Ten or more
        // glyphs give MaxSpeed, 10 and 5.
        float LerpVal = Mathf.Min(1.0f, speedGlyphs / 10f);
        demonAI.MovementSpeed = 1f + (demonAI.MaxSpeed - 1f) * LerpVal;
        demonWeapon.FramesToAttack = (int)(30f - 20f * LerpVal);
        demonWeapon.FramesToRecover = (int)(25f - 20f * LerpVal);


		// Zufällige Glyphs auf den Glyphstack:
		int totalGlyphs = AttackGlyphs.Count + DefenceGlyphs.Count + SpeedGlyphs.Count;
		// The demon gets one random glyph for each glyph spent on it across all three lists.
		for(int i=totalGlyphs; i>0; i--){
			// The integer overload of Random.Range excludes its upper bound, so the value is 1 to
			// 4 and every case below is reachable.
			int randomElement = UnityEngine.Random.Range(1, 5);
			switch(randomElement){
				case 1:demonData.addGlyphToStack(DamageType.Fire);
					break;
				case 2:demonData.addGlyphToStack(DamageType.Earth);
					break;
				case 3:demonData.addGlyphToStack(DamageType.Water);
					break;
				case 4:demonData.addGlyphToStack(DamageType.Wind);
					break;
			}
		}


        // Hand/body/head skalieren
        DemonConfigurator configurator = demon.GetComponentInChildren<DemonConfigurator>();
        // Attack glyphs saturate at six and map to sizes 0 to 3 by truncation, e.g. four or five
        // glyphs give size 2 and only six or more reach 3.
        float attackCount = Mathf.Min(1.0f, AttackGlyphs.Count / 6f);
        configurator.SetArms((int)(attackCount * 3f));
        configurator.SetBody((int)(attackCount * 3f));

        float defenseCount = Mathf.Min(1.0f, DefenceGlyphs.Count / 6f);
        configurator.SetHead((int)(Mathf.Min(1.0f, defenseCount) * 3f));

        // Legs follow the speed factor, so four speed glyphs give (int)(0.4 * 3) = 1.
        configurator.SetLegs((int)(LerpVal * 3f));

        // Anzahl der Glyphtypen mit der Färbung verrechnen
        int fireglyph = 0;
        int earthglyph = 0;
        int waterglyph = 0;
        int windglyph = 0;
        foreach (DamageType t in AttackGlyphs)
        {
            switch (t)
            {
                case DamageType.Fire:
                    fireglyph++;
                    break;
                case DamageType.Earth:
                    earthglyph++;
                    break;
                case DamageType.Water:
                    waterglyph++;
                    break;
                case DamageType.Wind:
                    windglyph++;
                    break;
            }
        }
        foreach (DamageType t in DefenceGlyphs)
        {
            switch (t)
            {
                case DamageType.Fire:
                    fireglyph++;
                    break;
                case DamageType.Earth:
                    earthglyph++;
                    break;
                case DamageType.Water:
                    waterglyph++;
                    break;
                case DamageType.Wind:
                    windglyph++;
                    break;
            }
        }
        foreach (DamageType t in SpeedGlyphs)
        {
            switch (t)
            {
                case DamageType.Fire:
                    fireglyph++;
                    break;
                case DamageType.Earth:
                    earthglyph++;
                    break;
                case DamageType.Water:
                    waterglyph++;
                    break;
                case DamageType.Wind:
                    windglyph++;
                    break;
            }
        }

        Color addColor = Color.white;
        int mostGlyphs = Mathf.Max(new int[4] { fireglyph, earthglyph, waterglyph, windglyph });
        // Ties go to the first match in the order Fire, Earth, Water, Wind, e.g. two fire and two
        // water glyphs give the fire tint.
        if (mostGlyphs == fireglyph)
        {
			addColor = new Color(1f, 0.7f, 0.28f);
        }
        else if (mostGlyphs == earthglyph)
        {
			addColor = new Color(0.71f, 0.31f, 0.17f);
        }
        else if (mostGlyphs == waterglyph)
        {
			addColor = new Color(0.23f, 0.47f, 1f);
        }
        else if (mostGlyphs == windglyph)
        {
			addColor = new Color(0.6f, 0.88f, 1f);
        }
        // The tint blends from white and is full at ten glyphs of the leading element, e.g. three
        // fire glyphs give a colour 30 percent of the way from white to the fire tint.
        float ColorLerpVal = Mathf.Min(1.0f, mostGlyphs / 10f);
        addColor = Color.Lerp(Color.white, addColor, ColorLerpVal);
        configurator.SetColor(addColor, 0.05f);

        SingletonBehaviour<GameStateController>.Instance.TutorialDemonSummoned();
    }

    void Update()
    {
        // Input is read only while the spawner is open and the player holds at least one glyph, so
        // popGlyphStack is never called on an empty stack from here; at most one slot is filled
        // per frame.
        if (SpawnerOpen && CharacterManager.instance.PlayerCharacter.GlyphStack.Count > 0)
        {
            if (Input.GetButtonUp("Slot1"))
            {
                popStackToSlot(AttackGlyphs, 1);
            }
            else if (Input.GetButtonUp("Slot2"))
            {
                popStackToSlot(DefenceGlyphs, 2);
            }
            else if (Input.GetButtonUp("Slot3"))
            {
                popStackToSlot(SpeedGlyphs, 3);
            }
        }
    }

    /// <summary>
    /// Moves the top glyph of the player's stack into a slot list; listIndex (1 attack, 2 defence,
    /// 3 speed) is only passed on to the event handlers.
    /// </summary>
    private void popStackToSlot(List<DamageType> slot, int listIndex)
    {
        DamageType newDamageType = CharacterManager.instance.PlayerCharacter.popGlyphStack();
        // Remove takes out only the first matching glyph, e.g. slot [Fire, Earth, Fire] and a
        // popped Water leave [Earth, Fire], and the Water glyph is used up without being added.
        if (slot.Remove(OppositeDamageType[newDamageType]))
        {
            Debug.Log(newDamageType.ToString() + " und " + OppositeDamageType[newDamageType] + " löschen sich aus!!");
            if(DestroyedGlyphFromSummoningStack != null)
            {
                // The event gets the list after the change, then the glyph removed from it, then
                // the popped glyph.
                DestroyedGlyphFromSummoningStack(slot, listIndex, OppositeDamageType[newDamageType], newDamageType);
            }
        }
        else
        {
            slot.Add(newDamageType);
            if (AddedGlyphToSummoningStack != null)
            {
                AddedGlyphToSummoningStack(slot, listIndex, newDamageType);
            }
        }
        printGlyphStack();
    }

    private void printGlyphStack()
    {
        String stackText = "Stack: ";
        foreach (DamageType t in CharacterManager.instance.PlayerCharacter.GlyphStack)
        {
            stackText += t.ToString();
        }
        Debug.Log(stackText);
    }
}
