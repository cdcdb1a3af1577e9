// Stand-in for Outlook itself (a host program that can't be had here): recipients and the address
// entries behind them, in memory. Collections are 1-based.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Outlook;

namespace OutlookStandIn
{
    public class OutlookRecipients : Recipients
    {
        internal List<Recipient> Items { get; } = new List<Recipient>();

        public int Count => Items.Count;

        public Recipient this[object Index] => Items[Convert.ToInt32(Index) - 1];

        public bool ResolveAll()
        {
            return Items.All(recipient => recipient.Resolve());
        }

        // host side: a user invites an attendee; the type tells what kind of entry stands behind
        // the address
        public OutlookRecipient Add(string name, string address, OlAddressEntryUserType type = OlAddressEntryUserType.olSmtpAddressEntry)
        {
            var recipient = new OutlookRecipient(name, address, type);
            Items.Add(recipient);
            return recipient;
        }
    }

    public class OutlookRecipient : Recipient
    {
        public OutlookRecipient(string name, string address, OlAddressEntryUserType type = OlAddressEntryUserType.olSmtpAddressEntry)
        {
            Name = name;
            Address = address;
            AddressEntry = new OutlookAddressEntry(name, address, type);
        }

        public string Name { get; }

        public string Address { get; }

        // host side: false for a recipient that can't be sent to, such as a room
        public bool Sendable { get; set; } = true;

        public AddressEntry AddressEntry { get; }

        public bool Resolve()
        {
            return true;
        }
    }

    // An entry of the address book. An Exchange user or distribution list, or a contact, answers as
    // that user, list or contact itself, with the entry's address as its SMTP address.
    public class OutlookAddressEntry : AddressEntry, ExchangeUser, ExchangeDistributionList, ContactItem
    {
        public OutlookAddressEntry(string name, string address, OlAddressEntryUserType type)
        {
            Name = name;
            Address = address;
            AddressEntryUserType = type;
        }

        public string Name { get; }

        public string Address { get; }

        public OlAddressEntryUserType AddressEntryUserType { get; }

        public string PrimarySmtpAddress => Address;

        public string Email1Address => Address;

        public ExchangeUser GetExchangeUser()
        {
            return AddressEntryUserType == OlAddressEntryUserType.olExchangeUserAddressEntry
                || AddressEntryUserType == OlAddressEntryUserType.olExchangeRemoteUserAddressEntry ? this : null;
        }

        public ExchangeDistributionList GetExchangeDistributionList()
        {
            return AddressEntryUserType == OlAddressEntryUserType.olExchangeDistributionListAddressEntry ? this : null;
        }

        public ContactItem GetContact()
        {
            return AddressEntryUserType == OlAddressEntryUserType.olOutlookContactAddressEntry ? this : null;
        }
    }
}
