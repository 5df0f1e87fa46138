/*
 * Drives the host-built master scene through the Player harness and checks what it logs and shows.
 * Each test builds PlayerOptions, starts a Player, and then drives it with clicks, keys, set
 * values and simulated seconds. It then checks the JSON records in p.Services.Records, the page
 * messages in p.Page.Shown and the scene objects. The Records, Codes, Values and Record helpers
 * re-parse every record string on each call, so they always see the records logged so far.
 * Persistence tests reuse one temporary folder for two Players in a row. The first Player must be
 * disposed before the second starts, because the data is written as it quits.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using ObveNex;
using StatSims.Host;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Issue 3: the start-up. The master scene as the host builds it, with the sims' own prefabs: the
// dice and single die (tooltips, choosing, the page path, deep links) and the central limit
// theorem (its sample-size slider's SliderTracker).
public class MasterTests
{
    /// <summary>
    /// Sim is also the custom_simulation_tag inside Profile, so the page-start tests expect exactly
    /// this sim to be loaded. The unknown-tag test swaps it out of Profile by string replacement.
    /// </summary>
    const string Sim = "stat_dice", Sim2 = "stat_singleDie", SliderSim = "stat_centralLimitTheorem";
    /// <summary>
    /// A launch profile as the page would send it. user_id u7 is logged as "lti_u7", and roles and
    /// context_id come back as SETTINGS values. The test whose profile has no gsMode or gsURL
    /// expects no registrations and no records at all.
    /// </summary>
    const string Profile = "{\"user_id\":\"u7\",\"context_id\":\"course1\",\"roles\":\"Learner\",\"custom_simulation_tag\":\"stat_dice\","
        + "\"gsMode\":\"trace\",\"gsURL\":\"http://localhost/gamescribe/api.php\"}";

    /// <summary>
    /// Quiet and the fixed Seed keep runs alike from one test to the next. DataFolder stays null
    /// unless a test needs learner data or the queue to survive into a second run.
    /// </summary>
    static PlayerOptions Options(string data = null) { return new PlayerOptions { Quiet = true, Seed = 3, DataFolder = data }; }
    /// <summary>
    /// Each call gives a new folder path (a GUID in "N" form has no hyphens), so tests never share
    /// saved data. Only the path is built here; nothing is created on disk.
    /// </summary>
    static string NewFolder() { return Path.Combine(Path.GetTempPath(), "statsims-test-" + Guid.NewGuid().ToString("N")); }

    /// <summary>
    /// Start runs the normal start-up into the master scene. StartScene opens one named scene
    /// directly, as the Registry, GameScribeTest, Messages and Login tests do.
    /// </summary>
    static Player Start(PlayerOptions o) { return new Player(o).Start(); }

    static Player StartScene(PlayerOptions o, string scene) { return new Player(o).StartScene(scene); }

    static JsonElement[] Records(Player p) { return p.Services.Records.Select(r => JsonDocument.Parse(r).RootElement).ToArray(); }
    static int[] Codes(Player p) { return Records(p).Select(r => r.GetProperty("code").GetInt32()).ToArray(); }
    static string[] Values(JsonElement r) { return r.GetProperty("values").EnumerateArray().Select(v => v.ToString()).ToArray(); }
    /// <summary>
    /// Takes the newest record with that code. Last throws InvalidOperationException when no record
    /// has the code, which fails the test.
    /// </summary>
    static JsonElement Record(Player p, int code) { return Records(p).Last(r => r.GetProperty("code").GetInt32() == code); }

    [Fact]
    public void StandaloneStart_ShowsMenu_LogsStartRecords_SendsGameStart()
    {
        using (Player p = Start(Options()))
        {
            Assert.True(p.Master.MenuShown);
            // A standalone start logs exactly these three codes, in this order, before anything is
            // chosen.
            Assert.Equal(new[] { GScode.START_GAME, GScode.GAMESCRIBE_CREATED, GScode.SETTINGS }, Codes(p));
            JsonElement settings = Record(p, GScode.SETTINGS);
            // The SETTINGS values are user, role and context. Standalone, with no profile, the
            // last two are "na" and "standAlone".
            Assert.Equal(new[] { settings.GetProperty("user").GetString(), "na", "standAlone" }, Values(settings));
            Assert.Equal(new[] { "statSims", "v1p0" }, Values(Record(p, GScode.START_GAME)));
            Assert.Equal(new[] { "DREAM gameStart" }, p.Page.Shown);
        }
    }

    [Fact]
    public void PageStart_LoadsTheProfilesSim_LogsUnderLtiUser_DropsMask()
    {
        var o = Options();
        o.InPage = true;
        o.Profile = Profile;
        using (Player p = Start(o))
        {
            // With a profile answered inside the page, the engine reports the JS environment.
            Assert.Equal(CSLEngine.Environment.JS, p.Master.Engine.Env);
            Assert.Equal(Sim, p.Master.Director.currentSimTag);
            // The start records too carry the profile's user, with the "lti_" prefix.
            Assert.All(Records(p), r => Assert.Equal("lti_u7", r.GetProperty("user").GetString()));
            Assert.Equal(new[] { Sim }, Values(Record(p, GScode.LOAD_LOCALE)));
            Assert.Equal(new[] { "lti_u7", "Learner", "course1" }, Values(Record(p, GScode.SETTINGS)));
            // The page hears join first, then gameStart, and dropMask only once the profile's sim
            // is open.
            Assert.Equal(new[] { "cslEngine join", "DREAM gameStart", "cslEngine dropMask" }, p.Page.Shown);
            // The sim is opened straight from the profile, so the navigation canvas stays hidden.
            Assert.False(p.Master.NavCanvas.activeSelf);
        }
    }

    [Fact]
    public void PageStart_WithNoAnswer_TakesThePhpDefaultsAfterFiveSeconds()
    {
        var o = Options();
        o.InPage = true;
        using (Player p = Start(o))
        {
            // At 3.8 s with no profile answer the engine is still waiting: no environment is set
            // and nothing is logged.
            p.Seconds(3.8f);
            Assert.Equal(CSLEngine.Environment.NONE, p.Master.Engine.Env);
            Assert.Empty(p.Services.Records);
            // Another 0.5 s (4.3 s in all) is enough for the fallback to the PHP environment with
            // defaultUser and the menu.
            p.Seconds(0.5f);
            Assert.Equal(CSLEngine.Environment.PHP, p.Master.Engine.Env);
            Assert.Equal("defaultUser", p.Master.Engine.profile.userID);
            Assert.True(p.Master.MenuShown);
            Assert.Equal(new[] { GScode.START_GAME, GScode.GAMESCRIBE_CREATED, GScode.SETTINGS }, Codes(p));
        }
    }

    [Fact]
    public void PageCloseRequests_AreEachAnsweredWithClosed()
    {
        using (Player p = Start(Options()))
        {
            // Each close request gets its own "closed" answer; a repeated request is not ignored.
            p.Page.CloseRequest();
            p.Page.CloseRequest();
            Assert.Equal(new[] { "DREAM gameStart", "DREAM closed", "DREAM closed" }, p.Page.Shown);
        }
    }

    [Fact]
    public void ChoosingSims_SwapsTheLocale_MovesTheCamera_LogsLoads_HidesAndShowsTheMenu()
    {
        using (Player p = Start(Options()))
        {
            p.Choose(Sim);
            Assert.Equal(Sim, p.Master.Director.currentSimTag);
            Assert.False(p.Master.MenuShown);
            SimDirector sim = UnityEngine.Object.FindObjectOfType<SimDirector>();
            // The master camera takes the sim camera's position, and the sim's own camera is
            // switched off, as the next assert shows.
            Assert.Equal(sim.simCamera.transform.position, p.Master.Camera.transform.position);
            // (0, 0, -10) is where the master camera starts, so this proves it really moved.
            Assert.NotEqual(new Vector3(0, 0, -10), p.Master.Camera.transform.position);
            Assert.False(sim.simCamera.gameObject.activeSelf);

            p.Do("click:OpenNavigationButton");
            Assert.True(p.Master.MenuShown);
            p.Do("set:SimNavDropDown=" + Sim2);
            Assert.Equal(Sim2, p.Master.Director.currentSimTag);
            // Choosing a second sim unloads the first, leaving a single SimDirector.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<SimDirector>());
            // Each choice logs one LOAD_LOCALE whose only value is the chosen tag, in the order
            // chosen.
            Assert.Equal(new[] { new[] { Sim }, new[] { Sim2 } },
                Records(p).Where(r => r.GetProperty("code").GetInt32() == GScode.LOAD_LOCALE).Select(Values).ToArray());

            // The toggle button flips the menu each time it is clicked.
            p.Do("click:NavigationToggleButton");
            Assert.False(p.Master.MenuShown);
            p.Do("click:NavigationToggleButton");
            Assert.True(p.Master.MenuShown);
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void OpenedFromAnotherApp_DeepLinkAndOpenLocale_LoadTheSim_SetTheUserId()
    {
        var o = Options();
        // The deep link carries the sim tag in simName and the user in userID.
        o.DeepLink = "statsims://open?simName=" + Sim + "&userID=u42";
        using (Player p = Start(o))
        {
            p.Settle();
            Assert.Equal(Sim, p.Master.Director.currentSimTag);
            Assert.Equal("u42", p.Master.Director.userID);
            // A registration is recorded as key|mode|user. The deep link's user is registered in
            // trace mode.
            Assert.Equal(new[] { "statSims|trace|u42" }, p.Services.Registrations);
            Assert.All(Records(p), r => Assert.Equal("u42", r.GetProperty("user").GetString()));   // the session is logged under it too
            Assert.False(p.Master.MenuShown);

            // OpenLocale takes "tag-user" in one string. Here it opens Sim2 for user u43, which
            // lands on the native bridge's UserID.
            p.Find("MasterDirector").SendMessage("OpenLocale", Sim2 + "-u43");
            p.Settle();
            Assert.Equal(Sim2, p.Master.Director.currentSimTag);
            Assert.Equal("u43", p.Master.Native.UserID);
            // openedFromOtherApp stays set after the second open.
            Assert.True(p.Master.Director.openedFromOtherApp);
        }
    }

    [Fact]
    public void Tooltips_OpenOnTheFirstVisit_NextShowsKOfN_TheVisitIsRememberedNextRun()
    {
        // One folder serves both runs, so the second sees what the first saved.
        string data = NewFolder();
        using (Player p = Start(Options(data)))
        {
            p.Choose(Sim);
            // On a first visit the tooltips open with the toggle on and the counter at "1 of 2".
            Assert.True(p.Find<Toggle>("TooltipToggle").isOn);
            Assert.Equal("1 of 2", p.Find<TextMeshProUGUI>("TooltipCountText").text);
            Assert.Equal(1f, p.Find<CanvasGroup>("Tooltip1").alpha);
            // StartTooltips (DiceTooltipManager on the dice bus): the other panel hidden, the first one bobbing.
            Assert.False(p.Find("Tooltip2").activeSelf);
            Assert.True(LeanTween.isTweening(p.Find("Tooltip1")));

            p.Do("click:NextTooltipButton");
            Assert.Equal("2 of 2", p.Find<TextMeshProUGUI>("TooltipCountText").text);
            Assert.False(p.Find("Tooltip1").activeSelf);
            Assert.Equal(1f, p.Find<CanvasGroup>("Tooltip2").alpha);
            // Reaching the last tooltip marks the sim as visited in the learner data.
            Assert.True(p.Master.Learner.tooltipViewTracker[Sim]);
        }
        // Disposing the first Player saved learnerData.dat with the visited tag in it.
        Assert.Contains(Sim, File.ReadAllText(Path.Combine(data, "learnerData.dat")));
        using (Player p = Start(Options(data)))
        {
            p.Choose(Sim);
            Assert.True(p.Master.Learner.tooltipViewTracker[Sim]);
            // On the second run the remembered visit keeps the tooltips closed and the counter
            // empty.
            Assert.False(p.Find<Toggle>("TooltipToggle").isOn);
            Assert.Equal("", p.Find<TextMeshProUGUI>("TooltipCountText").text);
        }
        Assert.DoesNotContain("learnerDataJson", File.ReadAllText(Path.Combine(data, "learnerData.dat")));   // no save nests the one before
    }

    [Fact]
    public void ThemeKeys_RecolourTheRegisteredTextsAndPanels()
    {
        using (Player p = Start(Options()))
        {
            p.Choose(Sim);
            // In each theme, index 0 is text, 1 the navigation background, 2 images registered as
            // BACKGROUND and 3 the sim buttons, as the asserts below check.
            ThemeManager themes = p.Master.Themes;
            // What a sim's LocalThemeManager listens to: "SetTheme", raised once the theme is current.
            var raised = new System.Collections.Generic.List<System.Collections.Generic.List<Color>>();
            // The listener stores currentTheme as it is at raise time. That is why Assert.Same can
            // later show it is the same list object as Theme1–3.
            CLTEventManager.StartListening("SetTheme", () => raised.Add(themes.currentTheme));
            // The keys go 2, 3, then 1, so every press changes the colours and the run ends back
            // on Theme1.
            foreach (var (key, theme) in new[] { (KeyCode.Alpha2, themes.Theme2), (KeyCode.Alpha3, themes.Theme3), (KeyCode.Alpha1, themes.Theme1) })
            {
                p.Key(key);
                Assert.Equal(theme[0], p.Find(Sim2).transform.Find("Label").GetComponent<TextMeshProUGUI>().color);
                Assert.Equal(theme[0], p.Find("NavigationToggleButton").transform.Find("Label").GetComponent<TextMeshProUGUI>().color);
                Assert.Equal(theme[1], p.Find<Image>("NavigationBackground").color);
                Assert.Equal(theme[3], p.Find<Image>(Sim2).color);
                Assert.Equal(theme[2], p.Find("OpenNavigationButton").transform.Find("Background").GetComponent<Image>().color);   // registered as BACKGROUND
                Assert.Equal(theme[0], p.Find<TextMeshProUGUI>("RolledValueText").color);   // the open sim's LocalThemeManager
                Assert.Same(theme, raised.Last());
            }
            // Three presses raise "SetTheme" exactly three times.
            Assert.Equal(3, raised.Count);
            Assert.Empty(p.Errors);
        }
    }

    [Fact]
    public void MovingASlider_LogsMoveSlider()
    {
        using (Player p = Start(Options()))
        {
            p.Choose(SliderSim);
            // Setting the sample-size slider to 20 must log a MOVE_SLIDER record written under the
            // sim's tag.
            p.Do("set:SampleSizeSlider=20");
            JsonElement r = Record(p, GScode.MOVE_SLIDER);
            Assert.Equal(SliderSim, r.GetProperty("writer").GetString());
            // The first value is the slider's name, and the remaining values must be 10, 20 and 1,
            // read as numbers.
            Assert.Equal(new[] { 10.0, 20.0, 1.0 }, r.GetProperty("values").EnumerateArray().Skip(1).Select(v => v.GetDouble()));
            Assert.Equal("SampleSizeSlider", Values(r)[0]);
        }
    }

    [Fact]
    public void ConnectorQueue_SendsInOrder_KeepsTheUnsentTail_SavesItOnQuit_ReloadsIt()
    {
        // The first URL is one the harness accepts and the second one it fails, so "b" blocks the
        // queue.
        string data = NewFolder(), good = "http://records.example/development/lasttext/api.php", bad = "http://localhost/nothing/here.php";
        using (Player p = Start(Options(data)))
        {
            var connector = UnityEngine.Object.FindObjectOfType<GameScribeConnector>();
            connector.recordData("a", good);
            connector.recordData("b", bad);
            connector.recordData("c", good);
            // The S key starts sending the queued records.
            p.Key(KeyCode.S);
            p.Settle();
            // "a" went out. "b" failed and stays at the head with "c" still behind it, so sending
            // stops at the first failure and keeps the order.
            Assert.Equal("a", p.Services.Records.Last());
            Assert.Equal(new[] { "b", "c" }, connector.gsDObjs.Select(d => d.dataToRecord));
        }   // the player quits the app as it ends
        using (Player p = Start(Options(data)))
        {
            var connector = UnityEngine.Object.FindObjectOfType<GameScribeConnector>();
            // The next run reloads the saved tail first, still in order and with each record's
            // URL.
            Assert.Equal(new[] { "b", "c" }, connector.gsDObjs.Take(2).Select(d => d.dataToRecord));
            Assert.Equal(bad, connector.gsDObjs[0].URL);
            // The new run's start records queue behind the reloaded ones, so none are sent yet.
            Assert.Empty(p.Services.Records);   // the start records wait behind the unsent ones
        }
    }

    [Fact]
    public void ConnectorQueue_ASecondSendWaitsForTheFirst()
    {
        using (Player p = Start(Options()))
        {
            var connector = UnityEngine.Object.FindObjectOfType<GameScribeConnector>();
            foreach (string d in new[] { "a", "b", "c", "d" }) connector.recordData(d, "http://records.example/development/lasttext/api.php");
            p.Key(KeyCode.S);
            // A second S while a send is still out must not send anything twice.
            p.Key(KeyCode.S);   // while the first send is still out
            p.Settle();
            // Only the one-character test records are kept, which leaves out the JSON start
            // records. Each of the four arrives once, in queue order.
            Assert.Equal(new[] { "a", "b", "c", "d" }, p.Services.Records.Where(r => r.Length == 1));
            Assert.Empty(connector.gsDObjs);
        }
    }

    [Fact]
    public void GuidAndUniqueId_AreMadeOnceAndKept()
    {
        string data = NewFolder(), guid, id;
        using (Player p = StartScene(Options(data), "Registry"))
        {
            guid = p.Find<GUIDChecker>("GUIDChecker").GUID;
            // The GUID is a well-formed GUID string, and the unique ID starts with "English-".
            Assert.True(Guid.TryParse(guid, out _));
            id = UniqueIDGenerator.GetUniqueID();
            Assert.StartsWith("English-", id);
        }
        using (Player p = StartScene(Options(data), "Registry"))
        {
            // The second run in the same data folder reads back the same GUID and unique ID rather
            // than making new ones.
            Assert.Equal(guid, p.Find<GUIDChecker>("GUIDChecker").GUID);
            Assert.Equal(id, UniqueIDGenerator.GetUniqueID());
        }
    }

    [Fact]
    public void TestCallManager_RegisterTraceAndStrict_LaunchAndShowTheJotButtons()
    {
        using (Player p = StartScene(Options(), "GameScribeTest"))
        {
            Assert.False(p.Find("Jot1Button").activeSelf);
            // The jot buttons stay hidden until Register is clicked.
            p.Do("click:RegisterButton");
            Assert.True(p.Find("Jot1Button").activeSelf && p.Find("Jot2Button").activeSelf && p.Find("Jot3Button").activeSelf);
            // The waits give each jot time to be sent. Only records whose writer starts with "jot"
            // are compared, in the order clicked.
            p.Do("wait:2"); p.Do("click:Jot1Button"); p.Do("click:Jot3Button"); p.Do("wait:3");
            Assert.Equal(new[] { "jot1", "jot3" }, p.Services.Records.Select(r => JsonDocument.Parse(r).RootElement.GetProperty("writer").GetString()).Where(w => w.StartsWith("jot")));
            p.Do("click:RegisterStrictButton");
            // Trace, then strict, each with the game key and an empty user.
            Assert.Equal(new[] { "YOUR_GAME_KEY|trace|", "YOUR_GAME_KEY|strict|" }, p.Services.Registrations);
        }
    }

    [Fact]
    public void MessengerSignal_ShowsAMessageContainerOverItsTarget_AndRemovesIt()
    {
        using (Player p = StartScene(Options(), "Messages"))
        {
            // The first "takeSample" signal shows nothing. The second shows the box, and the
            // fourth has hidden it again.
            Messenger.Msg.signal("takeSample");
            Assert.Null(GameObject.Find("MessageText"));
            Messenger.Msg.signal("takeSample");
            MessageContainer box = GameObject.Find("MessageText").GetComponentInParent<MessageContainer>();
            Assert.Equal("CLTTooltipCanvas", box.transform.parent.name);
            Assert.StartsWith("Click and hold to take sample", box.messageText.text);
            RectTransform target = (RectTransform)p.Find("PopulationLabel").transform;
            Assert.Equal(target.position, box.messageHighlighter.position);
            // The highlighter sits on the target and is 10 units wider and taller than it.
            Assert.Equal(target.sizeDelta + new Vector2(10, 10), box.messageHighlighter.sizeDelta);
            Assert.Equal(new Vector2(0f, 1f), box.messagePanel.pivot);   // target upper left
            Messenger.Msg.signal("takeSample");
            Messenger.Msg.signal("takeSample");
            Assert.False(box.gameObject.activeSelf);
        }
    }

    [Fact]
    public void Login_TabMovesTheSelectionToTheNextInputField()
    {
        using (Player p = StartScene(Options(), "Login"))
        {
            // Tab moves the selection from UserName to Password and then to ClassCode, and the
            // field it lands on is focused.
            p.Do("click:UserName");
            Assert.Equal("UserName", EventSystem.current.currentSelectedGameObject.name);
            p.Do("key:Tab");
            Assert.Equal("Password", EventSystem.current.currentSelectedGameObject.name);
            Assert.True(p.Find<InputField>("Password").isFocused);
            p.Do("key:Tab");
            Assert.Equal("ClassCode", EventSystem.current.currentSelectedGameObject.name);
        }
    }

    [Fact]
    public void UnknownSimTagFromThePage_LoadsNothing_IsLogged_TheAppRunsOn()
    {
        var o = Options();
        o.InPage = true;
        // Only the sim tag is changed, to one no sim has.
        o.Profile = Profile.Replace(Sim, "stat_nothing");
        using (Player p = Start(o))
        {
            // The failed lookup is reported as a KeyNotFoundException, but the sim tag stays
            // "none". The start records are still logged and the page still gets its answers.
            Assert.Contains(p.Errors, e => e.Contains("KeyNotFoundException"));
            Assert.Equal("none", p.Master.Director.currentSimTag);
            Assert.Equal(new[] { GScode.START_GAME, GScode.GAMESCRIBE_CREATED, GScode.SETTINGS }, Codes(p));
            p.Page.CloseRequest();
            Assert.Equal("DREAM closed", p.Page.Shown.Last());
        }
    }

    [Fact]
    public void ProfileWithoutGameScribeMode_LogsNothing()
    {
        var o = Options();
        o.InPage = true;
        // This profile has only a user and a sim tag. The sim opens, but nothing is registered or
        // logged.
        o.Profile = "{\"user_id\":\"u7\",\"custom_simulation_tag\":\"stat_dice\"}";
        using (Player p = Start(o))
        {
            Assert.Equal(Sim, p.Master.Director.currentSimTag);
            Assert.Empty(p.Services.Registrations);
            Assert.Empty(p.Services.Records);
        }
    }
}
