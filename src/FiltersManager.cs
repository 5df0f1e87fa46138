/*
 * Slides a filters panel into or out of view according to a toggle's state, using a half-second
 * vertical tween.
 */
using UnityEngine;
using UnityEngine.UI;

public class FiltersManager : MonoBehaviour {

  [SerializeField] private Toggle _filtersToggle;
  [SerializeField] private Image _filtersPanel;
  [SerializeField] private Image _filtersMask;


  public void toggleFilters() {
    if (_filtersToggle.isOn) {
      showFiltersPanel();
      setFiltersInteractable(true);
    }
    else {
      hideFiltersPanel();
      setFiltersInteractable(false);
    }
  }

  private void showFiltersPanel() {
    LeanTween.moveLocalY(_filtersPanel.gameObject, 0f, .5f).setEase(LeanTweenType.easeOutExpo);
  }

  private void hideFiltersPanel() {
    // Moves the panel up by the mask's height plus a small margin.
    LeanTween.moveLocalY(_filtersPanel.gameObject, _filtersMask.rectTransform.rect.height + .1f, .5f).setEase(LeanTweenType.easeOutExpo);
  }

  private void setFiltersInteractable(bool isInteractable) {

  }

}
