/*
 * Keeps an identifier string for this install: on enable it is loaded from a JSON file in the
 * persistent data folder, and on disable it is written back. On Start, an empty identifier clears
 * hasGUID, and a cleared flag starts a coroutine that asks a web endpoint for a new one. Save and
 * Load serialize the whole component with JsonUtility, so both hasGUID and the serialized _guid
 * pass through the file.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class GUIDChecker : MonoBehaviour
{
    public bool hasGUID;


    [SerializeField]
    private string _guid;
    public string GUID { get { return _guid; } }


	void OnEnable ()
    {
        Load();     //loads the GUID from a local file
    }

    void OnDisable()
    {
        Save();     //saves the GUID in a local file
    }

    private void Start()
    {
        // An empty _guid fails this check even when the loaded file set hasGUID to true, so a
        // saved flag alone cannot skip the request.
        bool passedStandards = checkGUIDStandards();
        if(!passedStandards)
        {
            hasGUID = false;
        }

        if(!hasGUID)
        {
            StartCoroutine(tryGetGUID());
        }


    }

    IEnumerator tryGetGUID()
    {
        string url = "https://registry.example/create/obvenex/appreg.php";
        WWW www = new WWW(url);


        yield return www;
        string returnedText = string.Empty;
        // On an error, _guid is emptied and hasGUID is left as it was, so the next Start asks
        // again. On success, the response body is stored unchanged as the identifier.
        if(!string.IsNullOrEmpty(www.error))
        {
            returnedText = "Error: " + www.error;
            _guid = string.Empty;
        }
        else
        {
            _guid = www.text;
            hasGUID = true;
        }

        print(returnedText);

    }

    void Save()
    {
        string data;
        data = JsonUtility.ToJson(this);
        File.WriteAllText(Application.persistentDataPath + "/guidData.dat", data);
    }

    void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/guidData.dat"))
        {
            string data = File.ReadAllText(Application.persistentDataPath + "/guidData.dat");
            // FromJsonOverwrite replaces only the fields found in the file and leaves the rest as
            // they were.
            JsonUtility.FromJsonOverwrite(data, this);
        }
    }

    bool checkGUIDStandards()
    {
        bool passed = false;

        if (_guid.Length < 1)
        {
            passed = false;
        }
        else
            passed = true;

        return passed;
    }
}
