/*
 * User session states; LoggedIn is 0, so default(UserState) is LoggedIn.
 */
namespace Sysato.Outlook.Infrastructure.Enums
{
    public enum UserState
    {
        LoggedIn = 0,
        Logout,
        AutoUpdate
    }
}
