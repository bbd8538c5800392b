/*
 * Delivers timed melee hits. doAttack starts a coroutine that waits FramesToAttack physics steps,
 * then applies all four element damages to the target at once and notifies the parent
 * DemonController. It then waits FramesToRecover steps before another attack can begin. stopAttack
 * cancels the coroutine at any point, and a hit cut off during the wind-up deals no damage.
 */
using UnityEngine;
using System.Collections;

public class Weapon : MonoBehaviour {

    public float FireDamage = 0;
    public float EarthDamage = 0;
    public float WaterDamage = 0;
    public float WindDamage = 0;
    public float Range = 1.0f;

    public int FramesToAttack = 20;
    public int FramesToRecover = 10;

    private DemonController ParentDemonController;

    private int RemainingFramesToAttack;
    private int RemainingFramesToRecover;
    private IEnumerator attackCoroutine;

    void OnDrawGizmosSelected()
    {
        Gizmos.color = new Color(0.8f, 0.4f, 0f, 0.5f);
        Gizmos.DrawSphere(transform.position, Range);
    }

    void Start()
    {
        isAttacking = false;
        ParentDemonController = GetComponentInParent<DemonController>();
    }

    /// <summary>
    /// Set true on the coroutine's first line, which StartCoroutine runs before returning, so a
    /// second doAttack in the same frame is ignored.
    /// </summary>
    public bool isAttacking
    {
        get;
        private set;
    }

    public void doAttack(CharacterData character)
    {
        if (!isAttacking)
        {
            // The enumerator is kept so stopAttack can stop this exact run.
            attackCoroutine = attack(character);
            StartCoroutine(attackCoroutine);

        }
    }

    public void stopAttack()
    {
        if (isAttacking && attackCoroutine != null)
        {
            StopCoroutine(attackCoroutine);
            isAttacking = false;
            attackCoroutine = null;
        }
    }

    IEnumerator attack(CharacterData character)
    {
        isAttacking = true;
        RemainingFramesToAttack = FramesToAttack;
        // Counts fixed steps rather than time; with FramesToAttack of 0 or less the damage lands
        // inside the doAttack call.
        while (RemainingFramesToAttack > 0)
        {
            RemainingFramesToAttack -= 1;
            yield return new WaitForFixedUpdate();
        }
        // The damage values are passed in the order fire, earth, wind, water.
        character.doDamageToChar(FireDamage, EarthDamage, WindDamage, WaterDamage);
        if (ParentDemonController != null)
        {
            ParentDemonController.Attack();
        }

        RemainingFramesToRecover = FramesToRecover;
        while (RemainingFramesToRecover > 0)
        {
            RemainingFramesToRecover -= 1;
            yield return new WaitForFixedUpdate();
        }
        
        isAttacking = false;
    }
    

    // Erhöht den Schaden am angegebenen Element um amount
    public void incDamage(DamageType type, float amount)
    {
        switch (type)
        {
            case DamageType.Fire:
                FireDamage += amount;
                break;
            case DamageType.Earth:
                EarthDamage += amount;
                break;
            case DamageType.Water:
                WaterDamage += amount;
                break;
            case DamageType.Wind:
                WindDamage += amount;
                break;
        }
    }
}
