using UnityEngine;

public class BinaryDataStatlingGrabber : StatlingGrabber
{
    [SerializeField] private GameObject grabPosCircle;
    [SerializeField] private GameObject grabPosSquare;

    /// <summary>
    /// This function calls a coroutine that grabs the statling and either moves it to the circle or square grab position depending on the shape type of the statling.
    /// </summary>
    public override void sortStatling()
    {
        GameObject grabPos;

        // Any shape that is not a circle goes to the square grab position.
        if (_statling.shape == Statling.Shape.CIRCLE)
        {
            grabPos = grabPosCircle;
        }
        else
        {
            grabPos = grabPosSquare;
        }

        StartCoroutine(grabStatlingCoroutine(grabPos));
    }
}
