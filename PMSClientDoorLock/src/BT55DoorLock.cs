/*
 * Writes and reads guest cards on a BT55 encoder through BT55DoorLockDllImpl, and keeps each
 * room's guest serial in the T_LockInfo table reached through the "ConnectionString" OLE DB
 * connection string. The settings loaded in the constructor supply the port, hotel id, hotel
 * password and public door for every DLL call. IssueCard picks a serial, writes the card and then
 * records the serial, while ReadCard reports the card id. Nonzero DLL results are shown through
 * ShowReturnInfoDlg, which the settings dialog also calls. Init, EndSession and EraseCard do no
 * work and return true.
 */
using System;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Configuration;
using System.Text;

namespace PMS.Client.DoorLock
{
    public class BT55DoorLock : IDoorLock
    {
        /// <summary>
        /// Read once when the object is built, so settings saved afterwards only reach instances
        /// created later.
        /// </summary>
        private BT55Setting setting;

        public BT55DoorLock()
        {
            setting = BT55SettingManager.GetInstance().LoadSetting();
            // LoadSetting gives null when nothing has been stored yet or the file can't be read, so
            // the defaults are used, as the settings dialog does.
            if (setting == null)
            {
                setting = new BT55Setting();
            }
        }

        /// <summary>
        /// Nothing is opened here, since each DLL call is given the port itself.
        /// </summary>
        public bool Init()
        {
            return true;
        }

        public bool EndSession()
        {
            return true;
        }

        /// <summary>
        /// A new card takes a fresh serial from the DLL and records it for the room; a copy reuses
        /// the room's recorded serial so both cards carry the same guest serial. The card id
        /// written is always that serial plus one, and it is what comes back in cardNo. The serial
        /// is recorded only once the card is written, and a failed save fails the call.
        /// </summary>
        public bool IssueCard(string registerId, string roomBuildingCode, string roomFloorCode, string roomNo, string guestName,
                                DateTime checkInDate, DateTime checkInTime,
                                DateTime checkOutDate, DateTime checkOutTime,
                                bool isCopy,
                                out long cardNo)
        {
            int guestSn;
            int cardId;
            if (!isCopy)
            {
                guestSn = BT55DoorLockDllImpl.SerialNo_FromNow();
                cardId = guestSn + 1;
            }
            else
            {
                // GetCardNo returns 0 both when the room has no row and when the lookup fails, and
                // either way the copy gets a fresh serial, just like a new card.
                guestSn = this.GetCardNo(roomNo);
                if (guestSn == 0)
                {
                    guestSn = BT55DoorLockDllImpl.SerialNo_FromNow();
                    cardId = guestSn + 1;
                }
                else
                {
                    // Example: a stored serial of 5000 is written as guestSn 5000 with card id
                    // 5001.
                    cardId = guestSn + 1;
                }
            }
            // The index is always 1 and there is no inner suite door, so only the room, serial and
            // times vary between cards.
            int guestIdx = 1;
            string hotelId = setting.HotelId;
            string hotelPwd = setting.HotelPwd;
            string suitDoor = "000000000000";
            string pubDoor = setting.PubDoor;
            // The date part of one argument and the time part of the other join into 14 digits,
            // yyyyMMddHHmmss, which is the length ReadCard's time buffers hold.
            string beginTime = checkInDate.ToString("yyyyMMdd") + checkInTime.ToString("HHmmss");
            string endTime = checkOutDate.ToString("yyyyMMdd") + checkOutTime.ToString("HHmmss");
            int result = BT55DoorLockDllImpl.Write_Guest_Card((Byte)setting.Port, hotelId, hotelPwd, cardId, guestSn, guestIdx,
                                            roomNo, suitDoor, pubDoor, beginTime, endTime);
            // The && keeps SaveCardNo from running unless the write returned 0. If the save fails
            // after a good write, the card is already written but the call still reports false and
            // cardNo 0.
            if (result == 0 && SaveCardNo(roomNo, guestSn))
            {
                cardNo = cardId;
                return true;
            }
            else
            {
                // SaveCardNo has shown its own error.
                if (result != 0)
                {
                    ShowReturnInfoDlg(result);
                }
                cardNo = 0;
                return false;
            }
        }

        public bool ReadCard(out long cardNo)
        {
            string hotelId = setting.HotelId;
            string hotelPwd = setting.HotelPwd;
            int guestIdx;
            int guestSn;
            // The DLL writes the card's fields into these buffers, sized as it expects.
            StringBuilder roomId = new StringBuilder(12);
            StringBuilder suitDoor = new StringBuilder(12);
            StringBuilder pubDoor = new StringBuilder(8);
            StringBuilder beginTime = new StringBuilder(14);
            StringBuilder endTime = new StringBuilder(14);
            int cardId;
            // cardNo reports the card id, not the guest serial.
            int result = BT55DoorLockDllImpl.Read_Guest_Card((Byte)setting.Port, hotelId, hotelPwd, out cardId, out guestSn, out guestIdx,
                                            roomId, suitDoor, pubDoor, beginTime, endTime);
            // The room, doors and times read into the buffers are not returned, and only result 0
            // fills cardNo.
            if (result == 0)
            {
                cardNo = cardId;
                return true;
            }
            else
            {
                ShowReturnInfoDlg(result);
                cardNo = 0;
                return false;
            }
        }

        public bool EraseCard()
        {
            return true;
        }

        /// <summary>
        /// Maps the DLL result codes 0 to 6 and 255 to a message, and any other code leaves the
        /// message empty. The box shows the error icon for every value, 0 included, so the callers
        /// here pass only failures.
        /// </summary>
        public static void ShowReturnInfoDlg(int value)
        {
            string msgStr = "";
            switch (value)
            {
                case 0:
                    msgStr = "操作已成功";
                    break;
                case 1:
                    msgStr = "打开串口错误";
                    break;
                case 2:
                    msgStr = "无卡错误";
                    break;
                case 3:
                    msgStr = "卡类型错误";
                    break;
                case 4:
                    msgStr = "读卡错误";
                    break;
                case 5:
                    msgStr = "酒店标识或酒店密码错误";
                    break;
                case 6:
                    msgStr = "写卡错误";
                    break;
                case 255:
                    msgStr = "操作不成功";
                    break;
                default:
                    break;
            }
            MessageBox.Show(msgStr, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Updates the room's row if one exists and inserts one otherwise, so the room keeps the
        /// latest serial written. A null room number is treated as an empty string. Any database
        /// error is shown and returns false.
        /// </summary>
        private bool SaveCardNo(string roomNo, long guestSn)
        {
            string connStr = ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
            OleDbConnection conn = new OleDbConnection();
            conn.ConnectionString = connStr;
            try
            {
                conn.Open();
                OleDbCommand command = conn.CreateCommand();
                command.CommandText = "SELECT * FROM T_LockInfo WHERE RoomNo=?";
                // The same positional parameter stays on the command and binds the single ? in the
                // UPDATE or INSERT below.
                command.Parameters.AddWithValue("@RoomNo", roomNo ?? "");
                OleDbDataReader dr = command.ExecuteReader();
                if (dr.Read())
                {
                    // The reader must be closed before the command runs again on this connection.
                    dr.Close();
                    command.CommandText = string.Format("update T_LockInfo set CardNo={0} where RoomNo=?",
                                                        guestSn);
                    command.ExecuteNonQuery();
                }
                else
                {
                    dr.Close();
                    command.CommandText = string.Format("Insert into T_LockInfo(RoomNo, CardNo) values (?, {0})",
                                                        guestSn);
                    command.ExecuteNonQuery();
                }
                conn.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the serial stored for the room, or 0 when no row matches or when any error
        /// occurs, after showing that error.
        /// </summary>
        private int GetCardNo(string roomNo)
        {
            int cardNo = 0;
            string connStr = ConfigurationManager.ConnectionStrings["ConnectionString"].ToString();
            OleDbConnection conn = new OleDbConnection();
            conn.ConnectionString = connStr;
            try
            {
                conn.Open();
                OleDbCommand command = conn.CreateCommand();
                command.CommandText = "SELECT CardNo FROM T_LockInfo WHERE RoomNo=?";
                command.Parameters.AddWithValue("@RoomNo", roomNo ?? "");
                OleDbDataReader dr = command.ExecuteReader();
                if (dr.Read())
                {
                    // The unboxing cast needs CardNo to come back as an int; any other type
                    // throws, lands in the catch and yields 0.
                    cardNo = (int)dr["CardNo"];
                }
                dr.Close();
                conn.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
            return cardNo;
        }
    }
}
