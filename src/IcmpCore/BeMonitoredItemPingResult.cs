/*
 * Pairs a ping target with its PingItemRecord statistics and folds each reply into them.
 */
using System;

namespace IcmpCore
{
    public class BeMonitoredItemPingResult : BeMonitoredItemResult
    {
        private BeMonitoredItemPing dest;
        internal PingItemRecord record = new PingItemRecord();

        public BeMonitoredItemPingResult(BeMonitoredItemPing item)
        {
            this.dest = item;
        }

        public BeMonitoredItemPing Dest
        {
            get { return dest; }
            internal set { dest = value; }
        }


        /// <summary>
        /// Each completed reply is recorded with its buffer length and its round trip in ticks
        /// (ReplyTime minus SendTime). Only the success flag depends on IPStatus.
        /// </summary>
        public void Update(IcmpPacketResult r)
        {
            if(r.Reply.Status == System.Net.NetworkInformation.IPStatus.Success )
            {
                record.Update(r.Reply.Buffer.Length, r.ReplyTime - r.SendTime, true);
            }
            else
            {
                record.Update(r.Reply.Buffer.Length, r.ReplyTime - r.SendTime, false);
            }
        }
    }
}
