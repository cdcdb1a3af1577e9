/*
 * Builds and shows the add-in's modal dialogs: task dialogs assembled from localized resource
 * strings, and separate WPF windows for login, meeting settings, download and client messages.
 * Each task dialog goes through one of two helpers. Both give it the shared title icon and, when
 * an active inspector handle exists, make that window its owner. ShowDialog hands the work to the
 * dispatcher service and returns nothing, while ShowDialogWithCustomButtons runs inline and turns
 * the closed dialog into a bool. Button choices reach the protected virtual action hooks through
 * TaskDialog callbacks, and the buy and pricing hooks call the site manager.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Sysato.Outlook.Infrastructure.Attributes;
using Sysato.Outlook.Infrastructure.Events;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Infrastructure.Models;
using Sysato.Outlook.Infrastructure.Models.User;
using Sysato.Outlook.Infrastructure.Utils;
using Sysato.UserInterface.Windows;
using Microsoft.Practices.Prism.PubSubEvents;
using TaskDialogInterop;

namespace Sysato.UserInterface
{
    public class SysaToDialog : ISysaToDialog
    {
        /// <summary>
        /// Static and filled once by the static constructor, so every dialog from every instance
        /// shares the same decoded image instead of re-encoding the logo per dialog.
        /// </summary>
        private static readonly BitmapImage TitleImage = new BitmapImage();

        /// <summary>
        /// Passed through to each dedicated window this class opens, so those windows can publish
        /// and subscribe to application events.
        /// </summary>
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Supplies every visible string by key, including the window title shared by all dialogs
        /// and the General_&lt;icon&gt; text used for fallback titles.
        /// </summary>
        private readonly IResourceManager resourceManager;
        /// <summary>
        /// Used by the buy and see-plans hooks, and handed to the meeting settings window.
        /// </summary>
        private readonly ISiteManager siteManager;
        /// <summary>
        /// Marshals window creation onto the UI dispatcher, since WPF windows must be created and
        /// shown on the thread that owns them.
        /// </summary>
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Only forwarded to the download window.
        /// </summary>
        private readonly ISysaToSystemInfo sysaToSystemInfo;
        /// <summary>
        /// Provides the native handle used to make dialogs children of the active inspector window.
        /// </summary>
        private readonly IWindowHandleResolver windowHandleResolver;

        /// <summary>
        /// Built once and shared as the window icon of every task dialog this class opens.
        /// </summary>
        static SysaToDialog()
        {
            var memoryStream = new MemoryStream();
            // The embedded bitmap is re-encoded as PNG into memory, so that BitmapImage can decode
            // it from a stream.
            Resources.Resources.jm_op_modern_logo_48.Save(memoryStream, ImageFormat.Png);
            // StreamSource is only honoured when it is set between BeginInit and EndInit.
            TitleImage.BeginInit();
            // Save leaves the stream position at the end, and the image reads from the current
            // position, so it must be rewound first.
            memoryStream.Seek(0, SeekOrigin.Begin);
            TitleImage.StreamSource = memoryStream;
            // EndInit commits the stream, so the image is ready before any dialog first uses it.
            TitleImage.EndInit();
        }

        public SysaToDialog(IEventAggregator eventAggregator,
            IResourceManager resourceManager,
            ISiteManager siteManager,
            IDispatcherService dispatcherService,
            ISysaToSystemInfo sysaToSystemInfo,
            IWindowHandleResolver windowHandleResolver)
        {
            this.eventAggregator = eventAggregator;
            this.resourceManager = resourceManager;
            this.siteManager = siteManager;
            this.dispatcherService = dispatcherService;
            this.sysaToSystemInfo = sysaToSystemInfo;
            this.windowHandleResolver = windowHandleResolver;
        }

        /// <summary>
        /// Shown through the dispatched helper, so the user's choice is acted on in the callback
        /// rather than returned to the caller.
        /// </summary>
        public void BuySysaToDialog()
        {
            var config = new TaskDialogOptions()
            {
                Content = resourceManager["Dialog_BuySysaTo_Content"],
                MainInstruction = resourceManager["Dialog_BuySysaTo_MainInstruction"],
                MainIcon = VistaTaskDialogIcon.Error,
                CustomButtons = new[] { resourceManager["Dialog_BuySysaTo_BuyButton"], resourceManager["Dialog_BuySysaTo_NotNowButton"] },
                AllowDialogCancellation = true,
                Title = resourceManager["Dialog_Title"],
                Callback = (dialog, args, data) =>
                {
                    // Index 0 is the first custom button (Buy). Index 1 (Not now) and -1 both lead
                    // to NotBuyAction.
                    if (args.Notification == VistaTaskDialogNotification.ButtonClicked && args.ButtonIndex == 0)
                    {
                        BuyAction();

                    }
                    else if (args.Notification == VistaTaskDialogNotification.ButtonClicked &&
                        (args.ButtonIndex == 1 || args.ButtonIndex == -1))
                    {
                        NotBuyAction();
                    }

                    // Every notification gets the same false result, so the callback only triggers
                    // the hooks and never changes the dialog's handling by notification type.
                    return false;
                }
            };

            this.ShowDialog(config);
        }

        /// <summary>
        /// Has a single acknowledgement button and no callback, so closing it triggers no action.
        /// </summary>
        public void InvitedPresenterDialog()
        {
            var config = new TaskDialogOptions()
            {
                Content = resourceManager["Dialog_InvitedPresenter_Content"],
                MainInstruction = resourceManager["Dialog_InvitedPresenter_MainInstruction"],
                MainIcon = VistaTaskDialogIcon.Error,
                CustomButtons = new[] { resourceManager["Dialog_InvitedPresenter_OkButton"] },
                AllowDialogCancellation = true,
                Title = resourceManager["Dialog_Title"]
            };

            this.ShowDialog(config);
        }

        /// <summary>
        /// Has no Content, only a main instruction. The bool comes from the default-button
        /// comparison in ShowDialogWithCustomButtons.
        /// </summary>
        public bool UpdateSysaToDialog()
        {
            var config = new TaskDialogOptions()
            {
                MainInstruction = resourceManager["Dialog_Update_MainInstruction"],
                MainIcon = VistaTaskDialogIcon.Error,
                CustomButtons = new[] { resourceManager["Dialog_Update_UpdateButton"], resourceManager["Dialog_Update_CancelButton"] },
                AllowDialogCancellation = true,
                Title = resourceManager["Dialog_Title"]
            };

            return this.ShowDialogWithCustomButtons(config);
        }

        /// <summary>
        /// Returns true only when the dialog result equals the ID of the first button flagged
        /// IsDefault. Null or empty message or actionName throws.
        /// </summary>
        public bool DetailedDialogWithAction(string message, string actionName, VistaTaskDialogIcon icon = VistaTaskDialogIcon.Error, string title = "")
        {
            // Arguments are validated before any resource lookup or window work, so bad input
            // throws on the caller's thread.
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentException("Value cannot be empty.", "message");
            }

            if (string.IsNullOrEmpty(actionName))
            {
                throw new ArgumentException("Value cannot be empty.", "actionName");
            }

            if (string.IsNullOrEmpty(title))
            {
                // A null or empty title is built from the icon name. For example, Error looks up
                // "General_Error", giving "<Dialog_Title> - <that text>".
                title = string.Format("{0} - {1}", resourceManager["Dialog_Title"], resourceManager[string.Format("General_{0}", icon)]);
            }

            // The caller's actionName becomes the first custom button, with a localized cancel
            // button as the second.
            var config = new TaskDialogOptions()
            {
                Content = message,
                MainInstruction = title,
                MainIcon = icon,
                CustomButtons = new[] { actionName, resourceManager["Dialog_DetailedDialog_CancelButton"] },
                AllowDialogCancellation = true,
                Title = resourceManager["Dialog_Title"]
            };

            return this.ShowDialogWithCustomButtons(config);
        }

        /// <summary>
        /// Only emailAddress is validated. A null sysaToWebSite formats as an empty string, so the
        /// link href becomes just "buy".
        /// </summary>
        public void GeneralErrorDialog(string emailAddress, string sysaToWebSite)
        {
            if (string.IsNullOrEmpty(emailAddress))
            {
                throw new ArgumentException("Value cannot be empty.", "emailAddress");
            }

            // The content format needs {0} for the buy link and {1} for the email address. The
            // site string is joined directly to "buy", so it must carry its own trailing
            // separator.
            var config = new TaskDialogOptions()
            {
                MainInstruction = resourceManager["Dialog_GeneralError_MainInsturction"],
                Content = string.Format(resourceManager["Dialog_GeneralError_Content"], string.Format("<a href=\"{0}buy\">{1}</a>", sysaToWebSite, resourceManager["Dialog_GeneralError_BuySysaTo"]), emailAddress),
                MainIcon = VistaTaskDialogIcon.Error,
                CustomButtons = new[] { resourceManager["Dialog_GeneralError_OkButton"] },
                AllowDialogCancellation = true,
                Title = resourceManager["Dialog_Title"],
                Callback = (dialog, args, data) =>
                {
                    // Any hyperlink click runs BuyAction. The href itself is not read here.
                    if (args.Notification == VistaTaskDialogNotification.HyperlinkClicked)
                    {
                        this.BuyAction();
                    }

                    // Returned for every notification, so a link click opens the buy page without
                    // the callback doing anything else to the dialog.
                    return false;
                }
            };

            this.ShowDialog(config);
        }

        /// <summary>
        /// The one-button, fire-and-forget variant of DetailedDialogWithAction: same validation and
        /// title fallback, but no result is returned.
        /// </summary>
        public void DetailedDialog(string message, VistaTaskDialogIcon icon = VistaTaskDialogIcon.Error, string title = "")
        {
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentException("Value cannot be empty.", "message");
            }

            if (string.IsNullOrEmpty(title))
            {
                title = string.Format("{0} - {1}", resourceManager["Dialog_Title"], resourceManager[string.Format("General_{0}", icon)]);
            }

            var config = new TaskDialogOptions()
            {
                Content = message,
                MainInstruction = title,
                MainIcon = icon,
                CustomButtons = new[] { resourceManager["Dialog_DetailedDialog_OkButton"] },
                AllowDialogCancellation = true,
                Title = resourceManager["Dialog_Title"]
            };

            this.ShowDialog(config);
        }

        public bool ConfirmDialog(string message, VistaTaskDialogIcon icon = VistaTaskDialogIcon.Warning, string title = "")
        {
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentException("Value cannot be empty.", "message");
            }

            if (string.IsNullOrEmpty(title))
            {
                // Same fallback as the other detailed dialogs. With the default Warning icon, it
                // looks up "General_Warning".
                title = string.Format("{0} - {1}", resourceManager["Dialog_Title"], resourceManager[string.Format("General_{0}", icon)]);
            }

            var config = new TaskDialogOptions()
            {
                Content = message,
                MainInstruction = title,
                MainIcon = icon,
                CustomButtons = new[] { resourceManager["Dialog_DetailedDialog_OkButton"], resourceManager["Dialog_DetailedDialog_CancelButton"] },
                DefaultButtonIndex = 0,
                AllowDialogCancellation = true,
                Title = resourceManager["Dialog_Title"]
            };

            return this.ShowDialogWithCustomButtons(config);
        }

        public async Task<SiteInfo> WebLoginAsync(LoginModel loginModel)
        {
            // The login window is built and shown modally on the dispatcher. Null is returned
            // unless it closes with a true result.
            return await this.dispatcherService.DispatchWithResult(() =>
            {
                // The view receives the same loginModel instance whose SiteResult is read below,
                // so that is where the login outcome comes back.
                var loginView = new LoginView(loginModel, eventAggregator, resourceManager);
                var result = loginView.ShowDialog();
                // ShowDialog returns a nullable bool, so both null and false count as a failed or
                // cancelled login.
                return result != null && result.Value
                    ? loginModel.SiteResult
                    : null;
            });
        }

        public void ShowExpiredDialog(bool isMah)
        {
            // Only the choice of dialog is dispatched here. The chosen method then dispatches its
            // own task dialog through ShowDialog.
            this.dispatcherService.Dispatch(() =>
                {
                    // True shows the buy prompt. False shows the invited-presenter notice.
                    if (isMah)
                    {
                        this.BuySysaToDialog();
                    }
                    else
                    {
                        this.InvitedPresenterDialog();
                    }
                });
        }

        /// <summary>
        /// With allowSeePlans true, index 0 is See plans and index 1 is OK. With it false, OK alone
        /// sits at index 0.
        /// </summary>
        public void SeePlansDialog(bool allowSeePlans)
        {
            var config = new TaskDialogOptions()
            {
                MainInstruction = resourceManager["Dialog_SeePlans_MainInstruction"],
                MainIcon = VistaTaskDialogIcon.Error,
                CustomButtons = allowSeePlans
                    ? new[] { resourceManager["Dialog_SeePlans_SeePlansButton"], resourceManager["Dialog_GeneralError_OkButton"] }
                    : new[] { resourceManager["Dialog_GeneralError_OkButton"] },
                AllowDialogCancellation = true,
                Title = resourceManager["Dialog_Title"],
                Callback = (activeDialog, args, callbackData) =>
                {
                    // Without plans, OK is the only button, at index 0. Returning early keeps that
                    // click from being taken as See plans.
                    if (!allowSeePlans)
                    {
                        return false;
                    }

                    // As in BuySysaToDialog, a click on the second button or a cancel (-1) goes to
                    // the "do not" hook.
                    if (args.Notification == VistaTaskDialogNotification.ButtonClicked && args.ButtonIndex == 0)
                    {
                        SeePlansAction();
                    }
                    else if (args.Notification == VistaTaskDialogNotification.ButtonClicked &&
                        (args.ButtonIndex == 1 || args.ButtonIndex == -1))
                    {
                        DoNotSeePlansAction();
                    }

                    return false;
                }
            };

            this.ShowDialog(config);
        }

        public void ShowMeetingSettings(Meeting inputMeeting)
        {
            // The meeting and its collaborators are captured in the closure, and the window is
            // built on the dispatcher thread. Its dialog result is not used.
            this.dispatcherService.Dispatch(() =>
                {
                    var meetingSettingsView = new MeetingSettingsView(inputMeeting, eventAggregator, resourceManager, siteManager);
                    meetingSettingsView.ShowDialog();
                });
        }

        public void DownloadDialog(string downloadUrl, string sessionId)
        {
            // A new DownloadView is created for each call, with the URL and session id passed to
            // it unchanged.
            this.dispatcherService.Dispatch(() => new DownloadView(downloadUrl, sessionId, eventAggregator, resourceManager, sysaToSystemInfo).ShowDialog());
        }

        public void ShowClientMessageDialog(SiteInfo siteInfo)
        {
            // Each call opens a new modal ClientMessageView for the given site.
            this.dispatcherService.Dispatch(() => new ClientMessageView(siteInfo, eventAggregator, resourceManager).ShowDialog());
        }

        /// <summary>
        /// Kept virtual because the registration uses virtual-method interception, and only virtual
        /// members pick up HandleException.
        /// </summary>
        [HandleException("Error in show dialog")]
        protected virtual void ShowDialog(TaskDialogOptions config)
        {
            // The TaskDialog is constructed inside the dispatched delegate, so it belongs to the
            // dispatcher's thread and not to the caller's.
            this.dispatcherService.Dispatch(() =>
            {
                // A fresh view model wraps the options, so each dialog gets its own state from the
                // same kind of configuration object.
                var dialog = new TaskDialog()
                                    {
                                        DataContext = new TaskDialogViewModel(config),
                                        Icon = TitleImage
                                    };

                // The dialog is owned by the active inspector window when there is one. A zero
                // handle leaves it without an owner.
                var activeWindowHandle = windowHandleResolver.ActiveInspectorHandle();

                if (!activeWindowHandle.Equals(IntPtr.Zero))
                {
                    // The helper object is discarded at once. Setting its Owner records the native
                    // owner on the WPF window itself, which keeps the dialog above the inspector.
                    new WindowInteropHelper(dialog)
                    {
                        Owner = activeWindowHandle
                    };
                }

                // Modal within the dispatched work. When the caller resumes depends on how
                // Dispatch runs the delegate.
                dialog.ShowDialog();
            });
        }

        /// <summary>
        /// Not routed through the dispatcher, so it runs on the caller's thread. It must be called
        /// where a WPF window can be shown, and it returns only after the dialog closes.
        /// </summary>
        private bool ShowDialogWithCustomButtons(TaskDialogOptions config)
        {
            // The view model is kept in a local because its result is read after the dialog
            // closes.
            var viewModel = new TaskDialogViewModel(config);
            var dialog = new TaskDialog()
                             {
                                 DataContext = viewModel,
                                 Icon = TitleImage
                             };

            // The same owner logic as ShowDialog, repeated here because this path skips the
            // dispatcher.
            var activeWindowHandle = windowHandleResolver.ActiveInspectorHandle();

            if (!activeWindowHandle.Equals(IntPtr.Zero))
            {
                new WindowInteropHelper(dialog)
                {
                    Owner = activeWindowHandle
                };
            }

            // Blocks until the user closes the dialog by a button or by cancelling.
            dialog.ShowDialog();

            // Read only after the modal ShowDialog has returned.
            return viewModel.DialogResult == viewModel.NormalButtons.FirstOrDefault(s => s.IsDefault)?.ID;
        }

        /// <summary>
        /// Virtual hooks for the button outcomes. The "not" variants do nothing here.
        /// </summary>
        protected virtual void BuyAction()
        {
            // Runs from the BuySysaToDialog callback on Buy and from a GeneralErrorDialog link
            // click. Overriding it changes both.
            siteManager.ShowSiteBuy();
        }

        /// <summary>
        /// Reached on Not now or cancel in BuySysaToDialog. Subclasses can override it to react to
        /// a declined purchase.
        /// </summary>
        protected virtual void NotBuyAction()
        {
        }

        protected virtual void SeePlansAction()
        {
            // Reached only when SeePlansDialog was opened with allowSeePlans true and its first
            // button was clicked.
            siteManager.ShowSitePricing();
        }

        /// <summary>
        /// Reached on OK or cancel in SeePlansDialog, but only when plans were offered, because the
        /// callback returns early otherwise.
        /// </summary>
        protected virtual void DoNotSeePlansAction()
        {
        }
    }
}
