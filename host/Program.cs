using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace StatSims.Host
{
    /// <summary>
    /// dotnet run --project host -- [options] [simTag] [action ...]
    /// Options: --profile JSON (start inside a page that answers "join" with this profile),
    /// --page (inside a page that doesn't answer), --deeplink URL, --seed N, --data FOLDER,
    /// --scene NAME (start one of the small scenes instead: GameScribeTest, Login, Messages, Registry).
    /// --dataset ID COLUMN: fetch a dataset through CSLEngine, print its length and the column's mean.
    /// Besides the player's actions: page:closeRequest (the page asks the app to close),
    /// send:Object.Method=arg (a native SendMessage, e.g. send:MasterDirector.OpenLocale=stat_dice-u42),
    /// signal:action (Messenger.Msg.signal), call:Type.Method (a static call, its answer printed).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var options = new PlayerOptions();
            var rest = new List<string>();
            string sceneName = null;
            string[] dataset = null;
            // An option that expects a value takes the next argument. A missing value throws
            // IndexOutOfRangeException, and a non-numeric --seed throws FormatException.
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    // A profile implies running inside a page.
                    case "--profile": options.Profile = args[++i]; options.InPage = true; break;
                    case "--page": options.InPage = true; break;
                    case "--deeplink": options.DeepLink = args[++i]; break;
                    case "--seed": options.Seed = int.Parse(args[++i]); break;
                    case "--data": options.DataFolder = args[++i]; break;
                    case "--scene": sceneName = args[++i]; break;
                    // --dataset consumes two arguments, the ID and then the COLUMN.
                    case "--dataset": dataset = new[] { args[++i], args[++i] }; break;
                    default: rest.Add(args[i]); break;
                }
            }
            // Without --data, each run gets a fresh temp folder named statsims- followed by 32 hex
            // digits, since format N drops the hyphens.
            if (options.DataFolder == null) options.DataFolder = Path.Combine(Path.GetTempPath(), "statsims-" + Guid.NewGuid().ToString("N"));
            using (var player = new Player(options))
            {
                if (sceneName != null) player.StartScene(sceneName);
                else player.Start();
                if (options.InPage) player.Seconds(6f);
                // Dataset mode returns early, so no sim, actions, screen or kept files are
                // printed.
                if (dataset != null) { Datasets.PrintFetch(player, dataset[0], dataset[1]); return 0; }
                // The first leftover argument with no colon is taken as the sim tag, never as an
                // action. With --scene, no argument is taken as a sim tag.
                if (sceneName == null && rest.Count > 0 && !rest[0].Contains(":"))
                {
                    string simTag = rest[0];
                    rest.RemoveAt(0);
                    // An unbuilt sim is only reported; it is still chosen.
                    if (!MasterScene.Prefabs().ContainsKey(simTag)) Console.WriteLine("sim " + simTag + ": its prefab is not built here");
                    player.Choose(simTag);
                }
                foreach (string action in rest) Do(player, action);
                player.Seconds(1f);
                Console.WriteLine("---- screen ----");
                Console.Write(player.Screen());
                if (player.Master != null)
                {
                    Console.WriteLine("menu  " + (player.Master.MenuShown ? "shown" : "hidden"));
                    if (player.Master.Director.currentSimTag != "none") Console.WriteLine("sim   " + player.Master.Director.currentSimTag);
                    ThemeManager themes = player.Master.Themes;
                    // Array.IndexOf compares the arrays by reference, which finds the current
                    // theme array. The result is 1 to 3, or 0 when it matches none, and 0 skips
                    // the theme lines.
                    int theme = Array.IndexOf(new[] { themes.Theme1, themes.Theme2, themes.Theme3 }, themes.currentTheme) + 1;
                    // Index 0 of the texts, panels and buttons is read unchecked. The master scene
                    // always has 16 labels, 16 buttons and one panel.
                    if (theme > 0) Console.WriteLine("theme " + theme + ": texts " + themes.textMeshProObjects[0].color + ", panels " + themes.panelImages[0].color
                        + ", buttons " + themes.buttonBackgroundImages[0].color + ", icons " + (themes.buttonIconImages.Count > 0 ? themes.buttonIconImages[0].color.ToString() : "none"));
                    // This is null when no LocalThemeManager exists, which skips the sim-text
                    // line.
                    TMPro.TextMeshProUGUI[] simTexts = UnityEngine.Object.FindObjectOfType<LocalThemeManager>()?.transform.root.GetComponentsInChildren<TMPro.TextMeshProUGUI>();
                    if (theme > 0 && simTexts != null) Console.WriteLine("sim texts: " + simTexts.Count(t => t.color == themes.currentTheme[0]) + " of " + simTexts.Length + " in the theme's text colour");
                    if (player.Master.Director.openedFromOtherApp) Console.WriteLine("opened from another app, user " + player.Master.Native.UserID);
                }
                GameObject selected = EventSystem.current.currentSelectedGameObject;
                if (selected != null) Console.WriteLine("selected " + selected.name);
                foreach (string r in player.Services.Registrations) Console.WriteLine("registration " + r);
            }
            // This runs after the player is disposed. It lists the data folder sorted by path,
            // cutting each file to 300 characters plus "...".
            foreach (string file in Directory.GetFiles(options.DataFolder).OrderBy(f => f))
            {
                string text = File.ReadAllText(file);
                Console.WriteLine("kept  " + Path.GetFileName(file) + ": " + (text.Length > 300 ? text.Substring(0, 300) + "..." : text));
            }
            return 0;
        }

        static void Do(Player player, string action)
        {
            int colon = action.IndexOf(':');
            // Splits at the first colon. With no colon, the whole action is the verb and arg is
            // empty.
            string verb = colon < 0 ? action : action.Substring(0, colon), arg = colon < 0 ? "" : action.Substring(colon + 1);
            switch (verb)
            {
                case "page":
                    if (arg != "closeRequest") throw new ArgumentException("the page sends only closeRequest");
                    player.Page.CloseRequest();
                    break;
                case "send":
                    // For example, MasterDirector.OpenLocale=stat_dice-u42 gives dot 14 and eq 25.
                    // The object is MasterDirector, the method is OpenLocale (length 25 - 14 - 1 =
                    // 10) and the argument is stat_dice-u42. Without an '=', the argument sent is
                    // null.
                    int dot = arg.IndexOf('.'), eq = arg.IndexOf('=');
                    string method = eq < 0 ? arg.Substring(dot + 1) : arg.Substring(dot + 1, eq - dot - 1);
                    player.Find(arg.Substring(0, dot)).SendMessage(method, eq < 0 ? null : arg.Substring(eq + 1));
                    break;
                case "signal":
                    Messenger.Msg.signal(arg);
                    break;
                case "call":
                    // The last dot splits the type from the method, so a namespaced type keeps its
                    // dots. Passing true to GetType makes an unknown type throw. The method must
                    // be static and parameterless.
                    int last = arg.LastIndexOf('.');
                    Type type = typeof(MasterDirector).Assembly.GetType(arg.Substring(0, last), true);
                    Console.WriteLine("call  " + arg + ": " + type.GetMethod(arg.Substring(last + 1)).Invoke(null, null));
                    break;
                // Player actions return here, so only the host verbs are followed by Settle.
                default:
                    player.Do(action);
                    return;
            }
            player.Settle();
        }
    }
}
