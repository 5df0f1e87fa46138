using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using ObveNex;
using UnityEngine;
using static StatSims.Host.Builder;

namespace StatSims.Host
{
    /// <summary>
    /// The dataset paths: CSLEngine.fetchDataset from the master scene's engine, and the small
    /// "TestingDataset" scene (one object holding TestingDataset), opened with the player's
    /// --scene TestingDataset; its wwwDS (send:TestingDataset.wwwDS) reads the service's CSV.
    /// </summary>
    public static class Datasets
    {
        public const string TestingScene = "TestingDataset";

        // TestingDataset's inspector values. wwwDS only logs url; it asks its own _parentDir.
        static readonly object TestingDatasetValues = new { url = "http://localhost/AdHoc/externalDS/datasets.php" };

        // Puts the scene among the player's small scenes (MasterScenes.Scenes) when host loads.
        [ModuleInitializer]
        internal static void Register() { MasterScenes.Scenes[TestingScene] = BuildTestingScene; }

        static GameObject BuildTestingScene(Player p)
        {
            GameObject go = Go(TestingScene, null, false);
            Add<TestingDataset>(go, TestingDatasetValues);
            return go;
        }

        /// <summary>
        /// Asks the master scene's CSLEngine for a dataset by id and lets frames run until it calls back
        /// or logs that the request didn't work (or 10 s of real time pass). The Dataset it called back
        /// with, or null; the messages logged meanwhile go to log.
        /// </summary>
        public static Dataset Fetch(Player p, string datasetID, List<string> log = null)
        {
            Dataset got = null;
            RunLogging(p, log, () => p.Master.Engine.fetchDataset(datasetID, ds => got = ds), seen => got != null);
            return got;
        }

        /// <summary>Sends TestingDataset its wwwDS and lets frames run until the CSV's mean (or a failure) is logged.</summary>
        public static void ReadThroughWwwDS(Player p, TestingDataset testing, List<string> log = null)
        {
            RunLogging(p, log, () => testing.gameObject.SendMessage("wwwDS"), seen => seen.Exists(m => m.StartsWith("mean.")));
        }

        // Runs start, then frames (with a short real pause each, for the HTTP answer) until done holds
        // for the messages logged since, "didn't work" is logged, or 10 s of real time pass.
        static void RunLogging(Player p, List<string> log, Action start, Func<List<string>, bool> done)
        {
            var seen = new List<string>();
            Action<string, bool> hook = Debug.onLog;
            Debug.onLog = (m, error) => { hook?.Invoke(m, error); seen.Add(m); };
            try
            {
                start();
                DateTime until = DateTime.UtcNow.AddSeconds(10);
                while (!done(seen) && !seen.Exists(m => m.StartsWith("didn't work")) && DateTime.UtcNow < until)
                {
                    p.Frames(1);
                    Thread.Sleep(2);
                }
            }
            finally { Debug.onLog = hook; }
            log?.AddRange(seen);
        }

        /// <summary>The player's --dataset ID COLUMN: fetches through CSLEngine and prints length and mean.</summary>
        public static void PrintFetch(Player p, string datasetID, string column)
        {
            Dataset ds = Fetch(p, datasetID);
            if (ds == null) { Console.WriteLine("dataset " + datasetID + ": no callback"); return; }
            Console.WriteLine("dataset " + datasetID + " \"" + ds.title + "\": length " + ds.setLength
                + ", mean of " + column + " " + ds.mean(column).ToString("0.######", CultureInfo.InvariantCulture));
        }
    }
}
