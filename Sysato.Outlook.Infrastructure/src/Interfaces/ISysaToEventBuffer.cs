/*
 * Buffers appointment events with their MeetingType for delayed sending; ClearBuffer empties the
 * buffer.
 */
using System.Threading.Tasks;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;

namespace Sysato.Outlook.Infrastructure.Interfaces
{
    public interface ISysaToEventBuffer
    {
        Task BufferEventForDelayedSending(IAppointmentData appointment, MeetingType meetingType);
        void ClearBuffer();
    }
}
