// Stand-in for TaskDialogInterop (a WPF emulation of the Windows task dialog): the view model that
// the TaskDialog window shows, which runs the callback and keeps the result.
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace TaskDialogInterop
{
    public class TaskDialogButtonData
    {
        public TaskDialogButtonData(int id, string text, bool isDefault)
        {
            ID = id;
            Text = text;
            IsDefault = isDefault;
        }

        // The button's index in TaskDialogOptions.CustomButtons.
        public int ID { get; }

        public string Text { get; }

        public bool IsDefault { get; }
    }

    public class TaskDialogViewModel : IActiveTaskDialog
    {
        // DialogResult while no button has been clicked, and after a cancellation.
        public const int CancelledResult = -1;

        private readonly TaskDialogOptions options;
        private bool finished;

        public TaskDialogViewModel(TaskDialogOptions options)
        {
            this.options = options ?? new TaskDialogOptions();
            var texts = this.options.CustomButtons ?? new string[0];
            var defaultIndex = this.options.DefaultButtonIndex ?? 0;
            NormalButtons = new List<TaskDialogButtonData>();
            for (var i = 0; i < texts.Length; i++)
            {
                NormalButtons.Add(new TaskDialogButtonData(i, texts[i], i == defaultIndex));
            }

            ButtonCommand = new ButtonClickCommand(this);
        }

        // Asks the window to close once the dialog has a result.
        public event EventHandler RequestClose;

        public string Title => options.Title;

        public string MainInstruction => options.MainInstruction;

        public string Content => options.Content;

        public VistaTaskDialogIcon MainIcon => options.MainIcon;

        public bool AllowDialogCancellation => options.AllowDialogCancellation;

        public List<TaskDialogButtonData> NormalButtons { get; }

        // The ID of the clicked button, or CancelledResult.
        public int DialogResult { get; private set; } = CancelledResult;

        // Executed with the clicked TaskDialogButtonData as parameter.
        public ICommand ButtonCommand { get; }

        public void ClickButton(TaskDialogButtonData button)
        {
            if (finished || button == null)
            {
                return;
            }

            if (Notify(VistaTaskDialogNotification.ButtonClicked, button.ID, null))
            {
                return;
            }

            DialogResult = button.ID;
            Finish();
        }

        public void ClickHyperlink(string href)
        {
            Notify(VistaTaskDialogNotification.HyperlinkClicked, CancelledResult, href);
        }

        // Called when the window is about to close; returns false when it must stay open.
        public bool TryCancel()
        {
            if (finished)
            {
                return true;
            }

            if (!AllowDialogCancellation)
            {
                return false;
            }

            Notify(VistaTaskDialogNotification.ButtonClicked, CancelledResult, null);
            finished = true;
            return true;
        }

        private bool Notify(VistaTaskDialogNotification notification, int buttonIndex, string hyperlink)
        {
            var callback = options.Callback;
            return callback != null
                && callback(this, new VistaTaskDialogNotificationArgs(notification, buttonIndex, hyperlink), null);
        }

        private void Finish()
        {
            finished = true;
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        private class ButtonClickCommand : ICommand
        {
            private readonly TaskDialogViewModel owner;

            public ButtonClickCommand(TaskDialogViewModel owner)
            {
                this.owner = owner;
            }

            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                owner.ClickButton(parameter as TaskDialogButtonData);
            }
        }
    }
}
