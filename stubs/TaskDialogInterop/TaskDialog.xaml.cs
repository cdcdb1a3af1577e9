// Stand-in for TaskDialogInterop (a WPF emulation of the Windows task dialog): the dialog window's
// code-behind. It fills the content text (with its links), closes when the view model has a result
// and treats any other close as a cancellation.
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace TaskDialogInterop
{
    public partial class TaskDialog : Window
    {
        private static readonly Regex Link = new Regex("<a\\s+href=\"([^\"]*)\"\\s*>(.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private TaskDialogViewModel viewModel;

        public TaskDialog()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (viewModel != null && !viewModel.TryCancel())
            {
                e.Cancel = true;
            }

            base.OnClosing(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                Close();
                return;
            }

            base.OnPreviewKeyDown(e);
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (viewModel != null)
            {
                viewModel.RequestClose -= OnRequestClose;
            }

            viewModel = DataContext as TaskDialogViewModel;
            if (viewModel != null)
            {
                viewModel.RequestClose += OnRequestClose;
            }

            FillContent(viewModel?.Content);
        }

        private void OnRequestClose(object sender, EventArgs e)
        {
            Close();
        }

        private void FillContent(string content)
        {
            ContentText.Inlines.Clear();
            if (string.IsNullOrEmpty(content))
            {
                ContentText.Visibility = Visibility.Collapsed;
                return;
            }

            ContentText.Visibility = Visibility.Visible;
            var position = 0;
            foreach (Match match in Link.Matches(content))
            {
                ContentText.Inlines.Add(new Run(content.Substring(position, match.Index - position)));
                var href = match.Groups[1].Value;
                var link = new Hyperlink(new Run(match.Groups[2].Value));
                link.Click += (s, args) => viewModel?.ClickHyperlink(href);
                ContentText.Inlines.Add(link);
                position = match.Index + match.Length;
            }

            ContentText.Inlines.Add(new Run(content.Substring(position)));
        }
    }
}
