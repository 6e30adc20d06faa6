/*
 * xUnit checks of the menu flow: car selection with its star locks and saved choice, then the
 * route from level selection through car selection into Track1 and back out through the race-over
 * buttons. Clicks go through TestGame.Click. A frame or a short run follows each scene change
 * before the active scene is read.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FlowTests
{
    [Fact]
    public void CarSelectionShowsLocksAndSavesTheChoice()
    {
        using (TestGame game = new TestGame())
        {
            // Three stars on Track1 unlock Car2 but not Car3, which needs 6, as the labels "3/3"
            // and "3/6" show.
            new dbManager().updateStars("Track1", 3);
            EngineHost.Open("CarSelection");
            EngineHost.Frame();
            Transform display = TestGame.Find("CarDisplay").transform;
            Assert.True(display.Find("Car1").gameObject.activeSelf);
            Assert.False(display.Find("Car2").gameObject.activeSelf);
            Assert.Null(TestGame.Find("starsNeeded"));

            // Two Next clicks move from Car1 to Car3. Car3 is locked, so Select and Next are both
            // expected to be disabled there.
            TestGame.Click("NextB");
            TestGame.Click("NextB");
            Assert.True(display.Find("Car3").gameObject.activeSelf);
            Assert.NotNull(TestGame.Find("imgLock"));
            Assert.Equal("3/6", TestGame.Find("starsNeeded").GetComponent<Text>().text);
            Assert.False(TestGame.Find("SelectB").GetComponent<Button>().interactable);
            Assert.False(TestGame.Find("NextB").GetComponent<Button>().interactable);

            TestGame.Click("PreviousB");
            Assert.Null(TestGame.Find("imgLock"));
            Assert.Equal("3/3", TestGame.Find("starsNeeded").GetComponent<Text>().text);
            // The choice is read back through a new dbManager, so it must be saved and not only
            // held by the scene.
            TestGame.Click("SelectB");
            Assert.Equal("Car2", new dbManager().getSelectedCar().carId);

            TestGame.Click("StartB");
            EngineHost.Frame();
            Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void TheChosenTrackLoadsAndTheRaceOverButtonsLeaveIt()
    {
        using (TestGame game = new TestGame())
        {
            EngineHost.Open("SelectLevel");
            TestGame.Click("Track1B");
            EngineHost.Frame();
            Assert.Equal("CarSelection", SceneManager.GetActiveScene().name);
            EngineHost.Frame();
            TestGame.Click("StartB");
            // Start goes through Loading, as the first test shows, and Track1 is active after 0.05
            // s.
            EngineHost.Run(0.05f);
            Assert.Equal("Track1", SceneManager.GetActiveScene().name);

            EngineHost.Frame();
            // Three player laps end the race. Restart reloads Track1 with the lap counter back at
            // "1/3", and Continue returns to SelectLevel.
            TestGame.PlayerLaps(3);
            TestGame.Click("RestartB");
            EngineHost.Run(0.075f);
            Assert.Equal("Track1", SceneManager.GetActiveScene().name);
            Assert.Equal("1/3", TestGame.Find("lapTextUi").GetComponent<Text>().text);

            TestGame.PlayerLaps(3);
            TestGame.Click("ContinueB");
            EngineHost.Frame();
            Assert.Equal("SelectLevel", SceneManager.GetActiveScene().name);
        }
    }
}
