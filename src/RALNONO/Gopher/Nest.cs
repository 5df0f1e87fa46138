using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace RALNONO.Gopher
{
	/// <summary>
	/// This node of the bridge to the host. Messages go out through Application.ExternalCall
	/// ("gopherGo", json), as in a WebGL build; the host answers with SendMessage(name, "gopherReceive",
	/// json) on this object, whose name init sets. A message that replies carries replyTo, the id of
	/// the one it answers.
	/// </summary>
	public class Nest : MonoBehaviour
	{
		private static Nest _nest;
		private int _lastID;
		private Dictionary<int, GopherDelegate> _waiting = new Dictionary<int, GopherDelegate>();
		private Dictionary<string, GopherDelegate> _actions = new Dictionary<string, GopherDelegate>();
		private Dictionary<string, int> _callsLeft = new Dictionary<string, int>();

		/// <summary>
		/// The one nest; it outlives scene loads.
		/// </summary>
		public static Nest Get
		{
			get
			{
				if (!_nest)
				{
					GameObject go = new GameObject("Nest");
					DontDestroyOnLoad(go);
					_nest = go.AddComponent<Nest>();
				}
				return _nest;
			}
		}

		public void init(string myName)
		{
			gameObject.name = myName;
		}

		public void gopherGo(string dest, string action)
		{
			gopherGo(dest, action, null, null);
		}

		/// <summary>
		/// callback, if any, is called once with the host's reply.
		/// </summary>
		public void gopherGo(string dest, string action, object data, GopherDelegate callback)
		{
			int id = ++_lastID;
			if (callback != null)
				_waiting[id] = callback;
			JsonData msg = new JsonData();
			msg["source"] = gameObject.name;
			msg["dest"] = dest;
			msg["action"] = action;
			msg["id"] = id;
			// A string or number travels as itself; an object as its properties.
			if (data is string || data is bool || data is int || data is long || data is double)
				msg["data"] = new JsonData(data);
			else
				msg["data"] = data == null ? null : JsonMapper.ToObject(JsonMapper.ToJson(data));
			Application.ExternalCall("gopherGo", msg.ToJson());
		}

		/// <summary>
		/// handler gets every message named action that the host sends; unless keep is set it is
		/// dropped after the first, and after times calls when times is not -1.
		/// </summary>
		public void registerAction(string action, GopherDelegate handler, bool keep, int times)
		{
			_actions[action] = handler;
			_callsLeft[action] = keep ? times : 1;
		}

		/// <summary>
		/// The host's messages arrive here.
		/// </summary>
		public void gopherReceive(string json)
		{
			JsonData msg = JsonMapper.ToObject(json);
			Gopher gopher = new Gopher();
			gopher.source = (string)msg["source"];
			gopher.dest = (string)msg["dest"];
			gopher.action = (string)msg["action"];
			gopher.id = msg.ContainsKey("id") ? (int)msg["id"] : 0;
			gopher.replyTo = msg.ContainsKey("replyTo") ? (int)msg["replyTo"] : 0;
			gopher.dataJson = msg.ContainsKey("data") && msg["data"] != null ? msg["data"].ToJson() : "null";
			GopherDelegate handler;
			if (_waiting.TryGetValue(gopher.replyTo, out handler))
			{
				_waiting.Remove(gopher.replyTo);
				handler(gopher);
			}
			else if (_actions.TryGetValue(gopher.action, out handler))
			{
				if (_callsLeft[gopher.action] > 0 && --_callsLeft[gopher.action] == 0)
					_actions.Remove(gopher.action);
				handler(gopher);
			}
		}
	}
}
