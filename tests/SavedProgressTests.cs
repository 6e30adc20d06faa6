/*
 * Checks that car choice, stars, rank and lap times written through separate dbManager instances
 * are read back by a later one inside a TestGame. Also checks that time text splits into three
 * numbers.
 */
using UnityEngine;
using Xunit;

public class SavedProgressTests
{
    [Fact]
    public void ProgressPersistsThroughFreshInstances()
    {
        using (TestGame game = new TestGame())
        {
            Assert.Equal("Car1", new dbManager().getSelectedCar().carId);
            // Each call uses a new instance, so the later reads pass only if every change was
            // saved outside the object.
            new dbManager().selectCar("Car2");
            new dbManager().updateStars("Track1", 2);
            new dbManager().updateRank("Track1", 1);
            new dbManager().updatePlayerTime("Track1", "00,14,7");

            dbManager db = new dbManager();
            Assert.Equal("Car2", db.getSelectedCar().carId);
            // Selection is stored as the text "false", not a bool.
            Assert.Equal("false", db.getCarByID("Car1").isSelected);
            Assert.Equal(3, db.getCarByID("Car2").carStars);
            Assert.Equal(2, db.getTotalScore());
            TrackClass track = db.getTrackDataByID("Track1");
            Assert.Equal(1, track.rank);
            Assert.Equal("00,14,7", track.playertime);
            // The best time stays unchanged even after the player's faster time is recorded.
            Assert.Equal("00,30,0", track.besttime);
        }
    }

    [Fact]
    public void TimeTextSplitsIntoThreeNumbersOrNull()
    {
        TrackClass track = new TrackClass();
        Assert.Equal(new[] { 1, 5, 3 }, track.getTimeIntSplited("01,05,3"));
        Assert.Null(track.getTimeIntSplited("none"));
        // One non-numeric part makes the whole result null.
        Assert.Null(track.getTimeIntSplited("01,xx,3"));
    }
}
