using UnityEngine;

public class DemonAI : MonoBehaviour
{
    public float MovementSpeed = 1;
    public float MaxSpeed = 3;

    private Weapon _weapon;

    void Start()
    {
        _weapon = GetComponentInChildren<Weapon>();
    }

    void FixedUpdate()
    {
        // Out of the weapon's range the demon walks to the player and breaks off any wind-up; in
        // range it stands and attacks.
        CharacterData player = CharacterManager.instance.PlayerCharacter;
        Vector3 toPlayer = player.transform.position - transform.position;
        if (toPlayer.magnitude > _weapon.Range)
        {
            _weapon.stopAttack();
            rigidbody2D.velocity = toPlayer.normalized * MovementSpeed;
        }
        else
        {
            rigidbody2D.velocity = Vector2.zero;
            _weapon.doAttack(player);
        }
    }
}
