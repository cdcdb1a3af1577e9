/*
 * Reads and writes the add-in's state on one Outlook appointment: the BillingInformation marker, a
 * meeting id and JSON meeting data kept as text user properties, plus meeting status, UTC times
 * and organizer. Reads of user properties fall back to a named MAPI string property through
 * PropertyAccessor, and the protected property helpers can fall back further to the series master
 * through MasterAppointmentItemWrapper. The organizer and cached-mode lookups are lazy, so they
 * reach Outlook only on first use. Dispose releases the organizer if it was created and then the
 * appointment, and nulls the reference; the user-property helpers then return null or do nothing.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Sysato.Outlook.Infrastructure.Attributes;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Wrappers;
using Newtonsoft.Json;
using Office = Microsoft.Office.Interop.Outlook;
using Sysato.Outlook.Infrastructure.Models;

namespace Sysato.Outlook
{
    public class OutlookAppointmentStateInfo : IOutlookAppointmentStateInfo
    {
        /// <summary>
        /// GetUserProperty appends a key to this prefix to build its fallback schema name; for
        /// example, the id key becomes StringPropertyAccessorKey + "jmMeetingId".
        /// </summary>
        public const string StringPropertyAccessorKey = "http://schemas.microsoft.com/mapi/string/{FFF40745-D92F-4C11-9E14-92701F001EB3}/";
        public const string SysaToKey = "join.me";
        /// <summary>
        /// This user property holds JSON that GetAppointmentMailAddress deserialises into
        /// MeetingData.
        /// </summary>
        protected const string JmMeetingKey = "jmMeeting";
        /// <summary>
        /// The value stored under this key decides IsSentSysaToMeeting, and RemoveSysaToMeetingId
        /// deletes it.
        /// </summary>
        protected const string JmMeetingIdKey = "jmMeetingId";

        /// <summary>
        /// Evaluated only on first OrganizerAddress access; Dispose checks IsValueCreated so it
        /// never calls GetOrganizer just to release the result.
        /// </summary>
        protected readonly Lazy<Office.AddressEntry> Organizer;
        protected readonly ISysaToUser User;

        /// <summary>
        /// A fresh Guid per instance, used as the file name of the MSG copy, so copies saved by
        /// different instances do not overwrite each other.
        /// </summary>
        protected readonly Guid Id = Guid.NewGuid();

        public OutlookAppointmentStateInfo(Office.AppointmentItem appointmentItem, ISysaToUser user)
        {
            AppointmentItem = appointmentItem;
            // Both lazies read AppointmentItem only when first evaluated, so the constructor makes
            // no COM calls.
            IsCachedMode = new Lazy<bool>(GetCachedMode);
            Organizer = new Lazy<Office.AddressEntry>(GetAppointmentItemOrganizer);
            User = user;
        }

        public bool HasAppointment
        {
            get { return AppointmentItem != null; }
        }
        public string BillingInformation
        {
            get { return AppointmentItem.BillingInformation; }
        }

        public string OrganizerSysatoEmail
        {
            get
            {
                return GetAppointmentMailAddress();
            }
        }

        public string OrganizerAddress
        {
            get { return Organizer.Value.Address; }
        }

        public string CurrentUserAddress
        {
            get { return User.UserAddress; }
        }
        public string CurrentUserSysatoMail
        {
            get { return User.SysatoEmail; }
        }

        public DateTime StartUtc
        {
            get { return AppointmentItem.StartUTC; }
        }

        public DateTime EndUtc
        {
            get { return AppointmentItem.EndUTC; }
        }

        public string EntryId
        {
            get { return AppointmentItem.EntryID; }
        }

        public MeetingType MeetingStatus
        {
            // Reads and writes go through GetMeetingType and SetMeetingType, which map MeetingType
            // and OlMeetingStatus one to one.
            get { return GetMeetingType(); }
            set { SetMeetingType(value); }
        }

        /// <summary>
        /// The meeting counts as an add-in meeting only when BillingInformation exactly equals
        /// SysaToKey, compared case-sensitively.
        /// </summary>
        public bool IsSysaToMeeting
        {
            get
            {
                return BillingInformation == SysaToKey;
            }
        }
        public bool IsSentSysaToMeeting
        {
            get
            {
                int meetingId;
                // True only when the stored id parses as an Int32: "12345" gives true, while null,
                // "abc" or a number above int.MaxValue gives false.
                return int.TryParse(GetSysaToMeetingId(), out meetingId);
            }
        }

        protected Office.AppointmentItem AppointmentItem { get; private set; }

        // ReSharper disable once InconsistentNaming
        protected Lazy<bool> IsCachedMode { get; private set; }

        /// <summary>
        /// A second call returns at once because AppointmentItem is already null. The organizer is
        /// released before the appointment it was read from.
        /// </summary>
        public virtual void Dispose()
        {
            if (AppointmentItem == null)
                return;
            if (Organizer.IsValueCreated && Organizer.Value != null)
                ComObjects.Release(Organizer.Value);
            ComObjects.Release(AppointmentItem);
            AppointmentItem = null;
        }

        [HandleException("Error in GetSysaToMeetingId")]
        public virtual string GetSysaToMeetingId()
        {
            return GetUserProperty(JmMeetingIdKey);
        }

        [HandleException("Error in SetSysaToMeetingId")]
        public virtual void SetSysaToMeetingId(string sysaToMeetingId)
        {
            // Empty input is rejected even after Dispose, because this check comes before the null
            // check. Because null is rejected, this method can never reach the delete branch of
            // SetUserProperty.
            if (string.IsNullOrEmpty(sysaToMeetingId)) throw new ArgumentException("Value cannot be empty.", "sysaToMeetingId");
            if (AppointmentItem == null) return;

            SetUserProperty(JmMeetingIdKey, sysaToMeetingId);

            // Persist the join.me meetingId so we can find it later if required.
            if (!IsCachedMode.Value)
                AppointmentItem.SaveAs(string.Format("{0}/{1}", Path.GetTempPath(), Id), Office.OlSaveAsType.olMSG);
        }

        public string GetAppointmentMailAddress()
        {
            // An absent or empty property gives null. Otherwise the value is parsed with
            // Newtonsoft, so malformed JSON throws from here.
            var value = GetUserProperty(JmMeetingKey);
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            var jmMeetingData = JsonConvert.DeserializeObject<MeetingData>(value);
            // A JSON value of "null" deserialises to null, and the ?. operator turns that into a
            // null result.
            return jmMeetingData?.UserEmail;
        }

        /// <summary>
        /// Always clears BillingInformation, so IsSysaToMeeting becomes false. The stored meeting
        /// id is deleted only when isFullRemove is true.
        /// </summary>
        public void RemoveSysaToInfo(bool isFullRemove = false, bool removeSubject = true, bool removeLocation = true)
        {
            if (AppointmentItem == null)
                return;

            // Nothing here calls Save. With isFullRemove, DeleteUserProperty's Save also persists
            // these cleared fields, but only if a meeting id property existed.
            AppointmentItem.BillingInformation = string.Empty;
            if (removeSubject)
            {
            AppointmentItem.Subject = string.Empty;
            }
            if (removeLocation)
            {
            AppointmentItem.Location = string.Empty;
        }

            if (!isFullRemove)
                return;

            RemoveSysaToMeetingId();
        }

        [HandleException("Error in Remove SysaTo MeetingId")]
        protected virtual void RemoveSysaToMeetingId()
        {
            if (AppointmentItem == null)
                return;

            DeleteUserProperty(JmMeetingIdKey);
        }

        /// <summary>
        /// Tries this item first, then the series master. When copyMasterProperty is set and the
        /// master had a value, the value is written onto this item so later reads find it locally.
        /// For a non-recurring item, the wrapper's Value is this same item, so the item is simply
        /// read twice.
        /// </summary>
        protected string GetAppointmentItemProperty(string schemaName, bool copyMasterProperty = false)
        {
            var propertyValue = GetAppointmentItemProperty(AppointmentItem, schemaName);
            if (propertyValue != null)
                return propertyValue;

            // Disposing the wrapper at the end of the using releases the master only when one was
            // fetched.
            using (var masterAppointmentItem = new MasterAppointmentItemWrapper(AppointmentItem))
            {
                propertyValue = GetAppointmentItemProperty(masterAppointmentItem.Value, schemaName);
                if (!copyMasterProperty || propertyValue == null)
                    return propertyValue;

                using (var propertyAccessor = RcwWrapper.Create(AppointmentItem.PropertyAccessor))
                {
                    propertyAccessor.Value.SetProperty(schemaName, propertyValue);
                }
                return propertyValue;
            }
        }

        protected void SetAppointmentItemProperty(string schemaName, string propertyValue, Office.AppointmentItem appointmentItem = null)
        {
            // Targets the given item, or this instance's own item when none is passed; the
            // accessor wrapper is disposed right after the single SetProperty call.
            using (var propertyAccessor = RcwWrapper.Create((appointmentItem ?? AppointmentItem).PropertyAccessor))
            {
                propertyAccessor.Value.SetProperty(schemaName, propertyValue);
            }
        }

        /// <summary>
        /// Writes to the master when this item is an occurrence or an exception; otherwise the
        /// wrapper's Value is this item, so the write lands here.
        /// </summary>
        protected void SetMasterAppointmentItemProperty(string schemaName, string propertyValue)
        {
            using (var masterAppointmentItem = new MasterAppointmentItemWrapper(AppointmentItem))
            {
                SetAppointmentItemProperty(schemaName, propertyValue, masterAppointmentItem.Value);
            }
        }

        /// <summary>
        /// Creates a missing property as olText, with printing disabled, only when there is a value
        /// to store. A null value deletes an existing property. Unlike DeleteUserProperty, this
        /// method never calls Save.
        /// </summary>
        protected void SetUserProperty(string key, string value)
        {
            if (AppointmentItem == null)
                return;

            var userProperty = AppointmentItem.UserProperties[key];
            if (userProperty == null && value != null)
            {
                AppointmentItem.UserProperties.Add(key, Office.OlUserPropertyType.olText, Type.Missing, Type.Missing);
                userProperty = AppointmentItem.UserProperties[key];
                userProperty.DisablePrint();
            }

            if (value == null)
            {
                if (userProperty != null)
                    userProperty.Delete();
                return;
            }
            // This line is reached only with a non-null value, and the branch above guarantees the
            // property exists by then.
            userProperty.Value = value;
        }

        protected void DeleteUserProperty(string key)
        {
            if (AppointmentItem == null)
            {
                return;
            }
            // When no property has this key, the method returns without saving; otherwise it
            // deletes the property and saves the item.
            var userProperty = AppointmentItem.UserProperties[key];
            if (userProperty == null)
            {
                return;
            }
            userProperty.Delete();
            AppointmentItem.Save();
        }

        /// <summary>
        /// A user property with a non-null Value wins and is converted with ToString. Otherwise,
        /// for key "jmMeetingId", the schema StringPropertyAccessorKey + "jmMeetingId" is read, and
        /// a COMException from that read yields null.
        /// </summary>
        protected string GetUserProperty(string key)
        {
            if (AppointmentItem == null)
            {
                return null;
            }

            string returnValue = null;

            var userProperty = AppointmentItem.UserProperties[key];
            if (userProperty != null && userProperty.Value != null)
            {
                returnValue = userProperty.Value.ToString();
            }

            if (returnValue == null)
            {
                returnValue = GetAppointmentItemProperty(AppointmentItem, StringPropertyAccessorKey + key);
            }
            return returnValue;
        }

        /// <summary>
        /// Returns null for a null item and for a COMException, which PropertyAccessor.GetProperty
        /// raises when the property is not set on the item.
        /// </summary>
        private static string GetAppointmentItemProperty(Office.AppointmentItem appointmentItem, string schemaName)
        {
            if (appointmentItem == null)
                return null;

            try
            {
                using (var propertyAccessor = RcwWrapper.Create(appointmentItem.PropertyAccessor))
                {
                    return propertyAccessor.Value.GetProperty(schemaName).ToString();
                }
            }
            catch (COMException)
            {
                return null;
            }
        }

        /// <summary>
        /// Any failure counts as not cached, which makes SetSysaToMeetingId save the MSG copy.
        /// </summary>
        private bool GetCachedMode()
        {
            // The Application object is released as soon as the namespace is obtained. The store
            // is released inside the nameSpace check, which loses nothing, since a store can be
            // obtained only after a namespace was.
            Office._NameSpace nameSpace = null;
            Office.Store store = null;
            try
            {
                Office.Application application = AppointmentItem.Application;
                try
                {
                    nameSpace = application.GetNamespace("MAPI");
                }
                finally
                {
                    ComObjects.Release(application);
                }

                if (nameSpace == null)
                    return false;

                store = nameSpace.DefaultStore;
                // True only when a default store exists and it is cached Exchange; any exception
                // along the way counts as false.
                return store != null && store.IsCachedExchange;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (nameSpace != null)
                {
                    ComObjects.Release(nameSpace);
                    if (store != null) 
                        ComObjects.Release(store);
                }
            }
        }

        private Office.AddressEntry GetAppointmentItemOrganizer()
        {
            return AppointmentItem.GetOrganizer();
        }

        /// <summary>
        /// Maps the status one to one, and SetMeetingType is its exact inverse; for example,
        /// olMeetingReceived reads as MeetingRequestUpdate and writes back as olMeetingReceived.
        /// Any unlisted status throws.
        /// </summary>
        private MeetingType GetMeetingType()
        {
            switch (AppointmentItem.MeetingStatus)
            {
                case Office.OlMeetingStatus.olNonMeeting:
                    return MeetingType.Meeting;
                case Office.OlMeetingStatus.olMeeting:
                    return MeetingType.MeetingRequest;
                case Office.OlMeetingStatus.olMeetingReceived:
                    return MeetingType.MeetingRequestUpdate;
                case Office.OlMeetingStatus.olMeetingCanceled:
                    return MeetingType.MeetingCancellation;
                case Office.OlMeetingStatus.olMeetingReceivedAndCanceled:
                    // A meeting that was received and then cancelled is reported as NotSupported, not
                    // MeetingCancellation. SetMeetingType maps the same pair back.
                    return MeetingType.NotSupported;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void SetMeetingType(MeetingType value)
        {
            switch (value)
            {
                case MeetingType.MeetingRequest:
                    AppointmentItem.MeetingStatus = Office.OlMeetingStatus.olMeeting;
                    break;
                case MeetingType.MeetingRequestUpdate:
                    AppointmentItem.MeetingStatus = Office.OlMeetingStatus.olMeetingReceived;
                    break;
                case MeetingType.NotSupported:
                    AppointmentItem.MeetingStatus = Office.OlMeetingStatus.olMeetingReceivedAndCanceled;
                    break;
                case MeetingType.MeetingCancellation:
                    AppointmentItem.MeetingStatus = Office.OlMeetingStatus.olMeetingCanceled;
                    break;
                case MeetingType.Meeting:
                    AppointmentItem.MeetingStatus = Office.OlMeetingStatus.olNonMeeting;
                    break;
                default:
                    // An unmapped MeetingType throws, with the value's name passed as the
                    // exception's parameter name.
                    throw new ArgumentOutOfRangeException(value.ToString());
            }
        }
    }
}
