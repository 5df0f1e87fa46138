/*
 * Switch button that adds nothing to SwitchButton and inherits all its behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using HighlightingSystem;
using DarkTonic.MasterAudio;
using UnityEngine.EventSystems;

public class CISwitchButton : SwitchButton {
    
}
