/*
 * A snapshot of one monitored target's send settings, built for each due round by
 * BeMonitoredItemResultList and read by IcmpMachine to build requests. It holds the address, the
 * id that replies are matched back by, the packet size, the don't-fragment flag and the timeout.
 */
using System.Net.NetworkInformation;
using System.Net;

namespace IcmpCore
{
    public class BeMonitoredItemInternal
    {
        private IPAddress address;
        /// <summary>
        /// Copied into each request and result as RequestId; PutResult uses it to find the owning
        /// result object.
        /// </summary>
        private readonly long requestId;

        private short packetSize = 100;

        private bool dontFragment = true;
        /// <summary>
        /// Milliseconds, as handed on to Ping.SendAsync.
        /// </summary>
        private int timeOut = 30000;

        public BeMonitoredItemInternal(long id)
        {
            this.requestId = id;
        }

        public long RequestId { get { return requestId; } }

        public IPAddress Address
        {
            get { return address; }
            set { address = value; }
        }

        public short PacketSize
        {
            get { return packetSize; }
            set { packetSize = value; }
        }

        public bool DontFragment
        {
            get { return dontFragment; }
            set { dontFragment = value; }
        }

        public int TimeOut
        {
            get { return timeOut; }
            set { timeOut = value; }
        }

    }
}
