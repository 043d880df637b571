using System;

namespace PMS.Client.DoorLock
{
    /// <summary>
    /// A door-lock card encoder as the PMS client drives it.
    /// </summary>
    public interface IDoorLock
    {
        bool Init();

        bool EndSession();

        bool IssueCard(string registerId, string roomBuildingCode, string roomFloorCode, string roomNo, string guestName,
                        DateTime checkInDate, DateTime checkInTime,
                        DateTime checkOutDate, DateTime checkOutTime,
                        bool isCopy,
                        out long cardNo);

        bool ReadCard(out long cardNo);

        bool EraseCard();
    }
}
