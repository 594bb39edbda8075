/*
 * Models hosts watched by ping and traceroute and gathers what the probes return. BeMonitoredItem
 * and its subclasses describe a target with its timing, packet size and hop range;
 * BeMonitoredItemRecord accumulates sends, replies, sizes and delays for one address. For traces,
 * RouteAssembleCache groups each probe result into a round, and BeAssembledRoute collects that
 * round's hops. Once the hops from the start up to the lowest one the destination answered, or the
 * last hop, are all in, it hands back an ordered RoutePathRecord, which a RoutePathRecordSet can
 * keep.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace IcmpCore
{
    public class Test
    {
        /// <summary>
        /// Queues a ping and a trace of the loopback address on an IcmpMachine as a self test.
        /// </summary>
        public static void Main(string[] args)
        {

            IcmpMachine machine = new IcmpMachine();
            System.Console.WriteLine("icmp core test !");
          

            machine.AddPing("127.0.0.1");
            machine.AddTraceRoute("127.0.0.1");
            // The monitor's threads are background threads, so the program waits here until it
            // is stopped.
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }

    public class BeMonitoredItem
    {
        /// <summary>
        /// Shared by all items: each constructor takes the current value and increments it, so
        /// request IDs start at 0 and follow creation order.
        /// </summary>
        internal static long requestCounter = 0;
        internal readonly long requestId = -1;
        public BeMonitoredItem(IPAddress address)
        {
            requestId = requestCounter++;
            this.address = address;
            // Times are DateTime ticks; an item is due as soon as it is added.
            this.startTime = DateTime.Now.Ticks;
        }
        /// <summary>
        /// Stores the given schedule and packet options as they are; no value is checked.
        /// </summary>
        public BeMonitoredItem(IPAddress address, long startTime, long timeSpace, long endTime, short packetSize, bool dontFragment, int timeOut)
        {

            requestId = requestCounter++;
            this.address = address;
            this.startTime = startTime;
            this.timeSpace = timeSpace;
            this.endTime = endTime;
            this.packetSize = packetSize;
            this.dontFragment = dontFragment;
            this.timeOut = timeOut;
        }
        public long RequestId
        {
            get { return requestId; }
        }
        #region timeOut
        /// <summary>
        /// Unlike the other settings, TimeOut has a public setter and can be changed after
        /// construction.
        /// </summary>
        int timeOut = 30000;
        public int TimeOut
        {
            get
            {
                return timeOut;
            }
            set
            {
                this.timeOut = value;
            }
        }
        #endregion
        #region packetSize
        short packetSize = 100;
        public short PacketSize
        {
            get { return packetSize; }
            protected set { packetSize = value; }
        }
        #endregion
        #region dontFragment
        bool dontFragment;
        public bool DontFragment
        {
            get { return dontFragment; }
            protected set { dontFragment = value; }
        }
        #endregion
        #region endTime
        long endTime = -1;
        public long EndTime
        {
            get { return endTime; }
            protected set { endTime = value; }
        }
        #endregion
        #region timeSpace
        long timeSpace = 1000;
        public long TimeSpace
        {
            get { return timeSpace; }
            protected set { timeSpace = value; }
        }
        #endregion
        #region startTime
        long startTime;
        public long StartTime
        {
            get { return startTime; }
            protected set { startTime = value; }
        }
        #endregion
        #region address
        IPAddress address;
        public IPAddress Address
        {
            get { return address; }
            protected set { address = value; }
        }
        #endregion
        /// <summary>
        /// Two items are equal when their addresses are, whatever their kind or schedule. This
        /// overload takes a BeMonitoredItem, so calls through object use the inherited
        /// Equals(object).
        /// </summary>
        public bool Equals(BeMonitoredItem Item)
        {
            if (address.Equals(Item.address)) { return true; }
            return false;
        }
    }

    public class BeMonitoredItemPing : BeMonitoredItem
    {
        public BeMonitoredItemPing(IPAddress address)
            : base(address)  {        }
    }

    public class BeMonitoredItemTraceRoute : BeMonitoredItem
    {
        public BeMonitoredItemTraceRoute(IPAddress address)
            : base(address)
        {        }
        #region startHop
        int startHop = 1;
        public int StartHop
        {
            get { return startHop; }
            set { startHop = value; }
        }
        #endregion
        #region endHop
        /// <summary>
        /// By default a trace covers hops 1 to 100.
        /// </summary>
        int endHop = 100;
        public int EndHop
        {
            get { return endHop; }
            set { endHop = value; }
        }
        #endregion
    }

    //监测报告
    public class BeMonitoredItemResult
    {
        #region BeMonitoredCount
        long beMonitoredCount;
        public long BeMonitoredCount
        {
            get
            {
                return beMonitoredCount;
            }
            protected internal set
            {
                beMonitoredCount = value;
            }
        }
        #endregion
        #region isPaused
        bool isPaused;
        internal bool IsPaused
        {
            get { return isPaused; }
            set { isPaused = value; }
        }
        #endregion
    }
    /*路径信息集合
     * 每次追踪后结果存储在路径链表中
     */
    public class RoutePathRecordSet
    {
        private List<RoutePathRecord> core = new List<RoutePathRecord>();
        public void Add(RoutePathRecord Path)
        {
            core.Add(Path);
        }
        /// <summary>
        /// Returns the internal list itself, so changes by the caller change this set.
        /// </summary>
        public List<RoutePathRecord> GetAllPath()
        {
            return core;
        }
    }
    //汇出路径
    class BeAssembledRoute
    {
        private readonly int startHop;
        private readonly int endHop;
        /// <summary>
        /// Keyed by hop; a second reply for the same hop replaces the first.
        /// </summary>
        private Dictionary<int, RouteItemRecord> hops = new Dictionary<int, RouteItemRecord>();
        private bool isDone;
        /// <summary>
        /// The first hop where the destination itself answered; endHop while none has.
        /// </summary>
        internal int DestHop;

        internal BeAssembledRoute(int startHop, int endHop)
        {
            this.startHop = startHop;
            this.endHop = endHop;
            this.DestHop = endHop;
        }
        internal void Append(RouteItemRecord Item)
        {
            hops[Item.Item.Hop] = Item;
        }
        internal bool IsAllIn
        {
            // True once the number of distinct hops exceeds endHop - startHop, that is, when every
            // hop of the range has a reply. Example with hops 1 to 100: it holds at the hundredth
            // distinct hop.
            get { return hops.Count > endHop - startHop; }
        }
        /// <summary>
        /// The path in hop order, once every hop up to DestHop is in; it is given only once,
        /// else null.
        /// </summary>
        internal RoutePathRecord GetPath()
        {
            // isDone makes the path come out once; later calls for the same round get null.
            if (isDone) { return null; }
            RoutePathRecord path = new RoutePathRecord();
            for (int hop = startHop; hop <= DestHop; hop++)
            {
                // A gap below DestHop means the round is not ready yet, so null is returned and a
                // later reply may complete it.
                if (!hops.ContainsKey(hop)) { return null; }
                path.Add(hops[hop]);
            }
            isDone = true;
            return path;
        }
    }
    //路径缓存段
    class RouteAssembleCache
    {
        private readonly BeMonitoredItemTraceRoute dest;
        private Dictionary<long, BeAssembledRoute> rounds = new Dictionary<long, BeAssembledRoute>();

        internal RouteAssembleCache(BeMonitoredItemTraceRoute dest)
        {
            this.dest = dest;
        }
        /// <summary>
        /// Gathers each probe's reply as a hop of its round and returns the round's path when it
        /// is finished, else null.
        /// </summary>
        public RoutePathRecord Put(IcmpPacketResult r)
        {
            // A round's probes are made one after another, the TTL rising with the packet ID, so
            // PacketId less Ttl names the round.
            long round = r.PacketId - r.Ttl;
            BeAssembledRoute route;
            // The first reply of a round creates its route with the target's hop range. Example:
            // probes with IDs 500 to 599 and TTLs 1 to 100 all give round 499.
            if (!rounds.TryGetValue(round, out route))
            {
                route = new BeAssembledRoute(dest.StartHop, dest.EndHop);
                rounds.Add(round, route);
            }
            IPStatus status = r.Reply.Status;
            RouteItemRecord item = new RouteItemRecord(new RouteItem(r.Ttl, r.Reply.Address, r.Dns));
            // Each reply is one hop: its size is the reply buffer length, its delay ReplyTime
            // minus SendTime, and it counts as answered when the destination replied or a router
            // reported the TTL expired.
            item.Update(r.Reply.Buffer.Length, r.ReplyTime - r.SendTime,
                status == IPStatus.Success || status == IPStatus.TtlExpired);
            route.Append(item);
            // The destination's lowest answering TTL ends the path, so hops beyond it are not
            // needed for GetPath.
            if (status == IPStatus.Success && r.Ttl < route.DestHop) { route.DestHop = r.Ttl; }
            // A round with every hop in is dropped from the cache, but its route is still asked
            // for the path in this same call.
            if (route.IsAllIn) { rounds.Remove(round); }
            return route.GetPath();
        }
    }

    /*路径记录
     * 存放一次完整路径记录
     */

    public class RoutePathRecord
    {
        public void Add(RouteItemRecord Item)
        {
            core.Add(Item);
        }
        public long StartTime
        {
            get
            {
                // Gives the latest StartTime among the path's hops, or 0 for an empty path.
                long t = 0;
                foreach (RouteItemRecord item in core)
                {
                    if (item.StartTime > t) { t = item.StartTime; }
                }
                return t;
            }
        }
        List<RouteItemRecord> core = new List<RouteItemRecord>();

        /// <summary>
        /// Returns the internal list itself, so changes by the caller change this record.
        /// </summary>
        public List<RouteItemRecord> getPath()
        {
            return core;
        }
    }
    /* 路径条目
     * 存储IP，跳数
     * 保证引用的数据不可修改
     */
    public class RouteItem
    {
        public readonly IPAddress Address;
        public readonly IPHostEntry Dns;
        public readonly int Hop = -1;
        /**
        * @para1:跳数
        * @para2:目标地址
        * @para3:目标地址域名信息
        */
        public RouteItem(int hop, IPAddress addr, IPHostEntry dns)
        {
            this.Hop = hop;
            this.Address = addr;
            this.Dns = dns;
        }
    }

    /*监测条目记录器
     * 用于存储一条监测目标Ip的监测结果
     * 应用：应用到连续监测tracerout和ping
     * 可应用到记录目标主机而不是目标路由
     */
    public class BeMonitoredItemRecord
    {
        public readonly long StartTime;
        long delayTotal;
        long packetSizeTotal;
        long packetSendCount;
        long packetRecvCount;
        long lastUpdateTime;
        long lastPacketSize;
        long lastDelay;

        public BeMonitoredItemRecord()
        {
            // Ticks of the moment the record is created.
            StartTime = System.DateTime.Now.Ticks;

        }

        /*
         * 更新报告
         *  @para1:包尺度
         *  @para2:网络延迟
         * 
         */
        public void Update(long packetSize, long delay, bool isReceivedEcho)
        {
            // Every call counts as one sent packet and adds its size; delay and the reply count
            // change only when an echo came back, and LastDelay becomes -1 otherwise.
            lastUpdateTime = System.DateTime.Now.Ticks;
            packetSendCount++;
            packetSizeTotal += packetSize;
            lastPacketSize = packetSize;
            if (isReceivedEcho)
            {
                delayTotal += delay;
                packetRecvCount++;
                lastDelay = delay;
            }
            else { lastDelay = -1; }
        }

        //得到该目标Ip响应的平均延迟
        public long AverageDelay
        {
            get
            {
                // Averages over answered packets only, rounded down. Example: three sends with two
                // replies of delay 10 and 20 give 15; with no reply at all it is -1.
                if (packetRecvCount > 0) { return delayTotal / packetRecvCount; }
                return -1;
            }
        }
        //得到发送包的平均尺寸
        public long AveragePacketSize
        {
            get
            {
                // Averages over all sent packets, answered or not, rounded down.
                if (packetSendCount > 0) { return packetSizeTotal / packetSendCount; }
                return -1;
            }
        }
        //得到更新次数
        public long UpdateCount
        {
            get { return packetSendCount; }
        }
        //上一次发送的包的长度
        public long LastPacketSize
        {
            get { return lastPacketSize; }
        }
        //上一次响应的延时，-1代表目标没有响应
        public long LastDelay
        {
            get { return lastDelay; }
        }
    }
    /*ping记录
     * 用于存储一条ping记录
     */
    public class PingItemRecord : BeMonitoredItemRecord
    {
        public PingItemRecord()
            : base()
        {
        }
    }
}
