// Stand-in for the Outlook interop assembly (Microsoft.Office.Interop.Outlook): recipients and the
// address entries behind them, with only the members the add-in calls. Plain interfaces (no COM);
// an in-memory Outlook implements them. Collections are 1-based.
namespace Microsoft.Office.Interop.Outlook
{
    public interface Recipients
    {
        // Count and the indexer are what the project's RecipientCollection enumerates with.
        int Count { get; }

        Recipient this[object Index] { get; }

        bool ResolveAll();
    }

    public interface Recipient
    {
        string Name { get; }

        string Address { get; }

        bool Sendable { get; }

        AddressEntry AddressEntry { get; }

        bool Resolve();
    }

    public interface AddressEntry
    {
        string Name { get; }

        string Address { get; }

        OlAddressEntryUserType AddressEntryUserType { get; }

        ExchangeUser GetExchangeUser();

        ExchangeDistributionList GetExchangeDistributionList();

        ContactItem GetContact();
    }

    public interface ExchangeUser
    {
        string PrimarySmtpAddress { get; }
    }

    public interface ExchangeDistributionList
    {
        string PrimarySmtpAddress { get; }
    }

    public interface ContactItem
    {
        string Email1Address { get; }
    }
}
