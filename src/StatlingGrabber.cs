/*
 * Moves a random statling from a StatlingSpawner's pool into this grabber's own list and leaves
 * sortStatling for subclasses to fill in. grabStatlingCoroutine flies the last grabbed statling to
 * a target with its collider off, then stops its motion. It allows threshold triggers again one
 * second later. destroyAllStatlings kills the grabbed statlings 0.05 s apart and ignores calls
 * while a run is in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class StatlingGrabber : MonoBehaviour
{
	[SerializeField] protected StatlingSpawner _statlingSpawner;

	protected Statling _statling;

	bool _destroyingAllStatlings = false;

	protected List<Statling> _statlings = new List<Statling>();

	public virtual void grabStatling(){
		if (_statlingSpawner.statlings.Count > 0)
		{
			_statling = _statlingSpawner.statlings[Random.Range(0, _statlingSpawner.statlings.Count)];
			_statlings.Add(_statling);
			_statlingSpawner.statlings.Remove(_statling);

			// Raised after the removal, so the spawner's count text shows the smaller pool.
			DTEventManager.TriggerEvent("SetStatlingCountText");

			sortStatling();
		}
		else
			DTEventManager.TriggerEvent("ShowAddStatlingTip");
	}

	public virtual void sortStatling(){

	}

    public virtual IEnumerator grabStatlingCoroutine(GameObject gPos)
    {
		// Kept in a local so a later grab that changes _statling does not redirect this coroutine.
		Statling tempStatling = _statling;
		tempStatling.canTriggerThreshold = false;
    	tempStatling.coll2D.enabled = false;
    	LeanTween.move(tempStatling.gameObject, gPos.transform.position, 1f).setEase(LeanTweenType.easeOutExpo);
    	while (LeanTween.isTweening(tempStatling.gameObject))
    		yield return null;
    	tempStatling.coll2D.enabled = true;
    	tempStatling.rb2D.velocity = Vector3.zero;
		tempStatling.rb2D.angularVelocity = 0;
    	yield return new WaitForSeconds(1f);
    	tempStatling.canTriggerThreshold = true;
    	
    }

    public void destroyAllStatlings()
    {
        if (!_destroyingAllStatlings)
            StartCoroutine(destroyAllStatlingsCoroutine());
    }

    protected virtual IEnumerator destroyAllStatlingsCoroutine()
    {
        _destroyingAllStatlings = true;
        for (int i = 0; i < _statlings.Count; i++)
        {
            _statlings[i].die();
            yield return new WaitForSeconds(0.05f);
        }
        _statlings.Clear();
        _destroyingAllStatlings = false;
    }


}
