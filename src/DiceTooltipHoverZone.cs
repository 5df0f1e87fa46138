/*
 * Shows the tooltip panel while the mouse is over this zone's rectangle and closes it otherwise.
 * The mouse position is projected into the world at the camera's distance from the UI canvas, then
 * compared with the rectangle's edges, taken as half the scaled width and height either side of
 * its position.
 */
using UnityEngine;

public class DiceTooltipHoverZone : TooltipHoverZone
{
    
    private float dist;
    public GameObject UICanvas;//set to PtSTopCanvas

    public override void checkMousePos()
    {
        // Using that distance as the depth places the projected point that far in front of the
        // camera, near the canvas.
        dist = Vector3.Distance(UICanvas.transform.position, Camera.main.transform.position);
        Vector3 mousePos = Input.mousePosition;
        mousePos.z = dist;

        Vector3 worldObjectPosition = Camera.main.ScreenToWorldPoint(mousePos);

        // The bounds treat the rect's position as its centre; a rect 200 wide at scale 0.01 spans
        // 1 world unit either side.
        if (worldObjectPosition.x < _rectTransform.position.x + (_rectTransform.rect.width * _canvasScale) / 2)
        {
            if (worldObjectPosition.x > _rectTransform.position.x - (_rectTransform.rect.width * _canvasScale) / 2)
            {
                if (worldObjectPosition.y < _rectTransform.position.y + (_rectTransform.rect.height * _canvasScale) / 2)
                {
                    if (worldObjectPosition.y > _rectTransform.position.y - (_rectTransform.rect.height * _canvasScale) / 2)
                    {
                        // Stops a close coroutine that is already running (StopCoroutine with a
                        // new enumerator would not), the only kind this zone starts.
                        StopAllCoroutines();

                        showTooltipPanel();
                        
                    }
                    else
                    {
                        closeTooltipPanel();

                    }
                }
                else
                {
                    closeTooltipPanel();
                }
            }
            else
            {
                closeTooltipPanel();
            }
        }
        else
        {
            closeTooltipPanel();
        }
    }
}
