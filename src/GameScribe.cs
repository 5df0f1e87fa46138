using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// The activity log. Sheet is the one instance; it outlives scene loads. Records are jotted at any
/// time, held until register and launch are done, then handed in order to a GameScribeConnector,
/// which posts them (action=save, data=record) and keeps what could not be sent. A mode of "off"
/// sends nothing.
/// </summary>
public class GameScribe : MonoBehaviour
{
    private static GameScribe _sheet;

    private string _key;
    private string _mode = "off";
    private string _url;
    private string _userID;
    private bool _registered;
    private bool _launched;
    private bool _sending;
    private bool _handedWhileSending;
    private List<List<object>> _held = new List<List<object>>();
    private GameScribeConnector _connector;

    public static GameScribe Sheet
    {
        get
        {
            if (!_sheet)
            {
                GameObject go = new GameObject("GameScribe");
                DontDestroyOnLoad(go);
                _sheet = go.AddComponent<GameScribe>();
                _sheet._connector = go.AddComponent<GameScribeConnector>();
            }
            return _sheet;
        }
    }

    public void register(string gameKey, string mode, string url, Action<bool> onDone)
    {
        registerDirect(gameKey, mode, url, onDone, null);
    }

    /// <summary>
    /// The answer comes SendMessage-style: target gets methodName(bool success).
    /// </summary>
    public void register(string gameKey, string mode, string url, GameObject target, string methodName)
    {
        registerDirect(gameKey, mode, url, success => target.SendMessage(methodName, success), null);
    }

    public void registerDirect(string gameKey, string mode, string url, Action<bool> onDone, string userID)
    {
        _key = gameKey;
        _mode = string.IsNullOrEmpty(mode) ? "off" : mode;
        _url = url;
        if (userID != null)
            _userID = userID;
        if (_mode == "off")
        {
            _registered = true;
            onDone(true);
            return;
        }
        WWWForm form = new WWWForm();
        form.AddField("action", "register");
        form.AddField("key", _key);
        form.AddField("mode", _mode);
        if (userID != null)
            form.AddField("userID", userID);
        StartCoroutine(waitForRegister(new WWW(_url, form), onDone));
    }

    private IEnumerator waitForRegister(WWW www, Action<bool> onDone)
    {
        yield return www;
        _registered = www.error == null;
        if (!_registered)
            Debug.Log("GameScribe register failed: " + www.error);
        onDone(_registered);
        flush();
    }

    public void launch(string userID)
    {
        _userID = userID;
        _launched = true;
        flush();
    }

    /// <summary>
    /// Values may be strings, numbers, bools or null.
    /// </summary>
    public void jotDown(int code, string writer, params object[] args)
    {
        List<object> record = new List<object> { getTimer(), code, writer };
        record.AddRange(args ?? new object[] { null });
        _held.Add(record);
        flush();
    }

    public int getTimer()
    {
        return (int)(Time.realtimeSinceStartup * 1000);
    }

    private void flush()
    {
        if (!_registered || !_launched)
            return;
        if (_mode == "off")
        {
            _held.Clear();
            return;
        }
        foreach (List<object> record in _held)
            _connector.recordData(toJson(record), _url);
        _held.Clear();
        if (_sending)
            _handedWhileSending = true;
        else if (_connector.gsDObjs.Count > 0)
            StartCoroutine(send());
    }

    /// <summary>
    /// {"key", "user", "time", "code", "writer", "values": [...]}
    /// </summary>
    private string toJson(List<object> record)
    {
        JsonWriter w = new JsonWriter();
        w.WriteObjectStart();
        w.WritePropertyName("key");
        w.Write(_key);
        w.WritePropertyName("user");
        w.Write(_userID);
        w.WritePropertyName("time");
        w.Write((int)record[0]);
        w.WritePropertyName("code");
        w.Write((int)record[1]);
        w.WritePropertyName("writer");
        w.Write((string)record[2]);
        w.WritePropertyName("values");
        w.WriteArrayStart();
        for (int i = 3; i < record.Count; i++)
        {
            object a = record[i];
            if (a == null) w.Write(null);
            else if (a is bool) w.Write((bool)a);
            else if (a is int) w.Write((int)a);
            else if (a is float || a is double) w.Write(Convert.ToDouble(a));
            else w.Write(a.ToString());
        }
        w.WriteArrayEnd();
        w.WriteObjectEnd();
        return w.ToString();
    }

    /// <summary>
    /// One send at a time; records handed over meanwhile go in the next one. A send that gets
    /// nothing through leaves the records queued for the next jot.
    /// </summary>
    private IEnumerator send()
    {
        _sending = true;
        _handedWhileSending = false;
        int before = _connector.gsDObjs.Count;
        yield return _connector.StartCoroutine("TrySendData");
        _sending = false;
        if (_connector.gsDObjs.Count > 0 && (_connector.gsDObjs.Count < before || _handedWhileSending))
            StartCoroutine(send());
    }
}
