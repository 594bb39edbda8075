/*
 * Holds the monitored ping and traceroute targets, each wrapped in a result object. Every public
 * method locks the instance because IcmpMachine's creator and reply threads share it. The creator
 * thread polls the GetNowNeed methods, which advance each item's slot counter and return settings
 * snapshots for due items. The reply thread calls PutResult, which routes each reply by request
 * type and id to its result object. Add, delete and pause match targets with Equals on the
 * monitored item.
 */
using System;
using System.Collections.Generic;

namespace IcmpCore
{
    public class BeMonitoredItemResultList
    {
        internal List<BeMonitoredItemPingResult> pingList = new List<BeMonitoredItemPingResult>();
        internal List<BeMonitoredItemTraceRouteResult> traceRouteList = new List<BeMonitoredItemTraceRouteResult>();

        public void PutResult(IcmpPacketResult r)
        {
            Console.WriteLine("get a result");
            lock (this)
            {
                // Types other than Ping and TraceRoute are dropped, as are ids with no matching
                // item, such as a reply arriving after its item was deleted.
                if (r.RequestType == IcmpPacketReqeustType.Ping)
                {
                    foreach (BeMonitoredItemPingResult itemResult in pingList)
                    {
                        // Only the first result with this id is updated.
                        if (itemResult.Dest.requestId == r.RequestId)
                        {
                            itemResult.Update(r);
                            break;
                        }
                    }
                }
                else if (r.RequestType == IcmpPacketReqeustType.TraceRoute)
                {
                    foreach (BeMonitoredItemTraceRouteResult itemResult in traceRouteList)
                    {
                        if (itemResult.Dest.requestId == r.RequestId)
                        {
                            itemResult.Update(r);
                            break;
                        }
                    }
                }
            }
        }

        public ICollection<BeMonitoredItemPingInternal> GetNowNeedPingItems()
        {
            List<BeMonitoredItemPingInternal> result = new List<BeMonitoredItemPingInternal>();
            lock (this)
            {
                DateTime now = DateTime.Now;
                foreach (BeMonitoredItemPingResult itemResult in pingList)
                {
                    // IsDue also advances the counter, so a slot is returned at most once however
                    // often the loop polls within one interval.
                    if (IsDue(itemResult, itemResult.Dest, now))
                    {
                        // Parsing the text form gives the snapshot its own IPAddress object
                        // instead of the item's.
                        System.Net.IPAddress ip = System.Net.IPAddress.Parse(itemResult.Dest.Address.ToString());
                        // The snapshot carries the item's RequestId so PutResult can match replies
                        // to it.
                        BeMonitoredItemPingInternal itemIP = new BeMonitoredItemPingInternal(itemResult.Dest.RequestId);
                        itemIP.Address = ip;
                        itemIP.DontFragment = itemResult.Dest.DontFragment;
                        itemIP.PacketSize = itemResult.Dest.PacketSize;
                        itemIP.TimeOut = itemResult.Dest.TimeOut;

                        result.Add(itemIP);
                    }
                }
            }
            return result;
        }


        public ICollection<BeMonitoredItemTraceRouteInternal> GetNowNeedTraceRouteItems()
        {
            List<BeMonitoredItemTraceRouteInternal> result = new List<BeMonitoredItemTraceRouteInternal>();

            lock (this)
            {
                DateTime now = DateTime.Now;
                foreach (BeMonitoredItemTraceRouteResult itemResult in traceRouteList)
                {
                    if (IsDue(itemResult, itemResult.Dest, now))
                    {
                        System.Net.IPAddress ip = System.Net.IPAddress.Parse(itemResult.Dest.Address.ToString());
                        BeMonitoredItemTraceRouteInternal itemIP = new BeMonitoredItemTraceRouteInternal(itemResult.Dest.RequestId);
                        itemIP.Address = ip;
                        itemIP.DontFragment = itemResult.Dest.DontFragment;
                        itemIP.PacketSize = itemResult.Dest.PacketSize;
                        itemIP.TimeOut = itemResult.Dest.TimeOut;
                        // StartHop and EndHop bound IcmpMachine's TTL loop, which sends one
                        // request per hop.
                        itemIP.StartHop = itemResult.Dest.StartHop;
                        itemIP.EndHop = itemResult.Dest.EndHop;

                        result.Add(itemIP);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Whether the item's slot has come and it is not paused. BeMonitoredCount is the next
        /// slot; the slots missed, or passed while paused, are skipped.
        /// </summary>
        private static bool IsDue(BeMonitoredItemResult itemResult, BeMonitoredItem dest, DateTime now)
        {
            // Milliseconds since the item's start, minus the start of its next slot. For example,
            // TimeSpace 1000, count 3 and 3500 ms elapsed give 3500 - 3000 = 500.
            long mSecs = (now.Ticks - dest.StartTime) / TimeSpan.TicksPerMillisecond
                - dest.TimeSpace * itemResult.BeMonitoredCount;
            // The slot has not been reached yet, so the counter is left alone.
            if (mSecs < 0) { return false; }
            // Steps past the current slot and every whole slot already missed. With 500 ms over, 1
            // + 500/1000 adds 1, so the count becomes 4. With 2500 ms over it adds 3 rather than
            // sending a burst.
            itemResult.BeMonitoredCount += 1 + mSecs / dest.TimeSpace;
            // A paused item still has its counter advanced, so resuming does not replay the paused
            // slots.
            return !itemResult.IsPaused;
        }

        public bool AddBeMonitoredItem(BeMonitoredItem Item)
        {
            bool result = true;
            lock (this)
            {
                try
                {
                    // An item equal to one already held is refused with false, and any other kind
                    // of BeMonitoredItem also gets false.
                    if (Item is BeMonitoredItemPing)
                    {
                        foreach (BeMonitoredItemPingResult itemResult in pingList)
                        {
                            if (itemResult.Dest.Equals(Item))
                            {
                                result = false;
                                break;
                            }
                        }
                        if (result)
                        {
                            pingList.Add(new BeMonitoredItemPingResult((BeMonitoredItemPing)Item));
                        }
                    }
                    else if (Item is BeMonitoredItemTraceRoute)
                    {
                        foreach (BeMonitoredItemTraceRouteResult itemResult in traceRouteList)
                        {
                            if (itemResult.Dest.Equals(Item))
                            {
                                result = false;
                                break;
                            }
                        }
                        if (result)
                        {
                            traceRouteList.Add(new BeMonitoredItemTraceRouteResult((BeMonitoredItemTraceRoute)Item));
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (Exception ee)
                {
                    Console.WriteLine(ee.ToString());
                }
            }

            return result;
        }

        public void DelBeMonitoredItem(BeMonitoredItem Item)
        {
            lock (this)
            {
                // Find returns null or an object from one list. The as-casts hand the other list a
                // null, and removing null removes nothing because the lists only receive new
                // objects.
                BeMonitoredItemResult itemResult = Find(Item);
                pingList.Remove(itemResult as BeMonitoredItemPingResult);
                traceRouteList.Remove(itemResult as BeMonitoredItemTraceRouteResult);
            }
        }

        public void PauseBeMonitoredItem(BeMonitoredItem Item, bool isPaused)
        {
            lock (this)
            {
                BeMonitoredItemResult itemResult = Find(Item);
                // Unknown targets are ignored.
                if (itemResult != null)
                {
                    itemResult.IsPaused = isPaused;
                }
            }
        }

        /// <summary>
        /// The result of the item of the same kind that monitors the same host, else null.
        /// </summary>
        private BeMonitoredItemResult Find(BeMonitoredItem Item)
        {
            // Any item that is not a ping item searches the traceroute list.
            if (Item is BeMonitoredItemPing)
            {
                return pingList.Find(itemResult => itemResult.Dest.Equals(Item));
            }
            return traceRouteList.Find(itemResult => itemResult.Dest.Equals(Item));
        }
    }
}
