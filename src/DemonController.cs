/*
 * Plays the demon_attack state on this object's Animator, restarting its events.
 */
using UnityEngine;

public class DemonController : MonoBehaviour
{
    public void Attack()
    {
        GetComponent<Animator>().Play("demon_attack");
    }
}
