/*
 * Pairs a traceroute target with its recorded paths. Each hop reply goes into a RouteAssembleCache
 * built for that target. When Put returns a path, it is appended to the RoutePathRecordSet; a null
 * return adds nothing.
 */
using System.Net.NetworkInformation;

namespace IcmpCore
{
    public class BeMonitoredItemTraceRouteResult : BeMonitoredItemResult
    {
        private BeMonitoredItemTraceRoute dest;
        internal RoutePathRecordSet record = new RoutePathRecordSet();
        private RouteAssembleCache cache;

        public BeMonitoredItemTraceRouteResult(BeMonitoredItemTraceRoute item)
        {
            this.dest = item;
            this.cache = new RouteAssembleCache(item);
        }

        public BeMonitoredItemTraceRoute Dest
        {
            get { return dest; }
            internal set { dest = value; }
        }

        public void Update(IcmpPacketResult r)
        {
            RoutePathRecord path = cache.Put(r);
            if (path != null)
            {
                record.Add(path);
            }
        }

    }
}
