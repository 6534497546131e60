using System;
using System.IO;
using System.Linq;
using Melsatra.Data;
using SQLite;
using Xunit;
using DB = IXNETEC.Models.DB;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The save and the game data as the game opens them: built from the shipped SQL, one
    /// connection over both files, row writes held by the unit of work until commit.
    /// </summary>
    public class DatabaseTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        private readonly TTBSQLiteDatabaseService _database = new TTBSQLiteDatabaseService();

        public DatabaseTests()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", _folder);
            _database.Connected += connection => IDataAccessObjectExtensionMethods.Connection = connection;
            _database.Init("user.gamedata", "app.gamedata");
        }

        public void Dispose()
        {
            _database.Disconnect();
            IDataAccessObjectExtensionMethods.UnitOfWork = null;
            IDataAccessObjectExtensionMethods.Connection = null;
            Directory.Delete(_folder, true);
        }

        private int CountSpotsOnDisk()
        {
            using (var connection = new SQLiteConnection(Path.Combine(_folder, "user.gamedata")))
                return connection.Table<DB.UserTraderSpot>().Count();
        }

        [Fact]
        public void InitBuildsBothFilesAndOneConnectionReadsUserAndAppTables()
        {
            Assert.True(File.Exists(Path.Combine(_folder, "user.gamedata")));
            Assert.True(File.Exists(Path.Combine(_folder, "app.gamedata")));
            Assert.Equal(0, _database.Connection.Table<DB.UserTrader>().Count());
            Assert.NotNull(_database.Connection.Table<DB.Achievement>().ToList());
        }

        [Fact]
        public void UnitOfWorkHoldsSaveAndRemoveUntilCommit()
        {
            var unitOfWork = new UnitOfWork { Connection = _database.Connection };
            IDataAccessObjectExtensionMethods.UnitOfWork = unitOfWork;
            _database.Connection.BeginTransaction();

            var spot = new DB.UserTraderSpot { UserTraderId = 3, Spot = 1 };
            spot.Create();
            Assert.NotEqual(0, spot.UserTraderSpotId);

            spot.Show = true;
            spot.Save();
            Assert.False(_database.Connection.Table<DB.UserTraderSpot>().Single().Show);

            unitOfWork.Commit();
            _database.Connection.Commit();
            Assert.Equal(1, CountSpotsOnDisk());
            Assert.True(_database.Connection.Table<DB.UserTraderSpot>().Single().Show);

            spot.Remove();
            Assert.Equal(1, CountSpotsOnDisk());
            unitOfWork.Commit();
            Assert.Equal(0, CountSpotsOnDisk());
        }

        [Fact]
        public void OverwritingTheUserFileLeavesAnEmptySaveAndTheAppTables()
        {
            new DB.UserTraderSpot { Spot = 2 }.Create();
            _database.Disconnect();

            _database.GetFilePath("user.gamedata", true);
            Assert.True(File.Exists(Path.Combine(_folder, "app.gamedata")));
            _database.Init("user.gamedata", "app.gamedata");

            Assert.Equal(0, CountSpotsOnDisk());
            Assert.NotNull(_database.Connection.Table<DB.TraderUpgrade>().ToList());
        }
    }
}
