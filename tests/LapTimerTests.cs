/*
 * Checks the lap timer's roll-over: after 65.95 s of host time it reads 1 minute, 5 seconds and 9
 * tenths, stored as "01,05,9", with "01:" on the minute label.
 */
using UnityEngine;
using Xunit;

public class LapTimerTests
{
    [Fact]
    public void TenTenthsMakeASecondAndSixtySecondsAMinute()
    {
        using (TestGame game = new TestGame())
        {
            EngineHost.Open("Menu");
            GameObject timer = GameScenes.Make("LapTimer", null, typeof(LapTimeManager));
            foreach (string text in new[] { "MinLapTime", "SecLapTime", "MilSecLapTime" })
            {
                GameScenes.Make(text, timer.transform, typeof(UnityEngine.UI.Text));
            }
            EngineHost.Run(65.95f);

            Assert.Equal("01,05,9", LapTimeManager.getPlayerTimeString());
            Assert.Equal("01:", GameObject.Find("MinLapTime").GetComponent<UnityEngine.UI.Text>().text);
        }
    }
}
