/*
 * Lays out a list of UI objects as a vertical stack sharing 250 units of height. Each object is
 * resized, and its "HistogramBarMask" child is matched to that height and centred. Then each
 * object after the first is placed below the one before it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VerticalLayoutScript : MonoBehaviour
{

    public List<GameObject> gameObjects;
    public float buffer = 0.6f;

    public void positionGameObjects()
    {

        // With 5 objects and a buffer of 0.6, each is 250 / 5 − 0.6 = 49.4 high.
        float objectHeight = (250f / gameObjects.Count) - buffer;


        //Set gameObject sizes
        for (int i = 0; i < gameObjects.Count; i++)
        {
            gameObjects[i].name = "FTHSampleGroupSize" + gameObjects.Count + "-" + (i + 1) ;

            RectTransform rt = gameObjects[i].GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(rt.rect.width, objectHeight);
            RectTransform mask = gameObjects[i].transform.Find("HistogramBarMask").GetComponent<RectTransform>();
            mask.sizeDelta = new Vector2(mask.sizeDelta.x, rt.sizeDelta.y);
            mask.localPosition = Vector3.zero;

        }

        // Runs after all sizes are set, so rect.height is already the new height. The gap is
        // height plus buffer, multiplied by canvasScale to get world units, and object 0 keeps its
        // position.
        for (int i = 1; i < gameObjects.Count; i++)
        {
            gameObjects[i].transform.position = new Vector2(gameObjects[i].transform.position.x, gameObjects[i - 1].transform.position.y - ((gameObjects[i - 1].GetComponent<RectTransform>().rect.height + buffer) * SimCanvasAttributes.canvasScale));
        }
    }
}
