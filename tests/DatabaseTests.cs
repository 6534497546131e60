/*
 * Checks the data-access objects against real SQLite files that are made fresh for each test in a
 * temporary folder named by GAME_DATA_PATH. The constructor hooks the service's Connected event
 * before Init, so the connection Init opens becomes the static Connection the DAOs read. Dispose
 * disconnects, clears the static UnitOfWork and Connection, and deletes the folder. Because that
 * state is static and the folder comes from a process-wide environment variable, test
 * parallelization is turned off for the whole assembly.
 */
using System;
using System.IO;
using System.Linq;
using IXNETEC.Business;
using IXNETEC.Models;
using Melsatra.Data;
using Xunit;
using DB = IXNETEC.Models.DB;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The DAOs between the tables and the business objects, over the save and the game data as
    /// the game opens them.
    /// </summary>
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance gives each test its own folder; the "N" format leaves out
        /// the hyphens.
        /// </summary>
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
            // Cleared so that the next test does not pick up this test's unit of work or its
            // closed connection through the static fields.
            IDataAccessObjectExtensionMethods.UnitOfWork = null;
            IDataAccessObjectExtensionMethods.Connection = null;
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void ConfigDaoMapsEachColumnOfItsRows()
        {
            // The row is written straight to the table with positional parameters, so the
            // read-back below tests only the DAO's column-to-property mapping.
            _database.Connection.Execute(
                "INSERT INTO mail (mail_id, description, mail_type, watch_ads, amount, duration, chance) VALUES (?, ?, ?, ?, ?, ?, ?)",
                9001, "A gift", "GemDrop", true, 2.5f, 60, 0.25f);

            var mail = MailDao.GetAll().Single(x => x.MailId == 9001);

            Assert.Equal("A gift", mail.Description);
            Assert.Equal("GemDrop", mail.MailType);
            Assert.True(mail.WatchAds);
            Assert.Equal(2.5f, mail.Amount);
            Assert.Equal(60, mail.Duration);
            Assert.Equal(0.25f, mail.Chance);
        }

        [Fact]
        public void UserDaoCreateGivesTheIdAndSaveAfterGetAllUpdatesThatRow()
        {
            // The result is thrown away; the call only makes the enumeration run once before
            // Create.
            UserTraderDao.GetAll().ToList();
            var created = new UserTrader { TraderId = 7, Level = 1, ActionType = "Idle" };
            UserTraderDao.Create(created);
            Assert.NotEqual(0, created.UserTraderId);

            // Once a UnitOfWork is set, Save no longer writes at once: the row still holds level 1
            // until Commit is called.
            var unitOfWork = new UnitOfWork { Connection = _database.Connection };
            IDataAccessObjectExtensionMethods.UnitOfWork = unitOfWork;
            var loaded = UserTraderDao.GetAll().Single();
            Assert.Equal(created.UserTraderId, loaded.UserTraderId);
            loaded.Level = 5;
            loaded.IsOwned = true;
            UserTraderDao.Save(loaded);
            Assert.Equal(1, _database.Connection.Table<DB.UserTrader>().Single().Level);

            unitOfWork.Commit();
            var row = _database.Connection.Table<DB.UserTrader>().Single();
            Assert.Equal(created.UserTraderId, row.UserTraderId);
            Assert.Equal(5, row.Level);
            Assert.True(row.IsOwned);
            Assert.Equal(7, row.TraderId);
        }

        [Fact]
        public void UserDaoKeyedByItsOwnIdCreatesWithThatId()
        {
            UserDecorationDao.GetAll().ToList();
            // The table is keyed by DecorationId, so Create must keep the 401 it is given rather
            // than take a generated id.
            UserDecorationDao.Create(new UserDecoration { DecorationId = 401, Owned = true });

            var row = _database.Connection.Table<DB.UserDecoration>().Single();
            Assert.Equal(401, row.DecorationId);
            Assert.True(row.Owned);
        }
    }
}
