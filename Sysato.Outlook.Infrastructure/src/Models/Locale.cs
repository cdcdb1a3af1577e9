namespace Sysato.Outlook.Infrastructure.Models
{
    /// <summary>
    /// Name is a culture name such as "en-US".
    /// </summary>
    public class Locale
    {
        public Locale(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
