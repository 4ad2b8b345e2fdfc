/*
 * Frames the puzzle by driving a LeanCameraZoom component on the same object and tweening its
 * position with iTween. fitCameraZoom picks a zoom from the block grid and the screen size, and
 * two shop methods save and restore the zoom around the shop view. The static isTapOnBlock is set
 * by MyDrag while a block is being dragged.
 */
using UnityEngine;

public class MyCameraMove : MonoBehaviour
{
    public static bool isTapOnBlock;
    public RectTransform circleRectTransform;
    public static bool isLast;
    private float leftAndRightPadding = 3f;
    private int ppu = 50;

    public float speed = 0.7f;

    // Use this for initialization
    private void Start()
    {
        // Statics outlive the scene, so they are reset each time this component starts.
        isTapOnBlock = false;
        isLast = false;
    }

    private float cameraSizeBeforeOpeningShop;

    /// <summary>
    /// Only one zoom value is saved, so calls must pair with setCameraSizeToBeforeShopOpening.
    /// Calling this twice in a row saves the shop zoom and loses the original.
    /// </summary>
    public void setCameraSizeForShopCoinPacksShine(float s = 12)
    {
        cameraSizeBeforeOpeningShop = GetComponent<Lean.Touch.LeanCameraZoom>().Zoom;
        GetComponent<Lean.Touch.LeanCameraZoom>().Zoom = s;
    }

    public void setCameraSizeToBeforeShopOpening()
    {
        GetComponent<Lean.Touch.LeanCameraZoom>().Zoom = cameraSizeBeforeOpeningShop;
    }

    public void fitCameraPosition(Vector3 target)
    {
        iTween.MoveTo(gameObject, target, speed);
    }

    /// <summary>
    /// On the last level the zoom is fitted to the grid's larger side using circleRectTransform.
    /// Otherwise it reduces to horizontal count / padding × height/width, e.g. 8 blocks at padding
    /// 0.8 on 1080×1920 gives 10 × 1.78 = 17.8, halved to a zoom of 8.9.
    /// </summary>
    public void fitCameraZoom(int horizontalBlocksCount, int verticalBlocksCount, bool isLast, bool isFirstTime = false)
    {
        float padding;
        if (isLast && Mathf.Abs(verticalBlocksCount - horizontalBlocksCount) <= 1)
            padding = 0.5f;
        else if (isLast)
            padding = 0.6f;
        else
            padding = 0.8f;

        float camSize2;
        if (isLast)
        {
            if (horizontalBlocksCount <= verticalBlocksCount)
            {
                var camSize = verticalBlocksCount;
                camSize2 = Screen.height / (circleRectTransform.rect.height * padding) * camSize;
            }
            else
            {
                var camSize = horizontalBlocksCount;
                var realCamSize = Screen.width / (circleRectTransform.rect.width * padding) * camSize;

                var screenPixelRatio = (float) Screen.height / Screen.width;
                camSize2 = realCamSize * screenPixelRatio;
            }
        }
        else
        {
            var camSize = horizontalBlocksCount;
            var realCamSize = Screen.width / (Screen.width * padding) * camSize;

            var screenPixelRatio = (float) Screen.height / Screen.width;
            camSize2 = realCamSize * screenPixelRatio;
        }

        var target = camSize2 / 2;
        if (isLast)
        {
            GetComponent<Lean.Touch.LeanCameraZoom>().ZoomMin = 2f;
            GetComponent<Lean.Touch.LeanCameraZoom>().ZoomMax = 25f;
            GetComponent<Lean.Touch.LeanCameraZoom>().Zoom = target;
        }
        else if (target > GetComponent<Lean.Touch.LeanCameraZoom>().Zoom || isFirstTime)
        {
            GetComponent<Lean.Touch.LeanCameraZoom>().Zoom = target;
        }
    }
}
