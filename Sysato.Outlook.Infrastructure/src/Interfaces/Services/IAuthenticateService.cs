/*
 * Login, auto-login and logout for the user, exposing the ISysaToUser and the login flags.
 */
using System.Threading.Tasks;

namespace Sysato.Outlook.Infrastructure.Interfaces.Services
{
    public interface IAuthenticateService
    {
        Task<bool> Login();
        void Logout();

        Task<bool> AutoLogin();

        ISysaToUser SysaToUser { get; }

        bool IsLoggedIn { get; }
        bool CanAutoLogin { get; }
    }
}
