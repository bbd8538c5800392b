using UnityEngine;

public class DemonConfigurator : MonoBehaviour
{
    public Transform Arms;
    public Transform Body;
    public Transform Head;
    public Transform Legs;

    public void SetArms(int size)
    {
        setSize(Arms, size);
    }

    public void SetBody(int size)
    {
        setSize(Body, size);
    }

    public void SetHead(int size)
    {
        setSize(Head, size);
    }

    public void SetLegs(int size)
    {
        setSize(Legs, size);
    }

    /// <summary>
    /// Size runs from 0 to 3; each step adds a quarter to the part's scale.
    /// </summary>
    private void setSize(Transform part, int size)
    {
        float scale = 1f + 0.25f * size;
        part.localScale = new Vector3(scale, scale, 1f);
    }

    /// <summary>
    /// Tints every sprite of the demon, each of r, g and b shifted at random by up to variance.
    /// </summary>
    public void SetColor(Color color, float variance)
    {
        foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>(true))
        {
            sprite.color = new Color(color.r + Random.Range(-variance, variance), color.g + Random.Range(-variance, variance),
                color.b + Random.Range(-variance, variance), color.a);
        }
    }
}
