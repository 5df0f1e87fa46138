/*
 * Flips the switch left whenever a NewPopulation event is raised while it is enabled.
 */
using UnityEngine;

public class FTHSwitchButton : SwitchButton {

void OnEnable() {
  FTHEventManager.StartListening("NewPopulation",switchLeft);
}

void OnDisable() {
  FTHEventManager.StopListening("NewPopulation",switchLeft);
}

}
