/*
 * Drives BT55DoorLock end to end against the configured SQLite database and the card file written
 * for port 1. Each test starts with settings for port 1, hotel H001 and password 123456, a freshly
 * built T_LockInfo and no card. Sql runs raw statements, Recorded reads a room's stored serial,
 * and CardFields parses the card's key=value lines. The tests share these resources, so they rely
 * on running one at a time.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;
using PMS.Client.DoorLock;
using Xunit;

namespace PMS.Client.Tests
{
    public class DoorLockTests
    {
        /// <summary>
        /// Its yyyyMMddHHmmss form, 20240105140000, is what the card must hold as beginTime;
        /// CheckOut likewise gives 20240107120000.
        /// </summary>
        private static readonly DateTime CheckIn = new DateTime(2024, 1, 5, 14, 0, 0);
        private static readonly DateTime CheckOut = new DateTime(2024, 1, 7, 12, 0, 0);
        /// <summary>
        /// The card file for port COM1, matching the port 1 stored in the constructor.
        /// </summary>
        private static readonly string Card = Path.Combine(Directory.GetCurrentDirectory(), "COM1.card");

        /// <summary>
        /// Settings stored as the dialog stores them, T_LockInfo made anew from the shipped schema and
        /// no card on the encoder.
        /// </summary>
        public DoorLockTests()
        {
            Helpers.StoreSetting(1, "H001", "123456");
            // The table is dropped before the shipped schema is run, so rows from an earlier test
            // can never leak into the next.
            Sql("DROP TABLE IF EXISTS T_LockInfo");
            Sql(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "T_LockInfo.sql")));
            // Deleting the card leaves the encoder empty, so a read fails until a test issues a
            // card.
            File.Delete(Card);
        }

        private static object Sql(string sql)
        {
            using (SqliteConnection conn = new SqliteConnection(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString))
            {
                conn.Open();
                SqliteCommand command = conn.CreateCommand();
                command.CommandText = sql;
                // ExecuteScalar gives the first column of the first row, or null when there is no
                // row, as with DDL.
                return command.ExecuteScalar();
            }
        }

        private static long Recorded(string roomNo)
        {
            // Convert.ToInt64(null) is 0, so a room with no row reads as 0.
            return Convert.ToInt64(Sql("SELECT CardNo FROM T_LockInfo WHERE RoomNo='" + roomNo + "'"));
        }

        private static Dictionary<string, string> CardFields()
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(Card))
            {
                // Splitting into at most two parts keeps any '=' inside a value.
                string[] field = line.Split(new[] { '=' }, 2);
                fields[field[0]] = field[1];
            }
            return fields;
        }

        private static bool Issue(IDoorLock doorLock, string roomNo, bool isCopy, out long cardNo)
        {
            return doorLock.IssueCard("", "", "", roomNo, "Zhang", CheckIn, CheckIn, CheckOut, CheckOut, isCopy, out cardNo);
        }

        [Fact]
        public void NewCardIsRecordedAndWritten()
        {
            long cardNo;
            Assert.True(Issue(new BT55DoorLock(), "101", false, out cardNo));
            // The returned card number is one above the serial recorded for the room.
            Assert.Equal(Recorded("101") + 1, cardNo);
            Dictionary<string, string> card = CardFields();
            Assert.Equal("H001", card["hotelId"]);
            Assert.Equal("101", card["doorID"]);
            Assert.Equal(cardNo.ToString(), card["cardNo"]);
            Assert.Equal("20240105140000", card["beginTime"]);
            Assert.Equal("20240107120000", card["endTime"]);
        }

        [Fact]
        public void CopyReusesTheRecordedSerialOrIssuesAsNew()
        {
            // Seeds room 101 with serial 1000, so a copy has a recorded serial to reuse.
            Sql("INSERT INTO T_LockInfo(RoomNo, CardNo) VALUES ('101', 1000)");
            IDoorLock doorLock = new BT55DoorLock();
            long cardNo;
            Assert.True(Issue(doorLock, "101", true, out cardNo));
            // Copy gives card 1001 and writes the recorded 1000 as guestSN, while the stored row
            // stays 1000.
            Assert.Equal(1001, cardNo);
            Assert.Equal("1000", CardFields()["guestSN"]);
            Assert.Equal(1000, Recorded("101"));

            // Room 102 has no row, so the copy is issued as new: a nonzero serial is stored and
            // the card is one above it.
            Assert.True(Issue(doorLock, "102", true, out cardNo));
            Assert.NotEqual(0, Recorded("102"));
            Assert.Equal(Recorded("102") + 1, cardNo);
        }

        [Fact]
        public void ReadGivesTheIssuedCardNumber()
        {
            IDoorLock doorLock = new BT55DoorLock();
            long issued, read;
            Issue(doorLock, "101", false, out issued);
            Assert.True(doorLock.ReadCard(out read));
            Assert.Equal(issued, read);

            // Buffers passed straight to the native reader to check the fields the card holds.
            StringBuilder roomId = new StringBuilder(12), suitDoor = new StringBuilder(12), pubDoor = new StringBuilder(8),
                          beginTime = new StringBuilder(14), endTime = new StringBuilder(14);
            int cardNo, guestSn, guestIdx;
            // A return of 0 means the read succeeded.
            Assert.Equal(0, BT55DoorLockDllImpl.Read_Guest_Card(1, "H001", "123456", out cardNo, out guestSn, out guestIdx,
                                                                roomId, suitDoor, pubDoor, beginTime, endTime));
            Assert.Equal("101", roomId.ToString());
            Assert.Equal("20240107120000", endTime.ToString());
        }

        [Fact]
        public void FailedReadShowsTheEncoderError()
        {
            // Starting at -1 shows that a failed ReadCard really sets cardNo to 0.
            long cardNo = -1;
            // With no settings saved the lock reads with the defaults.
            File.Delete(Helpers.SettingFile);
            // Exactly one message box appears, with the encoder's no-card text.
            Assert.Equal(new[] { "无卡错误" }, Helpers.CloseAll(() => Assert.False(new BT55DoorLock().ReadCard(out cardNo))));
            Assert.Equal(0, cardNo);

            Issue(new BT55DoorLock(), "101", false, out cardNo);
            // The card was written with password 123456, so reading with 654321 reports the hotel
            // id or password error.
            Helpers.StoreSetting(1, "H001", "654321");
            Assert.Equal(new[] { "酒店标识或酒店密码错误" }, Helpers.CloseAll(() => Assert.False(new BT55DoorLock().ReadCard(out cardNo))));
            Assert.Equal(0, cardNo);
        }

        [Fact]
        public void SessionCallsAnswerTrue()
        {
            // With no card present, Init, EraseCard and EndSession still return true.
            IDoorLock doorLock = new BT55DoorLock();
            Assert.True(doorLock.Init());
            Assert.True(doorLock.EraseCard());
            Assert.True(doorLock.EndSession());
        }
    }
}
