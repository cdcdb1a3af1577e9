// Host example: reads typed commands and turns them into what Outlook and the Add-in Express
// loader would do (see OutlookHost), then prints what the add-in did to the calendar's items.
using System;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Microsoft.Office.Interop.Outlook;
using OutlookStandIn;

namespace SysatoHost
{
    public static class Program
    {
        private const string Help =
            "start | new SUBJECT | open N | invite | cancel | send | save | deactivate | close | select N | click ID | enabled ID | items | quit";

        [STAThread]
        public static void Main()
        {
            // The add-in works on Outlook's UI thread; its dispatcher runs here, and each command is
            // handed to it as a user action would be.
            var dispatcher = Dispatcher.CurrentDispatcher;
            SynchronizationContext.SetSynchronizationContext(new DispatcherContext(dispatcher));
            var host = new OutlookHost("Anna Example", "anna@sysato.test");
            Console.WriteLine(Help);
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    var command = line.Trim();
                    var done = new ManualResetEventSlim();
                    dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        Run(host, command);
                        done.Set();
                    }));
                    done.Wait();
                    if (command == "quit")
                    {
                        break;
                    }
                }

                dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(dispatcher.InvokeShutdown));
            }) { IsBackground = true }.Start();
            Dispatcher.Run();
        }

        private static void Run(OutlookHost host, string line)
        {
            var words = line.Split(new[] { ' ' }, 2);
            var argument = words.Length > 1 ? words[1] : null;
            var calendar = host.Application.Session.Calendar.Items.All;
            var active = host.Application.Inspector;
            try
            {
                switch (words[0])
                {
                    case "start":
                        host.Start();
                        break;
                    case "new":
                        var start = DateTime.Now.Date.AddDays(1).AddHours(10);
                        host.Application.AddAppointment(argument, start, start.AddHours(1)).Display();
                        break;
                    case "open":
                        calendar[int.Parse(argument) - 1].Display();
                        break;
                    case "invite":
                        active.Item.MeetingStatus = OlMeetingStatus.olMeeting;
                        break;
                    case "cancel":
                        active.Item.MeetingStatus = OlMeetingStatus.olMeetingCanceled;
                        break;
                    case "send":
                        Console.WriteLine(host.Send(active.Item) ? "sent" : "send stopped by the add-in");
                        break;
                    case "save":
                        active.Item.Save();
                        break;
                    case "deactivate":
                        host.Deactivate(active);
                        break;
                    case "close":
                        host.Close(active);
                        break;
                    case "select":
                        host.Application.Explorer.Select(calendar[int.Parse(argument) - 1]);
                        break;
                    case "click":
                        host.Click(argument);
                        break;
                    case "enabled":
                        Console.WriteLine(host.IsEnabled(argument));
                        break;
                    case "items":
                        foreach (var item in calendar)
                        {
                            Console.WriteLine("{0}. {1} | {2:g} | location: {3} | {4}", calendar.IndexOf(item) + 1, item.Subject, item.Start, item.Location,
                                string.Join(", ", ((OutlookUserProperties)item.UserProperties).Items.Select(p => p.Name + "=" + p.Value)));
                            Console.WriteLine(item.Body);
                        }

                        break;
                    case "quit":
                        host.Quit();
                        break;
                    default:
                        Console.WriteLine(Help);
                        break;
                }
            }
            catch (System.Exception exception)
            {
                // What Add-in Express does with an exception escaping the add-in.
                host.Module.RaiseError(exception);
                Console.WriteLine("error: " + exception.Message);
            }
        }
    }
}
