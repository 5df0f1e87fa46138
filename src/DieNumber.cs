/*
 * Makes a copy of this number at its place, turned the same way as the main camera, and eases it
 * to the target over 1 s. The copy then shrinks over 0.5 s and is destroyed 1.5 s after the move
 * ends.
 */
using UnityEngine;
using System.Collections;

public class DieNumber : MonoBehaviour
{
    public void moveNumberToGraph(Vector3 moveTo)
    {
        StartCoroutine(moveNumberToGraphCoroutine(moveTo));
    }

    IEnumerator moveNumberToGraphCoroutine(Vector3 moveTo)
    {
        GameObject number = Instantiate(gameObject, transform.position, Camera.main.transform.rotation);
        LeanTween.move(number, moveTo, 1f).setEase(LeanTweenType.easeInOutExpo);

        yield return new WaitForSeconds(1f);

        LeanTween.scale(number, Vector3.zero, .5f).setEase(LeanTweenType.easeInExpo);

        Destroy(number, 1.5f);
    }
}
