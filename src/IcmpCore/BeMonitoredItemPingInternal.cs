/*
 * Ping variant of the send-settings snapshot, adding nothing to the base settings.
 */
namespace IcmpCore
{
    public class BeMonitoredItemPingInternal:BeMonitoredItemInternal
    {
        public BeMonitoredItemPingInternal(long id) : base(id)
        {

        }

    }
}
