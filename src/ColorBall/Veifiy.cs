/*
 * Decides the trial and registration state. A registration is a user name plus a code that
 * Md5.MD5Decrypt, under a fixed key, turns back into that same name. isRegister reads the pair
 * from the registry through RegistryVisit, and a second pair of methods reads and writes it in
 * reg.dat instead. Without a registration, isOverdue and hasDays count whole days since the
 * install time stored through RegistryVisit, against a 15-day trial. The registration checks
 * swallow exceptions and report false.
 */
using System;
using System.Security.Cryptography;
using System.Windows;
using System.IO;
using System.Windows.Controls;
using Weiqi;
using Cryptography;

namespace ColorBall
{
    public class Veifiy
    {
        /// <summary>
        /// Ticks per day: 10,000,000 ticks per second times 86,400 seconds.
        /// </summary>
        private const long dayLong = 864000000000;

        private const String regFile = "reg.dat";

        public static bool isOverdue()
        {
            if (isRegister())
            {
                return false;
            }
            // The install time is a DateTime tick count stored as a string. A missing value counts
            // as not overdue.
            String time = RegistryVisit.readInstallTime();
            if (time == null)
                return false;

            long lastDay = Int64.Parse(time);
            long nowDay = DateTime.Now.Ticks;
            // Integer division truncates toward zero, so 20.9 days gives 20. A result below zero
            // occurs only when the clock reads at least a full day before the install time, and it
            // counts as overdue.
            long hasDay = (nowDay - lastDay) / dayLong;
            if (hasDay < 0)
                return true;

            // Days 0 through 14 are inside the trial; day 15 onward is overdue.
            if (hasDay < 15)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Days left is 15 minus the whole days elapsed, so 3 days in gives 12. The value goes
        /// negative past the trial, ignores the registration state, and is the full 15 when no
        /// install time exists.
        /// </summary>
        public static long hasDays()
        {
            String time = RegistryVisit.readInstallTime();
            if (time == null)
                return 15;
            long lastDay = Int64.Parse(time);
            long nowDay = DateTime.Now.Ticks;
            long hasDay = (nowDay - lastDay) / dayLong;
            return 15 - hasDay;
        }

        public static bool isRegister()
        {
            bool result = isRegister2("<REGISTRATION_KEY>");
            return result;
        }

        private static bool isRegister2(String key)
        {
            bool result = false;
            String username = RegistryVisit.readUsername();
            String passcode = RegistryVisit.readPasscode();
            if (username == null || passcode == null)
            {
                result = false;
                return result;
            }

            try
            {
                // A passcode not produced with this key can make MD5Decrypt throw. The catch then
                // leaves result false.
                String username2 = Md5.MD5Decrypt(passcode, key);
                if (username.Equals(username2))
                {
                    result = true;

                }
                else
                {
                    result = false;
                }

            }
            catch (Exception e)
            {
                e.ToString();
            }
            return result;
        }

        internal static bool isRegister(String key)
        {
            bool result = false;
            // OpenOrCreate creates an empty reg.dat if none exists. ReadString then throws
            // EndOfStreamException, and the catch turns that into false.
            FileStream fs = new FileStream(regFile, FileMode.OpenOrCreate, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);
            try
            {

                String username = br.ReadString();
                String registCode = br.ReadString();
                String username2 = Md5.MD5Decrypt(registCode, key);

                if (username.Equals(username2))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
                br.Close();
                fs.Close();
            }
            catch (Exception e)
            {
                e.ToString();
                br.Close();
                fs.Close();
            }
            return result;
        }

        internal static bool verify(String username, String registerCode,String key)
        {
            bool result = false;
            try
            {
                // Same check as isRegister2, but on the strings typed into the dialog rather than
                // stored ones.
                String username2 = Md5.MD5Decrypt(registerCode, key);
                if (username.Equals(username2))
                {
                    result = true;

                }
                else
                {
                    result = false;
                }

            }
            catch (Exception e)
            {
                e.ToString();
            }
            return result;
        }

        /// <summary>
        /// BinaryWriter writes each string length-prefixed, in the order and format that
        /// isRegister(String) reads back with ReadString.
        /// </summary>
        internal static void writeRegisterInfo(String username, String passcode)
        {
            FileStream fs = new FileStream(regFile, FileMode.OpenOrCreate, FileAccess.Write);
            BinaryWriter bw = new BinaryWriter(fs);
            try
            {

                bw.Write(username);
                bw.Write(passcode);

                bw.Close();
                fs.Close();
            }
            catch (Exception e)
            {
                e.ToString();
                bw.Close();
                fs.Close();
            }
        }

        internal static void writeRegisterInfo2(String username,String passcode)
        {
            // Stores the pair through RegistryVisit, from which isRegister2 later reads a name and
            // passcode.
            RegistryVisit.WTRegedit("name",username);
            RegistryVisit.WTRegedit("code", passcode);
        }

        /// <summary>
        /// verify accepts a code when MD5Decrypt of it under the same key equals the name.
        /// </summary>
        internal static String createResiterCode(String username,String key)
        {
            return Md5.MD5Encrypt(username, key);
        }
    }
}
