// Stands in for Xam.Plugins.Messaging (Plugin.Messaging, not served): the phone dialer; numbers dialled are recorded.
using System;
using System.Collections.Generic;

namespace Plugin.Messaging
{
    public static class CrossMessaging
    {
        public static MessagingImplementation Current { get; } = new MessagingImplementation();
    }

    public class MessagingImplementation
    {
        public PhoneCallTask PhoneDialer { get; } = new PhoneCallTask();
    }

    public class PhoneCallTask
    {
        // Whether the device can place a call (a phone can; a test may say it cannot).
        public bool CanMakePhoneCall { get; set; } = true;

        public List<string> DialledNumbers { get; } = new List<string>();

        public void MakePhoneCall(string number, string name = null)
        {
            if (string.IsNullOrWhiteSpace(number))
                throw new ArgumentNullException(nameof(number));
            if (!CanMakePhoneCall)
                return;
            lock (DialledNumbers)
                DialledNumbers.Add(number);
        }
    }
}
