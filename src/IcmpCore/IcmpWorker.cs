/*
 * Wraps one Ping object that sends one asynchronous echo at a time. SendAsync marks the worker
 * busy, fills a fresh IcmpPacketResult with the request's ids, type, TTL and send time, and starts
 * the ping. OnPingCompleted stamps the reply time and reply, optionally resolves the host name,
 * queues the result and marks the worker idle. The group's dispatch thread polls IsDone before
 * handing over the next request.
 */
using System;
using System.Net.NetworkInformation;

namespace IcmpCore
{
    class IcmpWorker
    {
        private Ping icmpSender;

        private ThreadSafedBlockQueue<IcmpPacketResult> resultQueue;

        private IcmpPacketResult result;

        /// <summary>
        /// Guarded by isDoneLock because the dispatch thread reads it while the completion callback
        /// writes it.
        /// </summary>
        private bool isDone = true;

        private Object isDoneLock = new Object();

        private bool isNeedDns = true;

        public IcmpWorker(ThreadSafedBlockQueue<IcmpPacketResult> iprq)
        {
            this.IsDone = true;
            this.resultQueue = iprq;
            icmpSender = new Ping();
            icmpSender.PingCompleted += new PingCompletedEventHandler(OnPingCompleted);
        }

        public bool IsDone
        {
            get
            {
                lock (this.isDoneLock)
                {
                    return this.isDone;
                }
            }
            private set
            {
                lock (this.isDoneLock)
                {
                    this.isDone = value;
                }
            }
        }

        public void SendAsync(System.Net.IPAddress address, int timeout, byte[] buffer, PingOptions options, IcmpPacketReqeustType type,long requestId,long packetId,bool isNeedDns)
        {
            // Marked busy before sending, so the dispatcher gives no further request to this Ping
            // while its send is pending.
            this.IsDone = false;
            result = new IcmpPacketResult();
            result.SendTime = DateTime.Now.Ticks;
            result.RequestId = requestId;
            result.PacketId = packetId;
            result.RequestType = type;
            result.Ttl = options.Ttl;
            this.isNeedDns = isNeedDns;
            icmpSender.SendAsync(address, timeout, buffer, options, this);
        }


        public void OnPingCompleted(object sender, PingCompletedEventArgs e)
        {
            // Cancelled or failed sends queue no result and only reset IsDone, so that packet
            // leaves no record.
            if (!e.Cancelled)
            {
                if (e.Error == null)
                {
                    result.ReplyTime =DateTime.Now.Ticks;
                    result.Reply = e.Reply;
                    // A reply whose address has no host name, or a timed-out hop (0.0.0.0), keeps
                    // Dns null instead of throwing out of the handler with the worker left busy.
                    try
                    {
                        if(isNeedDns)
                               result.GetIPHostEntry();
                    }
                    catch (System.Net.Sockets.SocketException)
                    {
                    }
                    catch (ArgumentException)
                    {
                    }
                    // Queued after the lookup, so a slow lookup delays delivery of the result.
                    resultQueue.EnQueue(result);
                }
            }
            // Set last, so a new request, which replaces the result field, can only arrive after
            // this result is queued.
            IsDone = true;
        }

    }
}
