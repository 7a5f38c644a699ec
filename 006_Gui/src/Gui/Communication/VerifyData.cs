/*
 * Holds the state of one request to verify or unverify the target: the requested type, a target
 * CRC, a timer built from 30 * 1000 and a countdown. Each observed SystemOperatingState is passed
 * to CheckSuccess, which reports whether the request has taken effect. Setting Type rearms the
 * countdown, so it should come before the checks.
 */
using System;

using MeldaRo.Communication;
using MeldaRo.Communication.CommunicationLayer;
using MeldaRo.Communication.CommunicationLayer.CyclicCommands;
using MeldaRo.Gui.Resources;
using MeldaRo.ProjectConfiguration.Target.Sdo;
using MeldaRo.Tools;


namespace MeldaRo.Gui.Communication
{
    internal sealed class VerifyData
    {
        internal enum VerifyType
        {
            Unverify = 0,
            Verify = 1
        }

        private VerifyType myType;

        internal UInt32 CrcTarget { get; set; }
        internal VerifyType Type
        {
            private get { return myType; }
            set
            {
                myType = value;
                // Rearms the unverify countdown. For an unverify request, the first four
                // unverified readings still return false and the fifth returns true.
                myUnverifiedCounter = 4;
            }
        }
        internal readonly TimeInterval VerifyTimeout = new TimeInterval(30 * 1000);

        internal string VerifyTypeResourceString
        {
            get
            {
                if (VerifyType.Verify == Type)
                {
                    return Resource.GuiVerifyTypeVerify;
                }
                return Resource.GuiVerifyTypeUnverify;
            }
        }

        public override string ToString()
        {
            return String.Format("type = {0}, CRC-target = 0x{1:X}, elapsed = {2} ms", Type, CrcTarget, VerifyTimeout.GetElapsedMilliseconds());
        }

        /// <summary>
        /// Stays 0 until Type is first set, because the field defaults to zero. Until then, an
        /// unverify check succeeds on its first unverified reading.
        /// </summary>
        private uint myUnverifiedCounter;
        
        internal bool CheckSuccess(SystemOperatingState operatingState)
        {
            bool result;
            if (VerifyType.Verify == Type)
            {
                result = operatingState.IsVerified();
            }
            else
            {
                result = !operatingState.IsVerified();
                // A verified reading leaves the counter unchanged, so the unverified readings that
                // count down need not come one after another.
                if (result && myUnverifiedCounter > 0)
                {
                    myUnverifiedCounter--;
                    result = false;
                }
            }
            return result;
        }
    }
}

namespace MeldaRo.Gui.Tools.AdornedControl
{
    /// <summary>
    /// Enumeration of possible placements of the <see cref="System.Windows.Documents.Adorner"/>.
    /// </summary>
    public enum AdornerPlacement
    {
        /// <summary>
        /// Inside of the adorned control.
        /// </summary>
        Inside,
        /// <summary>
        /// Outside of the adorned control.
        /// </summary>
        Outside,
    }
}
