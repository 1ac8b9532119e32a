/*
 * Maps each RalsatraType value to a new instance of the matching device class, returned as a
 * RalsatraDevice; each call builds a fresh object.
 */
using System;

namespace TalveVio
{
    public class RalsatraFactory
    {
        public RalsatraDevice GetDevice(RalsatraType type)
        {
            switch (type)
            {
                case RalsatraType.RSSW:
                    return new RSSW();
                case RalsatraType.LX80:
                    return new LX80();
                case RalsatraType.LX80S:
                    return new LX80S();
                case RalsatraType.RSSWL:
                    return new RSSWL();
                case RalsatraType.SDIAdptr:
                    return new SDIAdptr();
                case RalsatraType.HydroCam:
                    return new HydroCam();
                case RalsatraType.SmartObserver:
                    return new SmartObserver();
                case RalsatraType.SmartObserverPlus:
                    return new SmartObserverPlus();
                default:
                    // A type value with no case here raises NotSupportedException instead of
                    // yielding null, so callers never receive a null device.
                    throw new NotSupportedException();
            }
        }
    }
}
