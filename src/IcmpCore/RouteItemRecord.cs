/*
 * A record holding one RouteItem, fixed at construction, on top of what BeMonitoredItemRecord
 * keeps.
 */
namespace IcmpCore
{
    public class RouteItemRecord : BeMonitoredItemRecord
    {
        public readonly RouteItem Item;

        public RouteItemRecord(RouteItem Item)
        {
            this.Item = Item;
        }
    }
}
