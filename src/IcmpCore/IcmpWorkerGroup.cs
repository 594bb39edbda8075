/*
 * Pool of 100 IcmpWorkers fed from one request queue. A background dispatch thread cycles over the
 * workers; for each idle one it takes the next request and starts the send. Workers put their
 * results on a shared reply queue that TakeResult drains. Both queues lock internally, so
 * PutRequest and PutRequests may be called from other threads.
 */
using System;
using System.Collections.Generic;

namespace IcmpCore
{
    class IcmpWorkerGroup
    {
        class ThreadInnerStart
        {
            private IcmpWorkerGroup container;

            public ThreadInnerStart(IcmpWorkerGroup container)
            {
                this.container = container;
            }

            public void SendPacketStart()
            {
                container.RealSendPacketStart();
            }
        }

        private ThreadInnerStart InnerStart;

        private ThreadSafedBlockQueue<IcmpPacketRequest> packetQueue = new ThreadSafedBlockQueue<IcmpPacketRequest>();
        private ThreadSafedBlockQueue<IcmpPacketResult> replyQueue = new ThreadSafedBlockQueue<IcmpPacketResult>();

        private System.Threading.Thread SendPacket;

        /// <summary>
        /// Caps the number of pings in flight at once.
        /// </summary>
        private IcmpWorker[] Workers = new IcmpWorker[100];

        public IcmpWorkerGroup()
        {
            InnerStart = new ThreadInnerStart(this);

            SendPacket = new System.Threading.Thread(InnerStart.SendPacketStart);
            // Background, so the endless dispatch loop does not keep the process alive.
            SendPacket.IsBackground = true;

            for (int i = 0; i < Workers.Length; ++i)
            {
                Workers[i] = new IcmpWorker(replyQueue);
            }

            // Started only after every worker exists, since the loop reads the whole array.
            SendPacket.Start();
        }

        public void PutRequest(IcmpPacketRequest r)
        {
            packetQueue.EnQueue(r);
        }

        public void PutRequests(ICollection<IcmpPacketRequest> rs)
        {
            foreach (IcmpPacketRequest r in rs)
                packetQueue.EnQueue(r);
        }

        public IcmpPacketResult TakeResult()
        {
            return replyQueue.DeQueue();
        }

        private void RealSendPacketStart()
        {
            while (true)
            {
                foreach (IcmpWorker w in this.Workers)
                {
                    // Busy workers are skipped; after each pass the scan restarts from the first
                    // worker.
                    if (w.IsDone)
                    {
                        // Waits here while the queue is empty, so the loop only cycles when there
                        // is work. The null branch runs only on a queued null.
                        IcmpPacketRequest r = packetQueue.DeQueue();
                        if (r == null)
                        {
                            System.Threading.Thread.Sleep(100);
                            continue;
                        }
                        else
                        {
                            w.SendAsync(r.Address, r.TimeOut, r.Buffer, r.Options, r.RequestType, r.RootId, r.PacketId, r.IsNeedDns);
                        }

                    }
                }
            }
        }

    }
}
