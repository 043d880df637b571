using System;
using System.Runtime.InteropServices;
using System.Text;

namespace PMS.Client.DoorLock
{
    /// <summary>
    /// P/Invoke declarations for btlock55.dll; a return value of 0 means success, other codes are
    /// listed in BT55DoorLock.ShowReturnInfoDlg.
    /// </summary>
    public class BT55DoorLockDllImpl
    {
        /// <summary>
        /// Strings are marshalled as ANSI. doorID must be 12 bytes padded with 0, suitDoor 12
        /// bytes, pubDoor 8 bytes.
        /// </summary>
        [DllImport("btlock55.dll", EntryPoint = "Write_Guest_Card", CharSet = CharSet.Ansi)]
        public static extern int Write_Guest_Card(
            Byte port,              //端口,串口通讯则是COM1,COM2等等, 参数是0, 1, 2, 3..., USB通讯则为340等
            string hotelId,         //酒店员工标识
            string hotelPwd,        //酒店员工密码
            int cardNo,             //房卡的卡片标识
            int guestSN,            //消费者标识, 一般是使用身份证哈希值, 内有转换程序, 请参照转换程序
            int guestIdx,           //消费者标识次序, 默认是1
            string doorID,			//房号, 12 个字节, 不足补0
            string suitDoor,        //套房内门如果不使用使用, 12个字节全部写0
            string pubDoor,			//二级表号, 8个字节
            string beginTime,       //房卡有效起始时间
            string endTime);			//房卡有效终止时间

        /// <summary>
        /// The DLL writes the card's room, doors and times into the buffers passed in, so they must
        /// hold the sizes given for Write_Guest_Card, and 14 characters for each time.
        /// </summary>
        [DllImport("btlock55.dll", EntryPoint = "Read_Guest_Card", CharSet = CharSet.Ansi)]
        public static extern int Read_Guest_Card(
            Byte port,              //端口
            string hotelId,         //酒店员工标识
            string hotelPwd,        //酒店员工密码
            out int cardNo,         //房卡的卡片标识
            out int guestSN,        //消费者标识
            out int guestIdx,       //消费者标识次序
            StringBuilder doorID,			//房号, 12 个字节, 不足补0
            StringBuilder suitDoor,        //套房内门如果不使用使用, 12个字节全部写0
            StringBuilder pubDoor,			//二级表号, 8个字节
            StringBuilder beginTime,       //房卡有效起始时间
            StringBuilder endTime);        //房卡有效终止时间

        /// <summary>
        /// Converts len bytes of source into their hexadecimal ASCII text in dest; dest must have
        /// room for the result.
        /// </summary>
        [DllImport("btlock55.dll", EntryPoint = "Bin_Hex")]
        public static extern int Bin_Hex(
            StringBuilder dest,   //生成的ASSCI码字符串
            StringBuilder source, //用于生成ASSCI码的原始数据
            int len);				//原始数据的长度

        [DllImport("btlock55.dll", EntryPoint = "Hex_Bin")]
        public static extern int Hex_Bin(
            StringBuilder dest,	  //生成的原始数据
            StringBuilder source, //用于生成原始数据的ASSCI码字符串
            int len);				//原始数据的长度

        /// <summary>
        /// Returns a serial number that the caller uses as a guest serial for a new card.
        /// </summary>
        [DllImport("btlock55.dll", EntryPoint = "SerialNo_FromNow")]
        public static extern int SerialNo_FromNow();
	}
}
