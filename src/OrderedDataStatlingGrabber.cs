/*
 * Picks a grab position by statling size and starts the inherited grab coroutine with it; any size
 * other than SMALL or MEDIUM uses the large position.
 */
using UnityEngine;

public class OrderedDataStatlingGrabber : StatlingGrabber
{
    [SerializeField]
    private GameObject grabPosSmall;
    [SerializeField]
    private GameObject grabPosMedium;
    [SerializeField]
    private GameObject grabPosLarge;  

    public override void sortStatling ()
    {
        GameObject grabPos;

        if (_statling.size == Statling.Size.SMALL)
        {
            grabPos = grabPosSmall;
        }
        else if (_statling.size == Statling.Size.MEDIUM)
        {
            grabPos = grabPosMedium;
        }
        else if (_statling.size == Statling.Size.LARGE)
        {
            grabPos = grabPosLarge;
        }
        else
        {
            grabPos = grabPosLarge;
        }

        StartCoroutine(grabStatlingCoroutine(grabPos));
    }
}
