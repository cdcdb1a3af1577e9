/*
 * Downloads an executable into a new temporary folder, shows progress through bindable properties,
 * and then runs the file. The constructor checks its arguments, builds the user agent and creates
 * a randomly named folder under the temp path. It then starts an asynchronous WebClient download
 * to sysato.exe in that folder. Progress events update DownloadMessage and ProcessStatus. On
 * completion the file is started through the shell and DownloadCloseEvent is published with true.
 * The cancel command and the error path publish the same event.
 */
namespace Sysato.UserInterface.ViewModel
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Threading;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Threading;
    using Sysato.Outlook.Infrastructure.BaseClasses;
    using Sysato.Outlook.Infrastructure.Events;
    using Sysato.Outlook.Infrastructure.Interfaces;
    using Sysato.Outlook.Infrastructure.Interfaces.Services;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.PubSubEvents;

    internal class DownloadViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Placeholder {0} is used twice, so the OS type appears on both sides of the dash and the
        /// plugin version fills {1}.
        /// </summary>
        private const string UserAgentFormat = "join.me/outlook ({0}-{0}) {1}";
        private readonly string sessionId;
        private string downloadMessage;
        private readonly string temporaryPath;
        private int processStatus;
        private DelegateCommand cancelCommand;
        private WebClient client;
        private SolidColorBrush progressBarBrush;
        private string userAgentValue;

        public DownloadViewModel(
            string downloadUrl,
            string sessionId,
            IEventAggregator eventAggregator,
            IResourceManager resourceManager,
            ISysaToSystemInfo sysaToSystemInfo)
            : base(eventAggregator, resourceManager)
        {
            if (string.IsNullOrEmpty(downloadUrl))
            {
                throw new ArgumentException("Value cannot be empty.", "downloadUrl");
            }

            if (string.IsNullOrEmpty(sessionId))
            {
                throw new ArgumentException("Value cannot be empty.", "sessionId");
            }

            this.sessionId = sessionId;
            // The brush is always created with the default argument, so it starts as the first of
            // the two colours.
            this.progressBarBrush = this.GetProgressBarColor();
            // The whole user-agent string, including the OS type and version, is lower-cased after
            // formatting.
            this.userAgentValue = string.Format(UserAgentFormat, sysaToSystemInfo.OsType, sysaToSystemInfo.PluginVersion).ToLower();
            // A random folder name keeps each download apart from earlier ones, even though the
            // file name is fixed.
            string downloadFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(downloadFolder);
            this.temporaryPath = Path.Combine(downloadFolder, "sysato.exe");
            // The download starts from the constructor, so building this view model already begins
            // network traffic.
            this.StartDownload(downloadUrl);
        }

        public string DownloadMessage
        {
            get
            {
                return this.downloadMessage;
            }

            set
            {
                this.SetProperty(ref this.downloadMessage, value);
            }
        }

        public int ProcessStatus
        {
            get
            {
                return this.processStatus;
            }

            set
            {
                this.SetProperty(ref this.processStatus, value);
            }
        }

        public SolidColorBrush ProgressBarBrush
        {
            get
            {
                return this.progressBarBrush;
            }

            set
            {
                this.SetProperty(ref this.progressBarBrush, value);
            }
        }

        public DelegateCommand CancelCommand
        {
            get
            {
                // The command is created lazily on first read and reused after that.
                return this.cancelCommand ?? (this.cancelCommand = new DelegateCommand(this.CloseDownload));
            }
        }

        private void CloseDownload()
        {
            if (this.client != null)
            {
                // CancelAsync makes the completed event fire with Cancelled set. That handler
                // returns early, so the close event published here is the only one sent on cancel.
                this.client.CancelAsync();
            }

            base.EventAggregator.GetEvent<DownloadCloseEvent>().Publish(true);
        }

        private void StartDownload(string downloadUrl)
        {
            if (string.IsNullOrEmpty(downloadUrl))
            {
                throw new ArgumentException("Value cannot be empty.", "downloadUrl");
            }

            this.client = new WebClient();
            // The session id is sent as the raw Authorization header value, without any scheme
            // prefix.
            this.client.Headers.Add("Authorization", this.sessionId);
            this.client.Headers.Add("User-Agent", this.userAgentValue);
            this.client.DownloadProgressChanged += this.DownloadProgressChanged;
            this.client.DownloadFileCompleted += this.DownloadFileCompleted;
            this.client.DownloadFileAsync(new Uri(downloadUrl), this.temporaryPath);
        }

        private void DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // A cancelled download needs no further work, because CloseDownload has already
            // published the close event.
            if (e.Cancelled)
            {
                return;
            }

            if (e.Error != null)
            {
                // The close event is published before the modal message box, so the dialog appears
                // after the download window has been told to close.
                base.EventAggregator.GetEvent<DownloadCloseEvent>().Publish(true);
                MessageBox.Show(
                    base.ResourceManager["TechnicalError_Message"],
                    "join.me",
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                return;
            }

            if (!File.Exists(this.temporaryPath))
            {
                // If the file is missing, the handler returns without publishing the close event.
                return;
            }

            var startInfo = new ProcessStartInfo(this.temporaryPath)
            {
                UseShellExecute = true
            };
            // This puts the download folder at the front of this process's Path variable before
            // the file is started.
            Environment.SetEnvironmentVariable("Path", Path.GetDirectoryName(temporaryPath) + Path.PathSeparator + Environment.GetEnvironmentVariable("Path"));
            Process.Start(startInfo);
            base.EventAggregator.GetEvent<DownloadCloseEvent>().Publish(true);
        }

        private void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            Dispatcher.CurrentDispatcher.Invoke(() =>
            {
                // The thread cultures are set from the resource locale so that the n1 sizes and
                // the rounded percentage use that locale's separators.
                var culture = new CultureInfo(base.ResourceManager.CurrentLocale.Name);
                Thread.CurrentThread.CurrentUICulture = culture;
                Thread.CurrentThread.CurrentCulture = culture;

                double bytesIn = double.Parse(e.BytesReceived.ToString(CultureInfo.InvariantCulture));
                double totalBytes = double.Parse(e.TotalBytesToReceive.ToString(CultureInfo.InvariantCulture));
                // For example, 1,048,576 of 4,194,304 bytes gives 25.0, so the message shows 25
                // and ProcessStatus becomes 25.
                double percentage = (bytesIn / totalBytes) * 100;
                this.DownloadMessage = string.Format(
                    base.ResourceManager["Updater_Downloaded"],
                    this.SizeSuffix(e.BytesReceived),
                    this.SizeSuffix(e.TotalBytesToReceive),
                    Math.Round(percentage, 1));
                // The percentage is truncated rather than rounded, so 99.9 shows as 99 until the
                // download finishes.
                this.ProcessStatus = int.Parse(Math.Truncate(percentage).ToString(CultureInfo.InvariantCulture));
            });
        }

        private string SizeSuffix(long value)
        {
            // Only the KB and MB labels come from resources; the other labels are fixed strings.
            string[] sizeUnits =
            {
                "bytes",
                base.ResourceManager["Updater_KB"],
                base.ResourceManager["Updater_MB"],
                "GB",
                "TB"
            };

            int i = 0;
            decimal tempValue = value;
            // Math.Round on a decimal rounds half to even. So 512 bytes gives 0.5, which rounds to
            // 0, and stays "512.0 bytes". But 600 bytes gives 0.586, which rounds to 1, and
            // becomes "0.6" KB. Likewise 1536 becomes "1.5" KB.
            while (Math.Round(tempValue / 1024) >= 1)
            {
                tempValue = tempValue / 1024;
                i++;
            }

            return string.Format("{0:n1} {1}", tempValue, sizeUnits[i]);
        }

        private SolidColorBrush GetProgressBarColor(bool isFinished = false)
        {
            return !isFinished
                ? (SolidColorBrush)new BrushConverter().ConvertFromString("#FF79D108")
                : (SolidColorBrush)new BrushConverter().ConvertFromString("#FFFF920B");
        }

        public void Dispose()
        {
            this.client.Dispose();
        }
    }
}
