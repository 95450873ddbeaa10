using UnityEngine;

/// <summary>On the ball prefab: its colour picks the sprite, Dangerous shows the "warning" child.</summary>
public class BallController : MonoBehaviour
{
    int colorIndex;
    bool dangerous;

    public int ColorIndex
    {
        get { return colorIndex; }
        set
        {
            colorIndex = value;
            GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Image/Ball/" + value % 200);
        }
    }

    public bool Dangerous
    {
        get { return dangerous; }
        set
        {
            dangerous = value;
            transform.Find("warning").gameObject.SetActive(value);
        }
    }
}
