/*
 * Feeds the base thumbstick its stick rectangle, position and alpha from an optional UISprite.
 * Awake finds the camera for this object's layer and caches the sprite's screen rectangle;
 * SetStickPosition moves the sprite to a screen point and refreshes that cache, which GetStickRect
 * and GetStickPosition then read.
 */
using UnityEngine;

[AddComponentMenu("ELBERO/UI/UIVirtualThumbstick")]
public class UIVirtualThumbstick : VirtualThumbstick
{
    public UISprite stickGfx;

    Camera uiCamera;
    Rect rect = new Rect();

    void Awake()
    {
        uiCamera = NGUITools.FindCameraForLayer(gameObject.layer).GetComponent<Camera>();
        rect = ComputeRect();
    }


    protected override void SetStickAlpha(float alpha)
    {
        if (stickGfx)
        {
            stickGfx.color = new Color(stickGfx.color.r, stickGfx.color.g, stickGfx.color.b, alpha);
        }
    }


    protected override Vector3 GetStickPosition()
    {
        return rect.center;
    }


    protected override void SetStickPosition(Vector2 position)
    {
        if (stickGfx)
        {
            stickGfx.cachedTransform.position = this.uiCamera.ScreenToWorldPoint(position);
            rect = ComputeRect();
        }
    }


    protected override Rect GetStickRect()
    {
        return rect;
    }


    Rect ComputeRect()
    {
        if (stickGfx)
        {
            Vector2 position = stickGfx.cachedTransform.position;
            position = this.uiCamera.WorldToScreenPoint(position);
            // Shifts by the pivot offset times localScale, subtracting on y; e.g. pivotOffset
            // (0.5, 0.5) with scale 100 adds 50 to x and takes 50 from y.
            position.x += stickGfx.pivotOffset.x * stickGfx.cachedTransform.localScale.x;
            position.y -= stickGfx.pivotOffset.y * stickGfx.cachedTransform.localScale.y;

            // Width and height come from localScale, so the sprite's scale serves as its pixel
            // size.
            return new Rect(position.x, position.y, stickGfx.cachedTransform.localScale.x, stickGfx.cachedTransform.localScale.y);
        }

        // Without a sprite the rect is all zeros.
        return new Rect();
    }
}
