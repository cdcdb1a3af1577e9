/*
 * Defines the busy-indicator window and its WindowTitle dependency property, which defaults to an
 * empty string and is set after construction.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Sysato.Outlook.Infrastructure.Interfaces;

namespace Sysato.UserInterface.Windows
{
    /// <summary>
    /// Interaction logic for BusyIndicatorView.xaml
    /// </summary>
    internal partial class BusyIndicatorView : Window
    {
        /// <summary>
        /// Registering under the name "WindowTitle" lets XAML bindings target this property.
        /// </summary>
        public static readonly DependencyProperty WindowTitleProperty =
        DependencyProperty.Register("WindowTitle", typeof(string),
        typeof(BusyIndicatorView), new PropertyMetadata(string.Empty)
        );

        public BusyIndicatorView(ILogger logger)
        {
            // If loading the XAML throws, the exception is logged and traced instead of rethrown,
            // so the window object is still created, possibly without its content.
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                logger.Log(ex);
                Trace.WriteLine(string.Format("{0} >> Error in BusyIndicatorView Constructor: {1}", DateTime.UtcNow, ex.Message));
            }

        }

        public string WindowTitle
        {
            get { return (string)GetValue(WindowTitleProperty); }
            set { SetValue(WindowTitleProperty, value); }
        }
    }
}
