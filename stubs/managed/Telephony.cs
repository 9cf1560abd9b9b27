// Stands in for Microsoft.WindowsMobile.Telephony (the phone of the device): Phone.Talk hands the
// number to the GSM line through coredll's tapiRequestMakeCall (the line stand-in in stubs/native).
using System;
using System.Runtime.InteropServices;

namespace Microsoft.WindowsMobile.Telephony
{
    public class Phone
    {
        [DllImport("coredll", CharSet = CharSet.Unicode)]
        private static extern int tapiRequestMakeCall(string destAddress, string appName, string calledParty, string comment);

        /// <summary> Dials the number on the phone line. </summary>
        public void Talk(string phoneNumber)
        {
            int result = tapiRequestMakeCall(phoneNumber, null, null, null);
            if (result != 0)
                throw new InvalidOperationException("tapiRequestMakeCall " + result);
        }
    }
}
