/*
 * Exercises the ICMP monitor in two ways. IcmpMachine runs live ping and traceroute probes against
 * loopback addresses, and the tests poll with WaitFor until enough results arrive.
 * BeMonitoredItemResultList is tested without the network for its scheduling: an item is due at
 * once, not again before its interval, and only once after missed slots. Paused items are not due,
 * and a host cannot be added twice for the same kind of probe.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using IcmpCore;
using Xunit;

namespace Kaleiball.Tests
{
    public class IcmpCoreTests
    {
        /// <summary>
        /// Polls up to 200 times at 50 ms, about 10 seconds, and returns a final check so a success
        /// after the last sleep still counts.
        /// </summary>
        static bool WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++)
            {
                Thread.Sleep(50);
            }
            return done();
        }

        static BeMonitoredItemPingResult PingResult(IcmpMachine machine, string ip)
        {
            // Matches a result by destination address; List.Find gives null when the host is not
            // monitored.
            return machine.itemList.pingList.Find(r => r.Dest.Address.Equals(IPAddress.Parse(ip)));
        }

        static List<RoutePathRecord> Paths(IcmpMachine machine, BeMonitoredItemTraceRouteResult trace)
        {
            lock (machine.itemList)
            {
                // Copies the paths while holding a lock on machine.itemList, so counts are taken
                // from a fixed list rather than the live collection.
                return new List<RoutePathRecord>(trace.record.GetAllPath());
            }
        }

        class LatePing : BeMonitoredItemPing
        {
            public LatePing(string ip, long lateMs) : base(IPAddress.Parse(ip))
            {
                // Moves StartTime back by lateMs in ticks (10,000 per ms), so 3500 ms is
                // 35,000,000 ticks, making the item look as if it started that long ago.
                StartTime -= lateMs * TimeSpan.TicksPerMillisecond;
            }
        }

        [Fact]
        public void PingRecordsRoundTripsOfEachHost()
        {
            IcmpMachine machine = new IcmpMachine();
            Assert.True(machine.AddPing("127.0.0.1"));
            Assert.True(machine.AddPing("127.0.0.2"));

            foreach (string ip in new[] { "127.0.0.1", "127.0.0.2" })
            {
                PingItemRecord record = PingResult(machine, ip).record;
                // Each host must get at least two round trips, each delay between 0 and one second
                // in ticks.
                Assert.True(WaitFor(() => record.UpdateCount >= 2));
                Assert.InRange(record.LastDelay, 0, TimeSpan.TicksPerSecond);
                Assert.InRange(record.AverageDelay, 0, TimeSpan.TicksPerSecond);
                machine.DelPing(ip);
            }
        }

        [Fact]
        public void TraceGivesTheOneHopPathToLoopbackOnceARound()
        {
            IcmpMachine machine = new IcmpMachine();
            Assert.True(machine.AddTraceRoute("127.0.0.1"));
            BeMonitoredItemTraceRouteResult trace = machine.itemList.traceRouteList[0];

            Assert.True(WaitFor(() => Paths(machine, trace).Count >= 2));
            machine.DelTraceRoute("127.0.0.1");

            List<RoutePathRecord> paths = Paths(machine, trace);
            // There must be at least two rounds, and no more than BeMonitoredCount.
            Assert.InRange(paths.Count, 2, trace.BeMonitoredCount);
            foreach (RoutePathRecord path in paths)
            {
                // Loopback answers at the first hop, so each path holds exactly one hop at
                // 127.0.0.1.
                RouteItemRecord hop = Assert.Single(path.getPath());
                Assert.Equal(1, hop.Item.Hop);
                Assert.Equal(IPAddress.Loopback, hop.Item.Address);
                Assert.InRange(hop.LastDelay, 0, TimeSpan.TicksPerSecond);
            }
        }

        [Fact]
        public void DelPauseAndResumeStopAndRestartProbes()
        {
            IcmpMachine machine = new IcmpMachine();
            machine.AddPing("127.0.0.1");
            machine.AddTraceRoute("127.0.0.1");
            PingItemRecord record = PingResult(machine, "127.0.0.1").record;
            BeMonitoredItemTraceRouteResult trace = machine.itemList.traceRouteList[0];
            Assert.True(WaitFor(() => record.UpdateCount >= 1 && Paths(machine, trace).Count >= 1));

            machine.PausePing("127.0.0.1");
            machine.PauseRoute("127.0.0.1");
            // The 300 ms wait lets probes already sent finish, so the counts taken next stay fixed
            // for the following 1.5 s.
            Thread.Sleep(300);
            long pings = record.UpdateCount;
            int paths = Paths(machine, trace).Count;
            Thread.Sleep(1500);
            Assert.Equal(pings, record.UpdateCount);
            Assert.Equal(paths, Paths(machine, trace).Count);

            machine.ResumePing("127.0.0.1");
            machine.ResumeRoute("127.0.0.1");
            Assert.True(WaitFor(() => record.UpdateCount > pings && Paths(machine, trace).Count > paths));

            machine.DelPing("127.0.0.1");
            machine.DelTraceRoute("127.0.0.1");
            // Pausing a host that is not monitored must not throw.
            machine.PausePing("127.0.0.9");
            Assert.Empty(machine.itemList.pingList);
            Assert.Empty(machine.itemList.traceRouteList);
            // Re-adding succeeds only because the earlier delete freed the host.
            Assert.True(machine.AddPing("127.0.0.1"));
            machine.DelPing("127.0.0.1");
        }

        [Fact]
        public void ItemIsDueAtOnceThenNotBeforeItsTimeSpace()
        {
            BeMonitoredItemResultList list = new BeMonitoredItemResultList();
            list.AddBeMonitoredItem(new BeMonitoredItemPing(IPAddress.Loopback));

            // A new item is due on the first call but not again right away, before its interval
            // has passed.
            Assert.Single(list.GetNowNeedPingItems());
            Assert.Empty(list.GetNowNeedPingItems());
        }

        [Fact]
        public void MissedSlotsAreSkippedNotSentInABurst()
        {
            BeMonitoredItemResultList list = new BeMonitoredItemResultList();
            // The item started 3.5 s ago and has missed several slots, but it must come back only
            // once.
            list.AddBeMonitoredItem(new LatePing("127.0.0.1", 3500));
            list.AddBeMonitoredItem(new BeMonitoredItemPing(IPAddress.Parse("127.0.0.2")));
            // A separate instance with the same address pauses the listed item, so items are
            // matched by address.
            list.PauseBeMonitoredItem(new BeMonitoredItemPing(IPAddress.Parse("127.0.0.2")), true);

            ICollection<BeMonitoredItemPingInternal> due = list.GetNowNeedPingItems();
            list.PauseBeMonitoredItem(new BeMonitoredItemPing(IPAddress.Parse("127.0.0.2")), false);

            Assert.Equal(IPAddress.Parse("127.0.0.1"), Assert.Single(due).Address);
            // After resuming, neither the late item nor the resumed one is due yet.
            Assert.Empty(list.GetNowNeedPingItems());
        }

        [Fact]
        public void AddRefusesAHostItAlreadyMonitors()
        {
            BeMonitoredItemResultList list = new BeMonitoredItemResultList();

            Assert.True(list.AddBeMonitoredItem(new BeMonitoredItemPing(IPAddress.Loopback)));
            Assert.False(list.AddBeMonitoredItem(new BeMonitoredItemPing(IPAddress.Loopback)));
            // A ping and a traceroute for the same address are counted separately, so each kind
            // refuses only its own duplicate.
            Assert.True(list.AddBeMonitoredItem(new BeMonitoredItemTraceRoute(IPAddress.Loopback)));
            Assert.False(list.AddBeMonitoredItem(new BeMonitoredItemTraceRoute(IPAddress.Loopback)));
        }
    }
}
