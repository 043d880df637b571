/*
 * Takes a command from the first argument and either opens the settings dialog or runs one card
 * job through IDoorLock. Card jobs call Init first and EndSession after. The program prints one
 * result line and exits 0 on success, 1 when the job fails and 2 on bad usage.
 */
using System;
using System.Globalization;
using PMS.Client.DoorLock;

namespace PMS.Client.Example
{
    /// <summary>
    /// Does the PMS client's part for the door-lock module: opens its settings dialog, or drives a
    /// card job through IDoorLock between Init and EndSession.
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            // With no arguments the command is empty, so it matches nothing and falls through to
            // the usage text.
            string command = args.Length > 0 ? args[0] : "";
            if (command == "settings")
            {
                new BT55SettingForm().ShowDialog();
                return 0;
            }
            // && binds tighter than ||, so only issue and copy need exactly five arguments. For
            // example, "read extra" still reads.
            if ((command == "issue" || command == "copy") && args.Length == 5 || command == "read" || command == "erase")
            {
                IDoorLock doorLock = new BT55DoorLock();
                doorLock.Init();
                long cardNo = 0;
                bool done;
                if (command == "read")
                {
                    done = doorLock.ReadCard(out cardNo);
                }
                else if (command == "erase")
                {
                    done = doorLock.EraseCard();
                }
                else
                {
                    // CHECKIN and CHECKOUT are parsed with the invariant culture, so one input
                    // format works on any machine.
                    DateTime checkIn = DateTime.Parse(args[3], CultureInfo.InvariantCulture);
                    DateTime checkOut = DateTime.Parse(args[4], CultureInfo.InvariantCulture);
                    // Register id, building and floor codes are empty, and each parsed value is
                    // passed as both the date and the time argument. isCopy is true only for
                    // "copy".
                    done = doorLock.IssueCard("", "", "", args[1], args[2], checkIn, checkIn, checkOut, checkOut,
                                              command == "copy", out cardNo);
                }
                // EndSession runs after every job, whether it succeeded or not.
                doorLock.EndSession();
                // Erase has no card number, so it prints True or False instead.
                Console.WriteLine(command == "erase" ? done.ToString() : cardNo.ToString());
                return done ? 0 : 1;
            }
            Console.Error.WriteLine("usage: Example.exe settings | issue ROOM GUEST CHECKIN CHECKOUT | copy ROOM GUEST CHECKIN CHECKOUT | read | erase");
            return 2;
        }
    }
}
