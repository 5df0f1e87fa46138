using System;
using System.Collections.Generic;
using UnityEngine;

namespace StatSims.Host
{
    /// <summary>
    /// dotnet run --project host -- [options] [simTag] [action ...]
    /// Options: --profile JSON (start inside a page that answers "join" with this profile),
    /// --page (inside a page that doesn't answer), --deeplink URL, --seed N, --data FOLDER.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var options = new PlayerOptions();
            var rest = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--profile": options.Profile = args[++i]; options.InPage = true; break;
                    case "--page": options.InPage = true; break;
                    case "--deeplink": options.DeepLink = args[++i]; break;
                    case "--seed": options.Seed = int.Parse(args[++i]); break;
                    case "--data": options.DataFolder = args[++i]; break;
                    default: rest.Add(args[i]); break;
                }
            }
            using (var player = new Player(options))
            {
                player.Start();
                if (options.InPage) player.Seconds(6f);
                if (rest.Count > 0 && !rest[0].Contains(":"))
                {
                    string simTag = rest[0];
                    rest.RemoveAt(0);
                    if (!MasterScene.Prefabs().ContainsKey(simTag)) Console.WriteLine("sim " + simTag + ": its prefab is not built here");
                    player.Click(player.Find(simTag));
                    player.Settle();
                }
                foreach (string action in rest) player.Do(action);
                player.Seconds(1f);
                Console.WriteLine("---- screen ----");
                Console.Write(player.Screen());
            }
            return 0;
        }
    }
}
