namespace Sysato.Outlook.Updater.Resources
{
    /// <summary>
    /// The updater's strings (Resources.resx), read through IResourceManager.
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("Sysato.Outlook.Updater.Resources.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
    }
}
