using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Melsatra;
using Melsatra.ISOMap.MiniJSON;
using RED.Models;
using RED.Service;
using UnityEngine;
using Xunit;

public class DataLayerTests
{
    class Runner : MonoBehaviour
    {
        public bool Done;

        public IEnumerator Preload(UserService userService)
        {
            yield return StartCoroutine(userService.PreloadAsync());
            Done = true;
        }
    }

    // Joins the database and UserService as GameManager.Awake, RegisterDatabase and PreloadService do.
    static UserService StartGame(out REDSQLiteDatabaseService database)
    {
        if (!ApplicationDetails.Has(ApplicationSkin.Default))
        {
            ApplicationDetails.Add(ApplicationSkin.Default, MainScene.Details()[0]);
        }
        ApplicationDetails.CurrentSkin = ApplicationSkin.Default;
        var db = new REDSQLiteDatabaseService();
        db.Connected += () =>
        {
            db.Upgrade(ApplicationDetails.GetApplicationVersion(Common.GetAppVersion()));
            Common.SaveAppVersion(REDApplicationDetails.CurrentDetails.ApplicationVersion);
        };
        db.Init("user.gamedata", "app.gamedata");
        var userService = new UserService();
        userService.Init(db);
        var runner = new GameObject("GameManager").AddComponent<Runner>();
        runner.StartCoroutine(runner.Preload(userService));
        Assert.True(Engine.RunUntil(() => runner.Done));
        if (userService.NeedCreateUser())
        {
            userService.CreateUser(userService.GetTranslatedText("UI_MainMenu_DefaultCityName"));
        }
        if (userService.NeedCreateUserStat())
        {
            userService.CreateUserStat();
        }
        database = db;
        return userService;
    }

    // The city as the backup stores it: city state, map cells and advisers.
    static string CitySnapshot(UserService userService)
    {
        return userService.UserCityState.GenerateCityStateJson()
            + string.Concat(userService.UserMapGridObjects.Values.Select(o => o.ToJson() + o.Tier))
            + string.Concat(new[] { 1, 2, 3 }.Select(t => userService.GetUserMapCharacter(t).ToJson()));
    }

    static void AnswerAndCheck(UserService userService, DecisionData data, string answer)
    {
        var city = userService.UserCityState;
        long treasury = city.Treasury, carbon = city.CarbonEmission;
        float growth = city.Growth;
        userService.AnswerDecision(data, answer, false);
        var effects = (answer == "OK" ? data.YesResultEffects : data.NoResultEffects).Values.ToDictionary(e => e.EffectType);
        Assert.Equal(3, effects.Count);
        long cost = answer == "OK" ? data.YesTreasuryCost : 0;
        Assert.Equal(treasury - cost + effects["Treasury"].AmountLong, city.Treasury);
        Assert.Equal(carbon + effects["Carbon"].AmountLong, city.CarbonEmission);
        Assert.Equal(growth + effects["Growth"].AmountFloat, city.Growth, 5);
        Assert.Equal(effects["Carbon"].EffectDirection == "Positive", effects["Carbon"].AmountLong < 0);
    }

    [Fact]
    public void NewPlayerPlaysBuildsSavesAndResumesAfterRestart()
    {
        TestData.NewDataFolder();
        var userService = StartGame(out var db);
        Assert.False(userService.NeedCreateUser());
        Assert.NotEqual("", userService.GetUserData().GetName());
        Assert.Equal(userService.GeneralConfig.BaseGem, userService.GetUserData().GetGem());

        userService.StartNewGame();
        Assert.Contains(userService.UserMapGridObjects.Values, o => o.ObjectType == MapObjectType.Prop);
        Assert.True(userService.UserMapGridObjects.Values.Count(o => o.Tier > 0) >= 16);
        Assert.Equal(userService.GeneralConfig.BasePopulation, userService.UserCityState.Population);
        Assert.Equal(userService.GeneralConfig.BaseTreasury, userService.UserCityState.Treasury);
        Assert.All(new[] { 1, 2, 3 }, t => Assert.Equal(t, userService.GetUserMapCharacter(t).Character.CharacterTypeId));

        // Until the Decision tutorial step is done every adviser asks from group 1.
        var first = userService.GenerateDecision(CharacterType.CitizenId);
        Assert.Equal(1, userService.GetDecision(first.DecisionId).GroupId);
        AnswerAndCheck(userService, first, "OK");
        userService.SetTutorialFlag(TutorialFlag.Decision);
        var second = userService.GenerateDecision(CharacterType.ScientistId);
        Assert.Equal(CharacterType.ScientistId, userService.GetDecision(second.DecisionId).CharacterTypeId);
        AnswerAndCheck(userService, second, "NO");
        Assert.Equal(2, userService.GetDecisionsMadeCount());

        var candidate = userService.NextEcoCandidate;
        userService.UserCityState.Treasury -= candidate.TreasuryCost;
        userService.BuildStructure(true);
        Assert.Single(userService.UserMapGridObjects.Values, o => o.ObjectType == MapObjectType.Structure
            && o.ObjectId == candidate.UserMapStructure.Structure.StructureId && o.Tier > 0);

        string city = CitySnapshot(userService);
        userService.SaveSnapshot();
        userService.CommitSave();
        db.Disconnect();

        // A restart: same data folder, new engine scene, database and service.
        Engine.Reset();
        var resumed = StartGame(out db);
        Assert.Equal(userService.GetUserData().GetName(), resumed.GetUserData().GetName());
        Assert.True(resumed.HasGameBackup);
        Assert.True(resumed.LoadSnapshot());
        Assert.Equal(city, CitySnapshot(resumed));
        Assert.Equal(2, resumed.GetDecisionsMadeCount());
        resumed.BuildStructure(false);
        Assert.Equal(2, resumed.UserMapGridObjects.Values.Count(o => o.ObjectType == MapObjectType.Structure));
        Assert.Empty(Engine.Errors);
        db.Disconnect();
    }

    [Fact]
    public void SavedRowsOutliveReconnectAndUpgradeWhileContentIsRebuilt()
    {
        TestData.NewDataFolder();
        var userService = StartGame(out var db);
        userService.SetCityName("Saved City");
        userService.GainGem(7);
        // CloudSaveProcess closes the files (committing pending saves) and opens them again.
        userService.CloudSaveProcess(() => { });
        Assert.True(db.IsConnected);

        db.Connection.Execute("UPDATE general_config SET base_gem = ?", 999);
        db.Upgrade(ApplicationDetails.GetApplicationVersion(REDApplicationDetails.CurrentDetails.ApplicationVersion));
        Assert.Equal(999, db.Connection.Table<GeneralConfig>().First().BaseGem);
        db.Upgrade(new List<int> { 0, 9 });
        Assert.NotEqual(999, db.Connection.Table<GeneralConfig>().First().BaseGem);

        var user = db.Connection.Table<UserData>().Single();
        Assert.Equal("Saved City", user.Name);
        Assert.Equal(userService.GeneralConfig.BaseGem + 7, user.Gem);
        Assert.True(user.UserId > 0);
        Assert.Single(db.Connection.Table<UserStat>());
        db.Disconnect();
    }

    [Fact]
    public void TranslationRowsWithNullColumnsAreSkipped()
    {
        TestData.NewDataFolder();
        var userService = StartGame(out var db);
        db.Connection.Execute("INSERT INTO translation_text (key, eng, s_chi, t_chi) VALUES (?, ?, NULL, NULL)", "Test_Key", "Text");
        userService.SetLanguage("CH");
        Assert.Equal("", userService.GetTranslatedText("Test_Key"));
        userService.SetLanguage("ENG");
        Assert.Equal("Text", userService.GetTranslatedText("Test_Key"));
        db.Disconnect();
    }

    [Fact]
    public void JsonRoundTripsMapAndCityStateShapes()
    {
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var cell = new Dictionary<string, object> { { "id", 7 }, { "rty", null }, { "name", "a \"b\"\n\u00e9" } };
            string json = Json.Serialize(new Dictionary<string, object>
            {
                { "pop", 1234567890123L }, { "growth", 0.015f }, { "time", 2.5 }, { "es", true },
                { "list", new List<int> { 1, 2 } }, { "rarity", new List<string> { "Epic" } }, { "cell", Json.Serialize(cell) },
            });
            var o = (Dictionary<string, object>)Json.Deserialize(json);
            Assert.Equal(1234567890123L, o["pop"]);
            Assert.Equal(0.015f, float.Parse(o["growth"].ToString()));
            Assert.Equal(2.5, o["time"]);
            Assert.Equal(true, o["es"]);
            Assert.Equal(new List<object> { 1L, 2L }, o["list"]);
            Assert.Equal(new List<object> { "Epic" }, o["rarity"]);
            var cellBack = (Dictionary<string, object>)Json.Deserialize(o["cell"].ToString());
            Assert.Equal(7L, cellBack["id"]);
            Assert.Null(cellBack["rty"]);
            Assert.Equal(cell["name"], cellBack["name"]);
            Assert.Null(Json.Deserialize("{\"a\":"));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void SubscriptionFiresOnEveryNotificationUntilDisposed()
    {
        var map = new UserService();
        int calls = 0;
        Action handler = () => calls++;
        IDisposable subscription = PropertyWeakSubscription.Subscribe(map, () => map.TriggerMapChange, handler);
        map.TriggerMapChange = true;
        map.TriggerMapChange = true;
        map.TriggerHighScoreMapChange = true;
        Assert.Equal(2, calls);
        subscription.Dispose();
        map.TriggerMapChange = true;
        Assert.Equal(2, calls);
    }
}
