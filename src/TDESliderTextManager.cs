/*
 * Also resets the slider to its starting value whenever TDEEventManager raises "Clear".
 */
using UnityEngine;
using TMPro;

public class TDESliderTextManager : SliderTextManager {

    public override void OnEnable()
    {
        setText();
        TDEEventManager.StartListening("Clear", Clear);
    }
}
