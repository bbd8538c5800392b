/*
 * Makes an unrotated copy of FirePrefab at this object's position.
 */
using UnityEngine;

public class FireSpawn : MonoBehaviour
{
    public GameObject FirePrefab;

    public void Spawn()
    {
        Instantiate(FirePrefab, transform.position, Quaternion.identity);
    }
}
