/*
 * Outcome of one ICMP send as filled in by IcmpWorker. It holds the ids and type copied from the
 * request, the PingReply, send and reply times in DateTime ticks, the TTL used, and an optional
 * host entry for the replying address. Result objects match it to a monitored item by RequestId
 * and RequestType.
 */
using System.Net.NetworkInformation;

namespace IcmpCore
{
    public class IcmpPacketResult
    {
        private long requestId = -1;
        private long packetId = -1;
        private PingReply reply;
        private long sendTime;
        private long replyTime;
        private int ttl;

        private IcmpPacketReqeustType requestType;

        private System.Net.IPHostEntry dns;

        /// <summary>
        /// Blocking reverse lookup of the reply's address, so Reply must be set first. IcmpWorker
        /// catches SocketException and ArgumentException around this call.
        /// </summary>
        public void GetIPHostEntry()
        {
            dns = System.Net.Dns.GetHostEntry(this.reply.Address);
        }

        public System.Net.IPHostEntry Dns
        {
            get { return dns; }
        }

        public IcmpPacketReqeustType RequestType
        {
            get { return requestType; }
            set { requestType = value; }
        }

        public long RequestId
        {
            get { return requestId; }
            set { requestId = value; }
        }

        public long PacketId
        {
            get { return packetId; }
            set { packetId = value; }
        }

        public PingReply Reply
        {
            get { return reply; }
            set { reply = value; }
        }

        public long SendTime
        {
            get { return sendTime; }
            set { sendTime = value; }
        }

        public long ReplyTime
        {
            get { return replyTime; }
            set { replyTime = value; }
        }

        /// <summary>
        /// The TTL from the request's PingOptions, which tells the traceroute replies of one round
        /// apart.
        /// </summary>
        internal int Ttl
        {
            get { return ttl; }
            set { ttl = value; }
        }
    }
}
