/*
 * Tests the authentication service resolved from a LogicSetup container. Each test scripts the
 * fakes for the stored ticket, the web-login dialog, the service and the updater, then calls Login
 * or Logout. It then reads the calls each fake recorded and the user states published on
 * UserStateChangedEvent. The constructor runs before every test, so each test starts with an empty
 * version-check cache, a passing version check and an empty list of published states.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using System.Threading.Tasks;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Events;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Infrastructure.Models;
using Sysato.Outlook.Infrastructure.Models.Responses;
using Sysato.Outlook.Infrastructure.Models.User;
using Xunit;

namespace Sysato.Tests.Logic
{
    /// <summary>
    /// The version check is cached process-wide, so these tests clear it and don't run in parallel.
    /// </summary>
    [Collection("IsSupportedCache")]
    public class AuthenticationTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own container
        /// and fakes.
        /// </summary>
        private readonly LogicSetup setup = new LogicSetup();
        /// <summary>
        /// Every published UserState in order, so a test can compare the sequence as a comma-joined
        /// string such as "LoggedIn,Logout".
        /// </summary>
        private readonly List<UserState> published = new List<UserState>();

        public AuthenticationTests()
        {
            // Removing the cached entry makes this test's first login call VersionCheck again
            // instead of reusing a result cached by an earlier test.
            MemoryCache.Default.Remove("IsSupportedCache");
            // The default answer is a supported version; the unsupported-version test replaces it,
            // because On overwrites the earlier answer for the same member.
            setup.Updater.On("VersionCheck", a => true);
            // The subscription is made before any service is resolved, so no state published
            // during a test is missed.
            setup.Events.GetEvent<UserStateChangedEvent>().Subscribe(u => published.Add(u.UserState));
        }

        [Fact]
        public async Task StoredTicketLogsInAndLogoutClearsIt()
        {
            // With a stored ticket the web-login dialog is left unscripted; the assertions below
            // show Login authenticating with the stored ticket alone.
            setup.Ticket.Item = new LoginTicket("a@b.c", "t1");
            setup.Service.On("AuthenticateAsync", a => new AuthenticationResponse
            {
                AuthorizationBearer = "s1",
                ClientMessage = new ClientMessage { ParameterName = "AfterAuthUrl", Url = "http://127.0.0.1/news" }
            });
            var auth = setup.Get<IAuthenticateService>();

            Assert.True(await auth.Login());

            // The stored ticket is sent with a null session id, unlike the web-login path, which
            // passes the dialog's SessionId.
            Assert.Equal(new object[] { "t1", null }, setup.Service.Args("AuthenticateAsync").Single());
            Assert.True(auth.IsLoggedIn);
            Assert.Equal("a@b.c", auth.SysaToUser.SysatoEmail);
            // The ClientMessage in the response leads to exactly one client-message dialog.
            Assert.Single(setup.Dialog.Args("ShowClientMessageDialog"));

            auth.Logout();

            // Logout empties the Ticket of the stored LoginTicket; Item itself is still set, or
            // this line would throw.
            Assert.Null(setup.Ticket.Item.Ticket);
            Assert.Equal("LoggedIn,Logout", string.Join(",", published));
            // The browser is sent to the config's LogoutAddress.
            Assert.Equal(LogicSetup.Site + "logout", setup.Browser.Args("Navigate").Single()[0]);
            Assert.Single(setup.Service.Args("Logout"));
        }

        [Fact]
        public async Task WebLoginStoresTheTicketAndAuthenticatesWithIt()
        {
            // No ticket is stored, so Login goes through the web-login dialog, which answers with
            // a session id, email and auto-login ticket.
            setup.Dialog.On("WebLoginAsync", a => new SiteInfo { SessionId = "s0", UserEmail = "w@b.c", AutoLoginTicket = "t2" });
            setup.Service.On("AuthenticateAsync", a => new AuthenticationResponse { AuthorizationBearer = "s2" });

            Assert.True(await setup.Get<IAuthenticateService>().Login());

            // LoginAddress "login?l={0}&f={1}" is filled with the current locale and a frame-id
            // placeholder, giving "login?l=en-US&f=LOGIN_FRAME_ID_PLACEHOLDER".
            Assert.Equal(LogicSetup.Site + "login?l=en-US&f=LOGIN_FRAME_ID_PLACEHOLDER", ((LoginModel)setup.Dialog.Args("WebLoginAsync").Single()[0]).BaseAddress);
            Assert.Equal(new object[] { "t2", "s0" }, setup.Service.Args("AuthenticateAsync").Single());
            // The email from the web login is saved with the new ticket.
            Assert.Equal("w@b.c", setup.Ticket.Item.Email);
            Assert.Equal("LoggedIn", string.Join(",", published));
        }

        [Fact]
        public async Task RefusedWebLoginLogsOutAndFailingServiceIsLoggedNotThrown()
        {
            // The service is not scripted, so AuthenticateAsync finishes with a null response, and
            // the login is refused.
            setup.Dialog.On("WebLoginAsync", a => new SiteInfo { SessionId = "s0", AutoLoginTicket = "t3" });
            var auth = setup.Get<IAuthenticateService>();

            Assert.False(await auth.Login());
            // A refused login clears the ticket and publishes Logout, never LoggedIn.
            Assert.Null(setup.Ticket.Item.Ticket);
            Assert.Equal("Logout", string.Join(",", published));

            // This sets the Ticket on the LoginTicket that the refusal emptied, so the second
            // Login takes the stored-ticket path.
            setup.Ticket.Item.Ticket = "t4";
            setup.Service.On("AuthenticateAsync", a => { throw new System.Exception("down"); });

            Assert.False(await auth.Login());
            // Only the second Login logs, first "AutoLogin error" then "Login error". The
            // exception does not reach the test, and Login returns false.
            Assert.Equal(new[] { "AutoLogin error", "Login error" }, setup.Logger.Args("Log").Select(a => a[0]));
        }

        [Fact]
        public async Task UnsupportedVersionStopsLoginAndIsCached()
        {
            setup.Updater.On("VersionCheck", a => false);
            setup.Ticket.Item = new LoginTicket("a@b.c", "t1");
            var auth = setup.Get<IAuthenticateService>();

            Assert.False(await auth.Login());
            // CheckForUpdate reuses the result cached by Login, as the single VersionCheck call
            // below shows.
            Assert.True(await setup.Get<ISysaToUpdater>().CheckForUpdate());

            Assert.Single(setup.Updater.Args("VersionCheck"));
            Assert.Single(setup.Dialog.Args("UpdateSysaToDialog"));
            // The unsupported version stops Login before any authentication request.
            Assert.Empty(setup.Service.Args("AuthenticateAsync"));
        }

        [Fact]
        public void ClosedClientMessageOpensItsUri()
        {
            // Resolving the service is enough for it to react to ClientMessageCloseEvent; nothing
            // else is called on it.
            setup.Get<IAuthenticateService>();

            setup.Events.GetEvent<ClientMessageCloseEvent>().Publish("http://127.0.0.1/page");

            Assert.Equal("http://127.0.0.1/page", setup.Process.Args("Start").Single()[0]);
        }
    }
}
