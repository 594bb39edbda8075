/*
 * Traceroute send-settings snapshot that adds the first and last TTL to probe. The defaults 0 to
 * 128 inclusive yield 129 requests per round.
 */
namespace IcmpCore
{
    public class BeMonitoredItemTraceRouteInternal : BeMonitoredItemInternal
    {
        private int startHop = 0;
        private int endHop = 128;

        public BeMonitoredItemTraceRouteInternal(long id) : base(id)
        {

        }

        public int StartHop
        {
            get { return startHop; }
            set { startHop = value; }
        }

        public int EndHop
        {
            get { return endHop; }
            set { endHop = value; }
        }

    }
}
