/*
 * Drives a running game through the shared test host with text commands passed to Do, then checks
 * screen text, game objects and game data to pin down gameplay rules. Each test first starts a
 * career or a free ride. Between sub-cases, RestartLevel brings back a fresh attempt so that an
 * explosion from one case does not carry into the next.
 */
using Assets.Source.Masters;
using UnityEngine;
using Xunit;
using LevelState = Assets.Source.DataControl.GameData.DataContainer.LevelSettings.LevelState;

/// <summary>
/// The rules the jobs rest on: crashes, checkpoint order, winning, the gearbox, garage figures and
/// the rescue price.
/// </summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Clicks restart on the lose screen, waits, then sets speed 0 so the next case starts with a
    /// standing truck.
    /// </summary>
    string RestartLevel()
    {
        return Do("wait 1", "click LoseRestart", "wait 6", "wait 3", "speed 0");
    }

    [Fact]
    public void CrashesCountOncePerTimeoutAndExplodeOnLimitFallSpeedAndRoll()
    {
        StartCareer();
        // Two collisions in the same instant count as a single crash, so the counter reads 1 of 3.
        Assert.Contains("Crashes: 1 / 3", Do("collide Truck Ground", "collide Truck Ground"));
        // A second crash after more than a second has passed still leaves the game running.
        Assert.StartsWith("== Game ==", Do("wait 1.1", "collide Truck Ground", "wait 1.1"));
        // The third crash reaches the limit of three, so the explosion shows and the lose screen
        // follows a second later.
        Do("collide Truck Ground");
        Assert.True(Game.explosionGO.activeSelf);
        Assert.StartsWith("== LoseScreen ==", Do("wait 1"));

        RestartLevel();
        // A crash at speed 49 does not explode but one at 51 does, so the speed limit lies between
        // the two.
        Do("speed 49", "collide Truck Ground");
        Assert.False(Game.explosionGO.activeSelf);
        Do("wait 1.1", "speed 51", "collide Truck Ground");
        Assert.True(Game.explosionGO.activeSelf);

        RestartLevel();
        // Lowering the truck by 0.1 before impact leaves it whole, while a drop of 0.3 makes it
        // explode.
        Vector3 p = Car.transform.position;
        Car.transform.position = new Vector3(p.x, p.y - 0.1f, p.z);
        Do("collide Truck Ground");
        Assert.False(Game.explosionGO.activeSelf);
        Do("wait 1.1");
        Car.transform.position = new Vector3(p.x, p.y - 0.3f, p.z);
        Do("collide Truck Ground");
        Assert.True(Game.explosionGO.activeSelf);

        RestartLevel();
        // Rolls of 0.6 and 0.8 seconds with an upright moment between them keep the game going,
        // and only staying rolled a further 1.5 seconds ends on the lose screen.
        Do("tilt Truck 90", "wait 0.6", "tilt Truck 0", "tilt Truck 270", "wait 0.8");
        Assert.StartsWith("== Game ==", host.Screen());
        Assert.StartsWith("== LoseScreen ==", Do("wait 1.5"));
    }

    [Fact]
    public void CheckpointsGoInTheLevelsOrderAndTheFinishComesLast()
    {
        StartCareer();
        Assert.StartsWith("== Game ==", Do("enter Truck Spawn3"));
        // Asking for the checkpoint after index 3 wraps to the first one and hides the one just
        // passed.
        Game.NextCheckPoint(Game.checkPoints[3]);
        Assert.Equal(Game.checkPoints[0].transform, Game.target);
        Assert.False(Game.checkPoints[3].gameObject.activeSelf);
        Do("enter Truck CheckPoint1");
        Assert.Equal(Game.checkPoints[1].transform, Game.target);
        Assert.False(Game.checkPoints[0].gameObject.activeSelf);
        Do("enter Truck CheckPoint2");
        // After the last checkpoint, the target becomes spawn point 2, the finish.
        Assert.Equal(Game.spawnPoints[2], Game.target);
    }

    [Fact]
    public void WinningUnlocksOnlyAClosedNextLevelAndCountsOnce()
    {
        StartCareer();
        // The next level is already Clear, so winning must not reopen it. Setting Win again after
        // the finish still adds the bonus only once, which leaves cash at 500.
        Data.levelSettings[1].state = LevelState.Clear;
        Do("enter Truck CheckPoint1", "enter Truck CheckPoint2", "enter Truck Spawn3");
        Game.ChangeGameState(GameMaster.GameState.Win);
        Assert.Equal(500, Data.userCash);
        Assert.Equal(LevelState.Clear, Data.levelSettings[1].state);
    }

    [Fact]
    public void LogsNeverCountBelowZeroAndTheLastLevelStaysLast()
    {
        StartCareer(2);
        // Two exits before any entry must not push the log count below zero, or three entries
        // would not reach the win.
        Do("exit Log1 Bed", "exit Log1 Bed", "enter Log1 Bed", "enter Log2 Bed", "enter Log3 Bed", "wait 1.5");
        Assert.StartsWith("== WinScreen ==", host.Screen());
        Assert.Equal(LevelState.Clear, Data.levelSettings[2].state);
        // Level 2 is the last one, so NextLevel leaves currentLevel at 2.
        UIMaster.instance.NextLevel();
        Assert.Equal(2, Data.currentLevel);
    }

    [Fact]
    public void GearboxScrollbarHasTwoPositions()
    {
        StartCareer();
        // Values 0.6 and 0.4 sit on either side of the switch point: the higher one picks reverse,
        // the lower one forward with automatic gear.
        UIMaster.instance.gearBoxScrollbar.value = 0.6f;
        Assert.True(Car.reverseGear);
        UIMaster.instance.gearBoxScrollbar.value = 0.4f;
        Assert.False(Car.reverseGear);
        Assert.True(Car.automaticGear);
    }

    [Fact]
    public void GarageFiguresFollowTheUpgrades()
    {
        Do("click Play", "click Career");
        // Upgrade levels for car 1 are set before clicking Right, so the figures the garage shows
        // must come from these values.
        Data.upgradesData[1].engine = 1;
        Data.upgradesData[1].brakes = 2;
        string screen = Do("click Right");
        Assert.Contains("Speed: SPEED: 96", screen);
        Assert.Contains("Brakes: BREAKS: 9", screen);
        Assert.Contains("Tires: TIRES 3", screen);
    }

    [Fact]
    public void RescueNeedsTheCash()
    {
        StartFreeRide();
        // With the starting cash of a free ride, the rescue call button shows as disabled.
        Do("enter Truck RescueCP");
        Assert.Contains("[Call (disabled)]", Do("click Rescue"));
    }
}
