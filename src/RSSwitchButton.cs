/*
 * A SwitchButton that flips to its left state whenever the NewPopulation event fires while it is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class RSSwitchButton : SwitchButton
{

    void OnEnable()
    {
        RSEventManager.StartListening("NewPopulation", switchLeft);
    }

    void OnDisable()
    {
        RSEventManager.StopListening("NewPopulation", switchLeft);
    }

}
