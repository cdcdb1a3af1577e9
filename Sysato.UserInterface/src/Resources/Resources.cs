using System.Drawing;

namespace Sysato.UserInterface.Resources
{
    /// <summary>
    /// The images of the dialogs, embedded as files beside this class.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap jm_op_modern_logo_48
        {
            get { return new Bitmap(typeof(Resources), "jm_op_modern_logo_48.png"); }
        }
    }
}
