/*
 * Saves DataContainer to a GameData.dat file in a fresh temp folder, chosen through
 * UNITY_PERSISTENT_DATA_PATH, and loads it back. The tests check that saved fields round-trip,
 * that a locked file survives a failed load, that unreadable content resets to defaults, and that
 * saves with different level counts merge.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Source.DataControl.GameData;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveTests
{
    [Fact]
    public void ProgressSurvivesABrokenSaveIsWrittenAnewAndALockedOneIsKept()
    {
        // A new GUID folder for each run means no earlier save can be found.
        string dir = Path.Combine(Path.GetTempPath(), "save-" + Guid.NewGuid());
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        // Loading fills the arrays of the receiving container, so each container is built with its
        // own arrays.
        DataContainer NewContainer() => new DataContainer
        {
            upgradesData = new[] { new DataContainer.UpgradesData() },
            levelSettings = new[] { new DataContainer.LevelSettings { bonus = 500 } },
        };
        var saved = NewContainer();
        saved.userCash = 1234;
        saved.currentCar = 1;
        saved.upgradesData[0].engine = 3;
        saved.levelSettings[0].state = DataContainer.LevelSettings.LevelState.Clear;
        saved.saveContainer();

        var loaded = NewContainer();
        loaded.loadContainer();
        Assert.Equal(1234, loaded.userCash);
        Assert.Equal(1, loaded.currentCar);
        Assert.Equal(3, loaded.upgradesData[0].engine);
        Assert.Equal(DataContainer.LevelSettings.LevelState.Clear, loaded.levelSettings[0].state);

        string file = Path.Combine(dir, "GameData.dat");
        // Holding the file with FileShare.None makes that load unable to read it. The later reread
        // still finds 1234, so the failed load left the file untouched.
        using (File.Open(file, FileMode.Open, FileAccess.Read, FileShare.None))
            NewContainer().loadContainer();
        var reread = NewContainer();
        reread.loadContainer();
        Assert.Equal(1234, reread.userCash);

        // Garbage content makes the load fall back to cash 0. The next load also gives 0 over a
        // preset 7, so the broken file was replaced with fresh data.
        File.WriteAllText(file, "broken");
        var fresh = NewContainer();
        fresh.loadContainer();
        Assert.Equal(0, fresh.userCash);
        var again = NewContainer();
        again.userCash = 7;
        again.loadContainer();
        Assert.Equal(0, again.userCash);
    }

    [Fact]
    public void ASaveWithFewerOrMoreLevelsReplacesOnlyTheLevelsBothHold()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "save-" + Guid.NewGuid()));
        // A bonus of 100 plus the index marks which level values came from the container rather
        // than from the save.
        DataContainer WithLevels(int count, DataContainer.LevelSettings.LevelState state) => new DataContainer
        {
            upgradesData = new DataContainer.UpgradesData[0],
            levelSettings = Enumerable.Range(0, count).Select(i => new DataContainer.LevelSettings { state = state, bonus = 100 + i }).ToArray(),
        };
        // Loading a one-level save into two levels takes level 0 from the save, while level 1
        // keeps state Close and bonus 101.
        WithLevels(1, DataContainer.LevelSettings.LevelState.Clear).saveContainer();
        var asset = WithLevels(2, DataContainer.LevelSettings.LevelState.Close);
        asset.loadContainer();
        Assert.Equal(DataContainer.LevelSettings.LevelState.Clear, asset.levelSettings[0].state);
        Assert.Equal(DataContainer.LevelSettings.LevelState.Close, asset.levelSettings[1].state);
        Assert.Equal(101, asset.levelSettings[1].bonus);

        // Loading a three-level save into two levels takes both as Clear and drops the extra one,
        // so the length stays 2.
        WithLevels(3, DataContainer.LevelSettings.LevelState.Clear).saveContainer();
        asset = WithLevels(2, DataContainer.LevelSettings.LevelState.Close);
        asset.loadContainer();
        Assert.All(asset.levelSettings, l => Assert.Equal(DataContainer.LevelSettings.LevelState.Clear, l.state));
        Assert.Equal(2, asset.levelSettings.Length);
    }
}
