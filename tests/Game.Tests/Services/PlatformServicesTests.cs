using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Analytics, crash reporting and localization.
    public class PlatformServicesTests
    {
        [Fact]
        public void AnalyticsEventsOfTheStartReachTheEventsServer()
        {
            GameRun.Boot();
            string device = SystemInfo.deviceUniqueIdentifier;
            var events = GameRun.Server.State.AnalyticsEvents;
            System.Func<bool> arrived = () =>
            {
                lock (GameRun.Server.State.Sync)
                    return events.Any(e => (string)e["event_name"] == "500_StartBC" && (string)e["device_uuid"] == device);
            };
            Assert.True(EngineHost.RunUntil(arrived, 1800));
        }

        [Fact]
        public void AnalyticsCacheIsSavedInThePlayersSaveFolder()
        {
            string folder = GameRun.Boot();
            EngineHost.Pause(true);
            EngineHost.RunFrames(2);
            EngineHost.Pause(false);
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(folder, "LorveVio", "cache.json")));
        }

        class RecordingBridge : IAnalyticsBridge
        {
            public readonly List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();
            public void startSession() { }
            public void endSession() { }
            public void logEvent(string eventName, bool isTimed) { }
            public void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed, bool isDynamic = false)
            {
                Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, new Dictionary<string, string>(parameters)));
            }
            public void endTimedEvent(string eventName) { }
            public void endTimedEvent(string eventName, Dictionary<string, string> parameters) { }
        }

        // DCAnalytics.cs:48 always said the retry came from the map screen.
        [Fact]
        public void ARetryFromTheLoseScreenLogsThatScreen()
        {
            BoardPlay.StartLevel(1);
            BoardPlay.Scene.CheatTakeMeDownToOne();
            BoardPlay.PlayOneMove();
            Assert.True(BoardPlay.RunUntilShown("Pre-Roulette Screen"));
            Host.Scenes.Run(90);
            Host.Commands.Click("Pre-Roulette Screen", "CloseButtonAction");
            Assert.True(BoardPlay.RunUntilShown("LoseScreen"));
            var bridge = new RecordingBridge();
            AnalyticsCenter.getInstance().addAnalyticsBridge(bridge);

            GameRun.Click("LoseScreen", "OnReplay");

            var retry = Assert.Single(bridge.Events, e => e.Key == "002_RetryLevel");
            Assert.Equal("LevelEndScreen", retry.Value["FromScreen"]);
        }

        [Fact]
        public void CrashReportingSendsLoggedExceptionsOnlyWhenSwitchedOnInTheEditor()
        {
            GameRun.Fresh();
            var reports = new List<string>();
            EngineHost.LogSink = (type, text) => { if (text.StartsWith("[Raygun stand-in]")) reports.Add(text); };

            new GameObject("off").AddComponent<RaygunExceptionHandler>();
            EngineHost.RunFrames(2);
            Debug.LogException(new System.InvalidOperationException("first"));
            Assert.Empty(reports);

            var on = new GameObject("on").AddComponent<RaygunExceptionHandler>();
            on.WorkInEditor = true;
            on.ApplicationVersion = "2.08.03";
            EngineHost.RunFrames(2);
            Debug.LogException(new System.InvalidOperationException("second"));
            string report = Assert.Single(reports);
            Assert.Contains("(2.08.03)", report);
            Assert.Contains("second", report);
        }

        [Fact]
        public void LocalizationGivesTheLanguagesTextOrTheKeyItself()
        {
            GameRun.Fresh();
            var sample = new GameObject("Localization").AddComponent<SampleLocalization>();
            EngineHost.RunFrames(1);
            sample.Initialize();
            sample.LocalizeThis = "LEVEL_COMPLETE";
            Assert.Equal("Level complete!", sample.GetLocalization());
            sample.LocalizeThis = "NO_SUCH_TEXT";
            Assert.Equal("NO_SUCH_TEXT", sample.GetLocalization());
        }
    }
}
