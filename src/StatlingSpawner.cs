/*
 * Owns the pool of spawned statlings that grabbers draw from. spawnStaling places a new statling
 * near the spawn point under the parent object, initialises it and adds it to the pool. The count
 * text shows the pool size and also refreshes when "SetStatlingCountText" is raised through
 * DTEventManager. "ShowAddStatlingTip" fades a tip in, holds it for two seconds and fades it out;
 * requests that arrive during this are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class StatlingSpawner : MonoBehaviour
{
    [SerializeField] GameObject _spawnPos, _statlingPrefab, _statlingParent;

    [SerializeField] TextMeshProUGUI _statlingCountText;
    [SerializeField] CanvasGroup _addStatlingTipCanvasGroup;

    bool _showingAddStatlingTip;

    public List<Statling> statlings;

    private void OnEnable()
    {
        DTEventManager.StartListening("SetStatlingCountText", setStatlingCountText);
        DTEventManager.StartListening("ShowAddStatlingTip", showAddStatlingTip);
    }
    private void OnDisable()
    {
        DTEventManager.StopListening("SetStatlingCountText", setStatlingCountText);
        DTEventManager.StopListening("ShowAddStatlingTip", showAddStatlingTip);
    }

    public void spawnStaling()
    {
        // Shifts x by up to 0.1 either way, so statlings spawned in a row do not all start at the
        // same point.
        var clone = Instantiate(_statlingPrefab, _spawnPos.transform.position + new Vector3(Random.Range(-0.1f, 0.1f), 0f), Quaternion.identity);
        clone.transform.SetParent(_statlingParent.transform);

        Statling statling = clone.GetComponent<Statling>();
        statling.initStatling();

        statlings.Add(statling);
        setStatlingCountText();
    }

    void setStatlingCountText()
    {
        _statlingCountText.text = statlings.Count.ToString();
    }

    void showAddStatlingTip()
    {
        if (!_showingAddStatlingTip)
            StartCoroutine(showAddStatlingTipCoroutine());
    }

    IEnumerator showAddStatlingTipCoroutine()
    {
        _showingAddStatlingTip = true;
        LeanTween.value(_addStatlingTipCanvasGroup.gameObject, 0f, 1f, 0.2f).setOnUpdate((float alpha) => { _addStatlingTipCanvasGroup.alpha = alpha; });
        yield return new WaitForSeconds(2f);
        LeanTween.value(_addStatlingTipCanvasGroup.gameObject, 1f, 0f, 0.2f).setOnUpdate((float alpha) => { _addStatlingTipCanvasGroup.alpha = alpha; });
        // The flag clears as the fade-out begins, so a new request can start a fade-in while the
        // old fade-out is still running.
        _showingAddStatlingTip = false;
    }
}
