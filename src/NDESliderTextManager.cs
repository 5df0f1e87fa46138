/* NDE stands for Normal Distribution Explorer
 * Slider Text Manager manages the behavior of the text on the sliders in the NDE.
 * It sets the text using numbers from a list.
 */

using UnityEngine.UI;
using UnityEngine.Events;

public class NDESliderTextManager : SliderTextManager {

    /// <summary>
    /// Subscribes to "Clear" on every enable. This class never unsubscribes here.
    /// </summary>
    public override void OnEnable()
    {
        setText();
        NDEEventManager.StartListening("Clear", Clear);
    }
}
