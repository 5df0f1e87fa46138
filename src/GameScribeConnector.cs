/*
 * Queues records, each a data string and the URL to post it to, through recordData. TrySendData
 * posts them in order and removes the ones that went through. The queue is saved as JSON when the
 * application quits and reloaded on Start, so unsent records carry over between runs. In play,
 * Space queues three test records and sends, and S prints the queue size and sends.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using DG.Tweening;

public class GameScribeConnector : MonoBehaviour {

    private string _gsDataJSON;

    /// <summary>
    /// Counts the leading records that posted successfully in the current send; it is reset to 0 at
    /// the start of each send.
    /// </summary>
    private int numDataObjsToRemove = 0;
    private bool _tryingToSend;

    [System.Serializable]
	public class GameScribeDataObj
    {
        public string dataToRecord;
        public string URL;

        public GameScribeDataObj(string data, string url)
        {
            dataToRecord = data;
            URL = url;
        }
    }
    public List<GameScribeDataObj> gsDObjs = new List<GameScribeDataObj>();

    private float _sendDataTimer = 60f;

    // Use this for initialization
    void Start ()
    {
        loadLocalData();
        
    }
	
	// Update is called once per frame
	void Update ()
    {
		if(Input.GetKeyDown(KeyCode.Space))
        {
            Test();
        }

        if(Input.GetKeyDown(KeyCode.S))
        {
            print("gsDObjscount: " + gsDObjs.Count);
            if (gsDObjs.Count > 0)
                print(gsDObjs[0].dataToRecord);
            StartCoroutine(TrySendData());
        }


    }

    public void Test()
    {
        recordData("a", "http://records.example/development/lasttext/api.php");
        recordData("b", "http://records.example/development/lasttext/api.php");
        recordData("c", "http://records.example/development/lasttext/api.php");

        StartCoroutine(TrySendData());
    }

    public void recordData(string dataToRecord, string url)
    {
        gsDObjs.Add(new GameScribeDataObj(dataToRecord, url));
    }

    IEnumerator TrySendData()
    {
        // A send started while another is still out waits for it, so no record goes twice and
        // each removes only what it sent.
        while (_tryingToSend)
            yield return null;
        _tryingToSend = true;
        numDataObjsToRemove = 0;
        // Removal waits until the whole posting loop has finished.
        yield return StartCoroutine(TrySendDataObjs());
        // Removes the first numDataObjsToRemove records, working from the highest index down. For
        // example, with three queued records where the first two succeed, the count is 2, indices
        // 1 and 0 are removed, and the third record moves to index 0.
        for (int i = numDataObjsToRemove - 1; i >= 0; i--)
        {
            gsDObjs.Remove(gsDObjs[i]);
        }
        _tryingToSend = false;
    }

    IEnumerator TrySendDataObjs()
    {
        // Count is read on every pass, so records added during a send are also posted.
        for (int i = 0; i < gsDObjs.Count; i++)
        {
            WWWForm form = new WWWForm();
            form.AddField("action", "save");
            form.AddField("data", gsDObjs[i].dataToRecord);
            WWW www = new WWW(gsDObjs[i].URL, form);

            yield return www;

            // Counting stops at the first failure, so the successes always form a prefix of the
            // list, which the removal loop relies on.
            if (www.error == null)
            {
                numDataObjsToRemove++;
            }
            else
            {
                // Stop the loop because further iterations are guaranteed to fail
                break;
            }
        }

        print("num objects to remove: " + numDataObjsToRemove);
    }

    private string convertDataToJSON()
    {
        // Serializes the whole component, including the public gsDObjs queue, into _gsDataJSON,
        // which saveDataLocally then writes.
        _gsDataJSON = JsonUtility.ToJson(this);
        return _gsDataJSON;
    }
    private void saveDataLocally()
    {
        File.WriteAllText(Application.persistentDataPath + "/gamescribeData.dat", _gsDataJSON);
    }

    public void loadLocalData()
    {
        if (File.Exists(Application.persistentDataPath + "/gamescribeData.dat"))
        {
            string data = File.ReadAllText(Application.persistentDataPath + "/gamescribeData.dat");
            // Restores the saved queue into gsDObjs.
            JsonUtility.FromJsonOverwrite(data, this);
        }
    }

    void OnApplicationQuit()
    {
        // The JSON must be built before saving, because saveDataLocally writes the cached string.
        convertDataToJSON();
        saveDataLocally();
    }
}
