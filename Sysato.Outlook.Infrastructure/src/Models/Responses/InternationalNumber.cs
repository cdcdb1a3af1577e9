using System.ComponentModel;

namespace Sysato.Outlook.Infrastructure.Models.Responses
{
    /// <summary>
    /// A dial-in number; Priority marks the countries whose numbers go into the invitation, and
    /// Selected is the same flag under the name the settings window watches.
    /// </summary>
    public class InternationalNumber : INotifyPropertyChanged
    {
        private bool priority;

        public event PropertyChangedEventHandler PropertyChanged;

        public string CountryCode { get; set; }
        public string Number { get; set; }

        public bool Priority
        {
            get { return priority; }
            set
            {
                priority = value;
                var handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(nameof(Priority)));
                    handler(this, new PropertyChangedEventArgs(nameof(Selected)));
                }
            }
        }

        public bool Selected
        {
            get { return Priority; }
            set { Priority = value; }
        }
    }
}
