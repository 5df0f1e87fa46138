using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace StatSims.Host
{
    /// <summary>
    /// The page that embeds the app (the JS path): it takes the app's Application.ExternalCall
    /// messages, shows "dropMask", "gameStart" and "closed", answers "join" with the learner's
    /// profile when it has one, and can send "closeRequest". It answers by SendMessage to the
    /// sender's object, as a page does with a WebGL build.
    /// </summary>
    public class Page
    {
        readonly Player _player;
        public readonly List<string> Shown = new List<string>();
        string _appNode;

        public Page(Player player) { _player = player; }

        public void Call(string function, object[] args)
        {
            if (function != "gopherGo") return;
            JsonData msg = JsonMapper.ToObject((string)args[0]);
            _appNode = (string)msg["source"];
            string action = (string)msg["action"];
            Shown.Add((string)msg["dest"] + " " + action);
            if (action == "join" && _player.Options.Profile != null)
            {
                JsonData reply = new JsonData();
                reply["source"] = (string)msg["dest"];
                reply["dest"] = _appNode;
                reply["action"] = "join";
                reply["replyTo"] = (int)msg["id"];
                reply["data"] = JsonMapper.ToObject(_player.Options.Profile);
                Send(reply.ToJson());
            }
        }

        /// <summary>Asks the app to close.</summary>
        public void CloseRequest()
        {
            JsonData msg = new JsonData();
            msg["source"] = "DREAM";
            msg["dest"] = _appNode;
            msg["action"] = "closeRequest";
            Send(msg.ToJson());
        }

        void Send(string json)
        {
            GameObject node = GameObject.Find(_appNode);
            if (node != null) node.SendMessage("gopherReceive", json);
        }
    }
}
