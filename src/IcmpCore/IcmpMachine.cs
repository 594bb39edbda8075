/*
 * Front end of ICMP monitoring, whose constructor starts two background threads that loop for the
 * life of the process. Every 10 ms the creator thread polls the shared BeMonitoredItemResultList
 * and queues requests to the IcmpWorkerGroup: one per due ping item, and one per TTL for each due
 * traceroute item. The reply thread takes finished results from the group and hands them to
 * PutResult. Public methods parse an address string, wrap it in a ping or traceroute item, and
 * add, delete, pause or resume it in the list.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace IcmpCore
{
    public class IcmpMachine 
    {
        /// <summary>
        /// Gives the thread a start method bound to this machine, which calls the private loop.
        /// </summary>
        private class ThreadStartPacketCreator
        {
            private readonly IcmpMachine container;

            public ThreadStartPacketCreator(IcmpMachine container)
            {
                this.container = container;
            }

            public void CreatePacketStart()
            {
                container.realPacketCreatorStart();
            }
        }

        private class ThreadStartPacketReplyRegister
        {
            private readonly IcmpMachine container;

            public ThreadStartPacketReplyRegister(IcmpMachine container)
            {
                this.container = container;
            }

            public void PacketReplyRegisterStart()
            {
                container.realPacketReplyRegisterStart();
            }
        }


        System.Threading.Thread packetCreator;
        ThreadStartPacketCreator packetCreatorStart;

        System.Threading.Thread packetReplyRegister;
        ThreadStartPacketReplyRegister packetReplyRegisterStart;

        /// <summary>
        /// Shared by both threads; its own locking guards the target lists.
        /// </summary>
        internal BeMonitoredItemResultList itemList=new BeMonitoredItemResultList();
        /// <summary>
        /// Constructing the group starts its dispatch thread and creates its 100 workers.
        /// </summary>
        IcmpWorkerGroup workers = new IcmpWorkerGroup();


        public IcmpMachine()
        {
            packetCreatorStart = new ThreadStartPacketCreator(this);
            packetCreator=new System.Threading.Thread(packetCreatorStart.CreatePacketStart );
            // Background threads, so that they don't keep the process alive once the program ends.
            packetCreator.IsBackground = true;
            packetCreator.Start();

            packetReplyRegisterStart = new ThreadStartPacketReplyRegister(this);
            packetReplyRegister = new System.Threading.Thread(packetReplyRegisterStart.PacketReplyRegisterStart);
            packetReplyRegister.IsBackground = true;
            packetReplyRegister.Start();
        }


        private void realPacketReplyRegisterStart()
        {
            while (true)
            {
                    // TakeResult waits on the queue until a result is available. The null branch
                    // with its 100 ms pause runs only if a null entry was queued.
                    IcmpPacketResult result = workers.TakeResult();
                    if (result == null)
                    {
                        System.Threading.Thread.Sleep(100);
                        continue;
                    }
                    else
                    {
                        itemList.PutResult(result);
                    }

            }
        }

        private void realPacketCreatorStart()
        {
            while (true)
            {
                    // Snapshots are built under the list's lock, and queuing happens outside it,
                    // so add and delete calls are not held up by sending.
                    ICollection<BeMonitoredItemPingInternal> pingList = itemList.GetNowNeedPingItems();

                    foreach (BeMonitoredItemPingInternal item in pingList)
                    {
                        Console.WriteLine(item.Address);
                        IcmpPacketRequest request = new IcmpPacketRequest(item.RequestId);
                        request.RequestType = IcmpPacketReqeustType.Ping;
                        request.Address = item.Address;
                        // The payload is a zeroed array of PacketSize bytes, 100 by default.
                        request.Buffer = new byte[item.PacketSize];
                        request.TimeOut = item.TimeOut;
                        PingOptions option =new PingOptions();
                        option.DontFragment = item.DontFragment;
                        request.Options = option;
                        workers.PutRequest(request);
                    }

                    ICollection<BeMonitoredItemTraceRouteInternal> routeList = itemList.GetNowNeedTraceRouteItems();

                    foreach (BeMonitoredItemTraceRouteInternal item in routeList)
                    {
                           // One request per TTL from StartHop to EndHop inclusive, all sharing
                           // the item's RequestId. The worker copies each TTL into its result,
                           // which tells the hops apart.
                           for (int ttl = item.StartHop; ttl <= item.EndHop; ++ttl )
                           {
                               IcmpPacketRequest request = new IcmpPacketRequest(item.RequestId);
                               request.RequestType = IcmpPacketReqeustType.TraceRoute;
                               request.Address = item.Address;
                               request.Buffer = new byte[item.PacketSize];
                               request.TimeOut = item.TimeOut;
                               PingOptions option = new PingOptions();
                               option.DontFragment = item.DontFragment;
                               option.Ttl = ttl;
                               request.Options = option;
                               workers.PutRequest(request);
                           }
                    }
                    // The 10 ms pause keeps the loop from spinning, while each item's TimeSpace
                    // still decides when it is due.
                    System.Threading.Thread.Sleep(10);
            }
        }

        private bool AddBeMonitoredItem(BeMonitoredItem Item)
        {
            return  itemList.AddBeMonitoredItem(Item);
        }

        public bool AddPing(string DestIp)
        {
            // IPAddress.Parse throws FormatException on a malformed string, and no item is added
            // then.
            System.Net.IPAddress ip= System.Net.IPAddress.Parse(DestIp);
            BeMonitoredItemPing item = new BeMonitoredItemPing(ip);
            return AddBeMonitoredItem(item);
        }

        public bool AddTraceRoute(string DestIp)
        {
            System.Net.IPAddress ip = System.Net.IPAddress.Parse(DestIp);
            BeMonitoredItem item = new BeMonitoredItemTraceRoute(ip);
            return AddBeMonitoredItem(item);
        }

        /// <summary>
        /// Builds a throwaway item for the address only to match the stored one by Equals.
        /// </summary>
        public void DelPing(string Ip)
        {
            itemList.DelBeMonitoredItem(new BeMonitoredItemPing(System.Net.IPAddress.Parse(Ip)));
        }

        public void DelTraceRoute(string Ip)
        {
            itemList.DelBeMonitoredItem(new BeMonitoredItemTraceRoute(System.Net.IPAddress.Parse(Ip)));
        }

        /// <summary>
        /// Pausing keeps the item and its advancing slot counter but stops its requests. Resuming
        /// restarts them at the next slot.
        /// </summary>
        public void PausePing(string Ip)
        {
            itemList.PauseBeMonitoredItem(new BeMonitoredItemPing(System.Net.IPAddress.Parse(Ip)), true);
        }

        public void PauseRoute(string Ip)
        {
            itemList.PauseBeMonitoredItem(new BeMonitoredItemTraceRoute(System.Net.IPAddress.Parse(Ip)), true);
        }

        public void ResumePing(string Ip)
        {
            itemList.PauseBeMonitoredItem(new BeMonitoredItemPing(System.Net.IPAddress.Parse(Ip)), false);
        }

        public void ResumeRoute(string Ip)
        {
            itemList.PauseBeMonitoredItem(new BeMonitoredItemTraceRoute(System.Net.IPAddress.Parse(Ip)), false);
        }
    }
}
