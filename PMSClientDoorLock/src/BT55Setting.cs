/*
 * Holds the BT55 encoder settings that BT55SettingManager loads and stores and BT55DoorLock uses
 * on each card call. The defaults are port 1, an empty hotel id and password, and a public door of
 * eight zeros.
 */
using System;

namespace PMS.Client.DoorLock
{
    [Serializable()]
    public class BT55Setting
    {
        //串口端口
        private int port = 1;
        public int Port
        {
            get { return port; }
            set
            {
                port = value;
            }
        }

        private string hotelId = "";
        public string HotelId
        {
            get { return hotelId; }
            set { hotelId = value; }
        }

        private string hotelPwd = "";
        public string HotelPwd
        {
            get { return hotelPwd; }
            set { hotelPwd = value; }
        }

        private string pubDoor = "00000000";
        public string PubDoor
        {
            get { return pubDoor; }
            set { pubDoor = value; }
        }
    }
}
