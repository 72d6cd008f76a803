using System;
using System.IO;
using Assets.Source.DataControl.GameData;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveTests
{
    [Fact]
    public void ProgressSurvivesAndABrokenSaveIsWrittenAnew()
    {
        string dir = Path.Combine(Path.GetTempPath(), "save-" + Guid.NewGuid());
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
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
        File.WriteAllText(file, "broken");
        var fresh = NewContainer();
        fresh.loadContainer();
        Assert.Equal(0, fresh.userCash);
        var again = NewContainer();
        again.userCash = 7;
        again.loadContainer();
        Assert.Equal(0, again.userCash);
    }
}
