/*
 * Tracks whether the network is reachable: a background thread pings one fixed host about every
 * five seconds and stores the result, which IsNetWorkConnected exposes. A lock guards the flag
 * because the probe thread writes it while the UI thread reads it. The flag starts false and turns
 * true only after a successful reply.
 */
using System;
using System.Threading;
using System.Net.NetworkInformation;

namespace FiveStone
{
    public  class PingNetWork
    {
      
        public PingNetWork()
        {
            pinger = new Thread(new ThreadStart(doPing));
            // A background thread, so it doesn't keep the process alive once the app shuts down.
            pinger.IsBackground = true;
            pinger.Start();
        }
        Thread pinger;
        public bool IsNetWorkConnected
        {
            get
            {
                lock (IsConnectedFlagLock)
                {
                    return connectedFlag;
                }
            }
            private set
            {
                lock (IsConnectedFlagLock)
                {
                    connectedFlag = value;
                }
            }
        }
        /// <summary>
        /// Loops forever on a background thread, which ends with the process.
        /// </summary>
        private void doPing()
        {
            while (true)
            {
                string who = "www.google.com";
                Ping ping = new Ping();
                PingOptions options = new PingOptions();

                // 使用默认TTL值为128，且设置不分段发送。
                options.DontFragment = true;
                byte[] bufSendData = new byte[20];
                // A reply slower than 120 ms comes back with a non-success status, so a slow link
                // counts as disconnected.
                int nTimeout = 120;
                // 发送睡眠包，并判断返回状态：
                PingReply reply = null;
                try
                {
                    reply = ping.Send(who, nTimeout, bufSendData, options);
                }
                catch (Exception e)
                {
                    e.ToString();
                    Thread.Sleep(5000);
                    IsNetWorkConnected = false;
                    continue;
                }
                finally
                {
                    // Runs on both the success and the exception path, and before the continue
                    // takes effect.
                    ping.Dispose();
                }
                if (reply.Status == IPStatus.Success)
                {
                    IsNetWorkConnected = true;
                }
                else
                {
                    IsNetWorkConnected=false;
                }
                Thread.Sleep(5000);
            }
        }

        private bool connectedFlag = false;
        private object IsConnectedFlagLock = new object();

    }

}
