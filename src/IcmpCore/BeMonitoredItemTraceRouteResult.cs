using System.Net.NetworkInformation;

namespace IcmpCore
{
    public class BeMonitoredItemTraceRouteResult : BeMonitoredItemResult
    {
        private BeMonitoredItemTraceRoute dest;
        private RoutePathRecordSet record = new RoutePathRecordSet();

        public BeMonitoredItemTraceRouteResult(BeMonitoredItemTraceRoute item)
        {
            this.dest = item;
        }

        public BeMonitoredItemTraceRoute Dest
        {
            get { return dest; }
            internal set { dest = value; }
        }

        public void Update(IcmpPacketResult r)
        {
            if (r.Reply.Status == IPStatus.Success)
            {
                
            }
            else
            {
                if (r.Reply.Status == IPStatus.TtlExpired)
                {
                }
            }
        }

    }
}
