/*
 * Sets the bottom offset of mainScrollPanel once in Awake, based on the screen's aspect ratio.
 */
using UnityEngine;

public class MoreGamesController : MonoBehaviour
{
    public RectTransform mainScrollPanel;
    void Awake()
    {
        Resize();

    }

    void Resize()
    {
        float ratio = (float)Screen.width / Screen.height;
        float marginValues = ratio - 1.333f;
        // At a ratio of 1.333, result is 0 and offsetMin.y is -266; at 16:9 it is about -(266 +
        // 156.7), or -422.7.
        float result = (marginValues * 155) / (44f / 100f);
        Debug.Log("Margin Value : " + result);
        mainScrollPanel.offsetMin = new Vector2(mainScrollPanel.offsetMin.x, (266+result)*-1);
    }
    void Start()
    {

    }

    void Update()
    {

    }
}
