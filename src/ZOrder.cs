/*
 * Draws sprites lower on screen in front: every frame each collected renderer gets sorting order
 * -100 × y, e.g. y = 2.5 gives -250 and y = -1 gives 100.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZOrder : MonoBehaviour
{
    private List<SpriteRenderer> _mySpriteRenderer = new List<SpriteRenderer>();

    void Awake()
    {
        _mySpriteRenderer.AddRange(GetComponentsInChildren<SpriteRenderer>(true));
        if (GetComponent<SpriteRenderer>() != null)
        {
            _mySpriteRenderer.Add(GetComponent<SpriteRenderer>());
        }
    }
	
	void Update () {
        int sortingOrder = (int)(transform.position.y * -100);
        foreach (SpriteRenderer sprite in _mySpriteRenderer)
        {
            sprite.sortingOrder = sortingOrder;
        }
	}
}
