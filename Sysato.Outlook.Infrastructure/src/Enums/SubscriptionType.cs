/*
 * Subscription tiers with fixed numbers; Free is 0, so it is the default value.
 */
namespace Sysato.Outlook.Infrastructure.Enums
{
    public enum SubscriptionType
    {
        Free = 0,
        Trial = 1,
        Pro = 2,
        Business = 3,
        Lite = 4
    }
}
