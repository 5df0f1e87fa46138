using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static StatSims.Host.Builder;

namespace StatSims.Host
{
    /// <summary>
    /// Small scenes of their own for the start-up parts that no sim holds: the GameScribe test calls
    /// (TestCallManager), the login form, the tooltip messenger over a canvas, and the registry
    /// objects (GUIDChecker, UniqueIDGenerator). The inspector values are the table at the top.
    /// </summary>
    public static class MasterScenes
    {
        // ---- inspector values ----
        static readonly string[] LoginFields = { "UserName", "Password", "ClassCode" };   // top to bottom
        const float LoginFieldGap = 2f;
        static readonly Vector2 PopulationLabelSize = new Vector2(100, 40);
        static readonly Vector3 PopulationLabelAt = new Vector3(-3, 2, 0);                 // upper left of the canvas

        public static readonly Dictionary<string, Func<Player, GameObject>> Scenes = new Dictionary<string, Func<Player, GameObject>>
        {
            { "GameScribeTest", GameScribeTest }, { "Login", Login }, { "Messages", Messages }, { "Registry", Registry },
        };

        /// <summary>Builds and starts one of the small scenes, instead of the master scene.</summary>
        public static GameObject Build(string name, Player player)
        {
            GameObject root;
            using (Engine.Build()) root = Scenes[name](player);
            return Engine.Activate(root);
        }

        static GameObject GameScribeTest(Player p)
        {
            GameObject root = Go("GameScribeTest");
            var jots = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                jots[i] = Make<Button>("Jot" + (i + 1) + "Button", root).gameObject;
                Make<TextMeshProUGUI>("Label", jots[i], new { text = "Jot " + (i + 1) });
            }
            TestCallManager calls = Add<TestCallManager>(root, new { j1 = jots[0], j2 = jots[1], j3 = jots[2] });
            for (int i = 0; i < 3; i++)   // the inspector lists the private jot1..jot3 by name
                jots[i].GetComponent<Button>().onClick.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), calls, "jot" + (i + 1)));
            Make<Button>("RegisterButton", root).onClick.AddListener(calls.gsRegister);
            Make<Button>("RegisterStrictButton", root).onClick.AddListener(calls.gsRegStrict);
            return root;
        }

        static GameObject Login(Player p)
        {
            GameObject root = Go("Login");
            Add<EventSystem>(Go("EventSystem", root, false));
            for (int i = 0; i < LoginFields.Length; i++)
                Make<InputField>(LoginFields[i], root).transform.position = new Vector3(0, -i * LoginFieldGap, 0);
            Add<global::Login>(root);
            return root;
        }

        static GameObject Messages(Player p)
        {
            MasterScene.RegisterResources();
            GameObject root = Go("Messages");
            GameObject canvas = Go("CLTTooltipCanvas", root);
            GameObject label = Go("PopulationLabel", canvas);
            Set(label.transform, new { sizeDelta = PopulationLabelSize });
            label.transform.position = PopulationLabelAt;
            return root;
        }

        static GameObject Registry(Player p)
        {
            GameObject root = Go("Registry", null, false);
            Add<GUIDChecker>(Go("GUIDChecker", root, false), new { _guid = "" });
            Add<UniqueIDGenerator>(Go("UniqueIDGenerator", root, false));
            return root;
        }
    }
}
