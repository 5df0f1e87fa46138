/*
 * Finds the "NavigationBackground" object at Start. showNavButtons then fades that object's
 * CanvasGroup to 0.98 alpha over 0.1 s and makes it block raycasts. If no such object exists,
 * showNavButtons does nothing.
 */
using UnityEngine;

public class OpenNavigationButton : MonoBehaviour
{
    [SerializeField]
    private GameObject navBackground;
    [SerializeField]
    private CanvasGroup _simNavCanvasGroup;

    void Start()
    {
        tryGetSimNavCanvasGroup();
    }

    void tryGetSimNavCanvasGroup()
    {
        // The search overwrites any serialized value and leaves the field null when nothing is
        // found.
        navBackground = GameObject.Find("NavigationBackground");
        if (navBackground != null)
        {
            _simNavCanvasGroup = navBackground.GetComponent<CanvasGroup>();
        }
    }
	
    public void showNavButtons()
    {
        if (_simNavCanvasGroup != null)
        {
            LeanTween.value(gameObject, _simNavCanvasGroup.alpha, .98f, .1f).setOnUpdate((float _a) =>
            {
                _simNavCanvasGroup.alpha = _a;
            });

            _simNavCanvasGroup.blocksRaycasts = true;
        }

    }

}
