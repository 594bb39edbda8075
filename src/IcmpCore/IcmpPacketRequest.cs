/*
 * One queued ICMP send: destination, timeout, payload, PingOptions and request type. It also
 * carries the id of the monitored item it belongs to (RootId) and a per-packet id. IcmpWorkerGroup
 * hands these fields to an IcmpWorker's SendAsync, which copies the ids and type into the result.
 */
using System;
using System.Net.NetworkInformation;
using System.Net;

namespace IcmpCore
{
    class IcmpPacketRequest
    {
        /// <summary>
        /// Shared by all instances; packet ids count up from 0 in creation order.
        /// </summary>
        private static long packetCounter = 0;

        private IPAddress address;
        private int timeout;
        private byte[] buffer;
        private PingOptions options;

        private IcmpPacketReqeustType iprType = IcmpPacketReqeustType.Ping;

        private long rootId = -1;
        private long packetId = -1;

        /// <summary>
        /// Defaults to true, so results get a host lookup unless the creator clears it; the worker
        /// receives it through SendAsync.
        /// </summary>
        private bool isNeedDns = true;

        public IcmpPacketRequest(long rootId)
        {
            this.rootId = rootId;
            this.packetId = packetCounter++;
        }

        public bool IsNeedDns
        {
            get { return isNeedDns; }
            set { isNeedDns = value; }
        }

        public IcmpPacketReqeustType RequestType
        {
            get { return iprType; }
            set { iprType = value;}
        }

        public long RootId
        {
            get { return rootId; }
        }

        public long PacketId
        {
            get { return packetId; }
        }

        public IPAddress Address
        {
            get { return address; }
            set { address = value; }
        }

        public int TimeOut
        {
            get { return timeout; }
            set { timeout = value; }
        }

        public byte[] Buffer
        {
            get { return buffer; }
            set { buffer = value; }
        }

        public PingOptions Options
        {
            get { return options; }
            set { options = value; }
        }
    }
}
