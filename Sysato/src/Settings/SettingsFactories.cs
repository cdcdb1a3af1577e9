namespace Sysato.Settings
{
    using System.IO;

    using Sysato.Interfaces;
    using Sysato.Outlook.Infrastructure.Interfaces;
    using Sysato.Outlook.Infrastructure.Models.User;

    using Microsoft.Practices.Unity;

    /// <summary>
    /// Each user's meeting settings in a file of their own under the add-in's data folder.
    /// </summary>
    public class UserSettingsFactory : IUserSettingsFactory
    {
        private readonly string folder;

        public UserSettingsFactory(string folder)
        {
            this.folder = folder;
        }

        public ISettings<UserSettings> Create(string userEmail)
        {
            return new FileSettings<UserSettings>(Path.Combine(this.folder, "settings_" + userEmail + ".xml"));
        }
    }

    /// <summary>
    /// The settings kept in an appointment, built by the container so that their exception
    /// handling attributes apply.
    /// </summary>
    public class AppointmentSettingsFactory : IAppointmentSettingsFactory
    {
        private readonly IUnityContainer container;

        public AppointmentSettingsFactory(IUnityContainer container)
        {
            this.container = container;
        }

        public ISettings<UserSettings> Create(IOutlookAppointment appointment)
        {
            return this.container.Resolve<AppointmentSettings<UserSettings>>(new DependencyOverrides
            {
                { typeof(IOutlookAppointment), appointment }
            });
        }
    }
}
