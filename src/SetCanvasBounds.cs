/*
 * Fits a UI element's RectTransform once, at Start. In the normal mode it sets the anchors to the
 * device safe area, given as fractions of the screen. In custom mode it adds the inspector offsets
 * to the position, the size and then the edge offsets. The data classes and enums only hold those
 * inspector values.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SetCanvasBounds : MonoBehaviour {
    

    [SerializeField]
    public ChangeModel changemodel;

    public RectangleRect SetRectangleRect;
    public WidthAndHeight SetWidthAndHeight;
    public PostionPos SetPostionPos;

    public enum ChangeModel
    {
        NOMARL,
        CUSTOM
    }
    [System.Serializable]
    public class RectangleRect
    {
        [Header("set RectangleRect")]
        public float Left;
        public float Top;
        public float Right;
        public float Bottom;
    }
    [System.Serializable]
    public class WidthAndHeight
    {
        public float Width;
        public float Height;
    }

    [System.Serializable]
    public class PostionPos
    {
        public float X;
        public float Y;
        public float Z;
    }

    enum RectTransformModel
    {
        STRETCH,
        UN_STRETCH
    }


    private void Start()
    {
       
        ApplySafeArea(Screen.safeArea);
    }

    private void Update()
    {

    }

    /// <summary>
    /// Divides the safe-area corners by the screen size to get anchors. For example, on a 1125×2436
    /// screen with a safe area from y=102 that is 2202 tall, anchorMin.y is about 0.042 and
    /// anchorMax.y is about 0.946.
    /// </summary>
    void ApplySafeArea(Rect area)
    {
        if (changemodel == ChangeModel.CUSTOM)
        {
            CustomMaker();
            return;
        }
        RectTransform rect = GetComponent<RectTransform>();
        Vector2 screen = new Vector2(Screen.width, Screen.height);
        Vector2 min = area.position, max = area.position + area.size;
        rect.anchorMin = new Vector2(min.x / screen.x, min.y / screen.y);
        rect.anchorMax = new Vector2(max.x / screen.x, max.y / screen.y);
    }
    /// <summary>
    /// Each step adds to the values already set in the editor. The edge offsets are applied last,
    /// so they change the position and size set just before.
    /// </summary>
    void CustomMaker()
    {
		Debug.Log("CustomMaker....");
        RectTransform rect = transform.GetComponent<RectTransform>();
        /****position****/
        rect.anchoredPosition = new Vector2(rect.anchoredPosition.x + this.SetPostionPos.X, rect.anchoredPosition.y + this.SetPostionPos.Y);

        /****width&&height****/
        rect.sizeDelta = new Vector2(rect.sizeDelta.x + this.SetWidthAndHeight.Width, rect.sizeDelta.y + this.SetWidthAndHeight.Height);


        /****rectangle****/
        rect.offsetMin = new Vector2(rect.offsetMin.x + this.SetRectangleRect.Left, rect.offsetMin.y + this.SetRectangleRect.Bottom);
        rect.offsetMax = new Vector2(rect.offsetMax.x + this.SetRectangleRect.Right, rect.offsetMax.y + this.SetRectangleRect.Top);
    }

    /// <summary>
    /// 判断RectTransform的拉伸
    /// </summary>
    RectTransformModel judgeModel(RectTransform rect)
    {
        if (rect.anchorMax.x != rect.anchorMin.x)
        {
            return RectTransformModel.STRETCH;
        }
        else
        {
            if (rect.anchorMax.y != rect.anchorMin.y)
            {
                return RectTransformModel.STRETCH;
            }
            else
            {
                return RectTransformModel.UN_STRETCH;
            }
        }

    }

    
}
