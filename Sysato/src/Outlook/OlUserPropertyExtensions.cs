/*
 * Clears one flag bit in a user property's format value, leaving the other bits as they were. It
 * reads and writes the value late-bound through InvokeMember on a dispatch-ID name, and ignores a
 * null property.
 */
namespace Sysato.Outlook
{
    using System.Reflection;

    using Microsoft.Office.Interop.Outlook;

    public static class OlUserPropertyExtensions
    {
        // https://msdn.microsoft.com/en-us/library/office/ff867922.aspx
        public static void DisablePrint(this UserProperty property)
        {
            if (property == null)
            {
                return;
            }

            const long olUserPropertyFormatPacked = 4;
            const string olUserPropertyFormat = "[DispID=107]";
            var type = property.GetType();

            var format = long.Parse(type.InvokeMember(olUserPropertyFormat, BindingFlags.GetProperty, null, property, null).ToString());
            // Clears only the bit valued 4: a format of 6 becomes 2, and a format of 3 stays 3.
            format &= ~olUserPropertyFormatPacked;

            var parameters = new object[] { format };
            type.InvokeMember(olUserPropertyFormat, BindingFlags.SetProperty, null, property, parameters);
        }
    }
}
