/*
 * Drives the updater window. On construction it reads the download address and locale from the
 * command line, creates a fresh temporary folder holding the log, closes Outlook and starts the
 * download from a worker task. WebClient events report progress into bound properties. On
 * completion they run the silent installer, restart Outlook and shut the application down.
 * Property changes from the download callbacks go through the application dispatcher, and
 * cancelling or any failure also ends the application, with failures first restarting Outlook
 * after an error box.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Updater.Logic;
using Microsoft.Practices.Prism.Commands;
using Sysato.Outlook.Infrastructure.BaseClasses;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Windows;
using System.Windows.Threading;

namespace Sysato.Outlook.Updater.ViewModels
{
    public class UpdaterViewModel : ViewModelBase, IDisposable
    {
        #region fields
        /// <summary>
        /// Name under which the installer is saved. UpdateProcess builds the same name itself, so
        /// the two must stay equal.
        /// </summary>
        private const string fileName ="joinmesetup.exe";
        private string downloadUrl;
        private string updaterMessage;
        private string outlookPluginPath;
        /// <summary>
        /// Random folder under the system temp path that did not exist before Init created it; both
        /// the download and Log.txt go here.
        /// </summary>
        private string temporaryPath;
        private string logPath;
        private int processStatus;
      
        DelegateCommand cancelCommand;
        /// <summary>
        /// Created by StartDownload on the worker task and null until then, which CloseDownload
        /// checks for.
        /// </summary>
        WebClient client;
        bool isUpdating;
        #endregion fields

        #region ctor
        public UpdaterViewModel( IEventAggregator eventAggregator, IResourceManager resourceManager) :base( eventAggregator, resourceManager)
        {
            Trace.WriteLine("Starting Updater");
            Init( Environment.GetCommandLineArgs() );

            // Outlook is closed before the download starts. The error path later restarts it, but
            // cancelling does not.
            new StopOutlookProcess().Run();
            // StartDownload runs on a pool thread, so building the view model, and with it the
            // window, does not wait for the download to begin.
            Task.Factory.StartNew( StartDownload );
        }
        #endregion ctor


        #region properties
        public bool IsUpdating
        {
            get { return isUpdating; }
            set { SetProperty( ref isUpdating, value ); }
        }
        /// <summary>
        /// Message displayed in the TextBlock in GUI
        /// </summary>
        public string UpdaterMessage
        {
            get
            {
                return updaterMessage;
            }
            set
            {
                SetProperty( ref updaterMessage,value );
            }
        }

        public int ProcessStatus
        {
            get { return processStatus; }
            set
            {
                SetProperty( ref processStatus,value );
            }
        }

        public DelegateCommand CancelCommand
        {
            get
            {
                // Created on first access and reused afterwards.
                cancelCommand=cancelCommand??new DelegateCommand( CloseDownload );
                return cancelCommand;
            }
        }

        #endregion properties


        #region Events

        /// <summary>
        /// Event fired when download is canceled 
        /// </summary>
        void CloseDownload()
        {
            // CancelAsync makes the WebClient raise DownloadFileCompleted with Cancelled set, and
            // that handler then returns without installing.
            if ( client!= null ) client.CancelAsync();
            // Shutdown is queued at input priority, so dispatcher work queued at higher priority
            // still runs first.
            Application.Current.Dispatcher.BeginInvokeShutdown( DispatcherPriority.Input );
        }

        /// <summary>
        /// Event fired when download progress is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ClientDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke( new Action(()=>
            {
                double bytesReceived = double.Parse( e.BytesReceived.ToString( CultureInfo.InvariantCulture));
                double totalBytes = double.Parse( e.TotalBytesToReceive.ToString(CultureInfo.InvariantCulture) );
                 // Example: 524288 of 2097152 bytes gives 25 percent. When the server sends no
                 // length, TotalBytesToReceive is -1 and the percentage comes out negative.
                 double dPercentage = (bytesReceived / totalBytes) * 100;

                UpdaterMessage = string.Format( ResourceManager["Updater_Downloaded"],SizeSuffix(e.BytesReceived),SizeSuffix(e.TotalBytesToReceive),Math.Round(dPercentage,1));
                
                // The progress value is truncated, not rounded, so 99.9 percent shows as 99.
                ProcessStatus=int.Parse(Math.Truncate(dPercentage).ToString(CultureInfo.InvariantCulture));
                Trace.WriteLine(string.Format("UpdaterMessage: {0}; processstatus: {1}",UpdaterMessage,ProcessStatus));
            }));
        }

        /// <summary>
        /// Event fired when download is completed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClientDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
        
            try
            {
                // A cancelled download ends here, because CloseDownload has already queued the
                // shutdown.
                if ( e.Cancelled ) return;
                if ( e.Error!=null )
                {
                    // Rethrowing sends download errors into the same catch as installer and launch
                    // failures.
                    throw e.Error;
                }
                Trace.WriteLine("Download Completed");
                Application.Current.Dispatcher.Invoke( new Action( () =>
                {
                    UpdaterMessage = ResourceManager["Updater_Updating"];
                    IsUpdating=true;
                } ) );

                // Blocks until the installer exits. The UI messages are sent through the
                // dispatcher before and after this call.
                new UpdateProcess( temporaryPath ).Run();

                Application.Current.Dispatcher.Invoke( new Action( () =>
                {
                    UpdaterMessage = ResourceManager["Updater_StartingOutlook"];
                } ) );

                new OutlookManager().StartOutlook();
                Application.Current.Dispatcher.BeginInvokeShutdown( DispatcherPriority.Input );
            }
            catch(Exception ex)
            {
                Trace.WriteLine(ex);
                // After the error box, a restart is attempted for the Outlook closed at startup,
                // and a failure of that restart is only traced.
                MessageBox.Show( ResourceManager["TechnicalError_Message"], string.Empty, MessageBoxButton.OK, MessageBoxImage.Error );
                try
                {
                    new OutlookManager().StartOutlook();
                }
                catch(Exception startException)
                {
                    Trace.WriteLine(startException);
                }
                Application.Current.Dispatcher.BeginInvokeShutdown( DispatcherPriority.Input );
            }
        }
        #endregion Events

        #region private methods
        /// <summary>
        /// Initializes Model before updating the application.
        /// </summary>
        private void Init( string[] args )
        {
            try
            {
                outlookPluginPath = Path.Combine( Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "join.me for Outlook" );
                // Draws random folder names until one that does not exist yet is found.
                do
                {
                    //we are getting new random name for temp folder
                    string tempName =  string.Format( "sysatoForOutlookInstaller{0}", new Random().Next() );
                    temporaryPath = Path.Combine(Path.GetTempPath(), tempName );
                } while ( Directory.Exists(temporaryPath) );
                logPath = Path.Combine( temporaryPath, "Log.txt" );
                Directory.CreateDirectory( temporaryPath );
                // args[0] is the program path from GetCommandLineArgs, args[1] is the download
                // address and args[2] the locale. Too few arguments throw into the catch below.
                downloadUrl = args[1];
                ResourceManager.ChangeLocale( args[2] );

                TraceInitialData();
            }
            catch(Exception ex)
            {
                Trace.WriteLine(ex);
                // The application exits only when the download address was never read. A later
                // failure, such as in the locale change or tracing, is traced and startup goes on.
                if ( downloadUrl == null )
                {
                    MessageBox.Show( ResourceManager["TechnicalError_Message"], string.Empty, MessageBoxButton.OK, MessageBoxImage.Error );
                    Environment.Exit( 1 );
                }
            }
        }
        
        /// <summary>
        /// Writes application properties to console
        /// </summary>
        private void TraceInitialData()
        {
            // Trace output from here on is written to Log.txt in the temporary folder and flushed
            // on every write. The folder exists because Init creates it before calling this.
            Trace.AutoFlush = true;
            Trace.Listeners.Add( new TextWriterTraceListener(logPath) );
            Trace.WriteLine( "Start init" );
            Trace.WriteLine( string.Format( "Outlook plugin path:  {0}", outlookPluginPath ) );
            Trace.WriteLine( string.Format( "Outlook temporary path:  {0}", temporaryPath ) );
            Trace.WriteLine( downloadUrl );
        }

        /// <summary>
        /// starts download process in separate thread
        /// </summary>
        private void StartDownload()
        {
            Trace.WriteLine( "Download started" );
            client=new WebClient();
            client.DownloadProgressChanged += ClientDownloadProgressChanged;
            client.DownloadFileCompleted += ClientDownloadFileCompleted;
            // The download lands in the temporary folder under fileName, where UpdateProcess
            // expects it.
            client.DownloadFileAsync( new Uri( downloadUrl ), string.Format( "{0}\\{1}", temporaryPath,fileName ) );
        }

        /// <summary>
        /// Calculates the size from long value and returns proper string builded with sizeSuffixes array
        /// </summary>
        /// <param name="value">The value contains file size in Bytes. It's value we have from download progres event</param>
        private string SizeSuffix( Int64 value )
        {
            // The units end at TB, and index i counts how many times the value was divided.
            string[] sizeSuffixes = {"bytes",ResourceManager["Updater_KB"], ResourceManager["Updater_MB"],"GB","TB"};
            int i = 0;
            decimal d = value;
            // Divides by 1024 while the rounded quotient is at least 1, so a unit steps up from
            // 512 of the smaller one: 1536 becomes 1.5 KB, 600 becomes 0.6 KB, and 500 stays 500.0
            // bytes.
            while ( Math.Round( d / 1024 ) >= 1 )
            {
                d = d / 1024;
                i += 1;
            }
            return string.Format( "{0:n1} {1}", d, sizeSuffixes[i] );
        }

        #endregion private methods

        #region Disposable
        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if(disposing)
            {
                // Releases the WebClient that StartDownload created.
                client.Dispose();
            }
        }
        #endregion Disposable
    }
}
