/*
 * Contract for one updater step, carried out by a single Run call.
 */
namespace Sysato.Outlook.Updater.Logic
{
    interface IUpdateProcess
    {
        void Run();
    }
}
