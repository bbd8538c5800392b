using UnityEngine;

public class TitleScreen : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Any key press loads scene index 1 from the build settings.
        if (Input.anyKeyDown)
        {
            Application.LoadLevel(1);
        }
    }
}
