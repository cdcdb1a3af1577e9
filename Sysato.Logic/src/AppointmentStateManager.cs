/*
 * Holds one process-wide set of entry ids, which both appointment classes check for
 * IsEditedMeeting.
 */
using System.Collections.Generic;

namespace Sysato.Logic
{
    public static class AppointmentStateManager
    {
        static AppointmentStateManager()
        {
            EditedAppointments = new HashSet<string>();
        }

        public static HashSet<string> EditedAppointments { get; private set; }
    }
}
