/*
 * Tests the trial and registration checks that keep their values in a LocalMachine registry key.
 * These cover: the install time is written only when missing, the trial runs 15 days from it and
 * fails if it lies in the future, and a code made with another key is not accepted. Writing under
 * LocalMachine needs administrative rights on Windows.
 */
using System;
using ColorBall;
using Cryptography;
using Microsoft.Win32;
using Xunit;

namespace Kaleiball.Tests
{
    /// <summary>
    /// Every test that writes the registry is here, so that none of them run in parallel. The
    /// values found before each test are put back after it.
    /// </summary>
    public class RegistryTests : IDisposable
    {
        /// <summary>
        /// These three values are the ones snapshotted in the constructor and put back in Dispose.
        /// </summary>
        static readonly string[] Names = { "install", "name", "code" };
        readonly string[] saved = new string[Names.Length];

        public RegistryTests()
        {
            for (int i = 0; i < Names.Length; i++)
            {
                // A value that cannot be read is stored as null, so Dispose deletes it rather than
                // writing it.
                try { saved[i] = RegistryVisit.GetRegistData(Names[i]); }
                catch { saved[i] = null; }
            }
        }

        public void Dispose()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\ALLAREX\COLORBALL1"))
            {
                for (int i = 0; i < Names.Length; i++)
                {
                    // Passing false makes DeleteValue skip a value that is already missing instead
                    // of throwing.
                    if (saved[i] == null) key.DeleteValue(Names[i], false);
                    else key.SetValue(Names[i], saved[i]);
                }
            }
        }

        static void SetInstallTime(TimeSpan fromNow)
        {
            // The install time is stored as a decimal tick count; a negative offset means the
            // program was installed that long ago.
            RegistryVisit.WTRegedit("install", "" + (DateTime.Now + fromNow).Ticks);
        }

        [Fact]
        public void StartWritesTheInstallTimeOnce()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\ALLAREX\COLORBALL1"))
            {
                // The value is removed first so that writeInstallTime finds nothing and must write
                // it.
                key.DeleteValue("install", false);
            }

            RegistryVisit.writeInstallTime();
            long written = long.Parse(RegistryVisit.readInstallTime());
            // The new install time must be within one minute before now.
            Assert.InRange(DateTime.Now.Ticks - written, 0, TimeSpan.TicksPerMinute);

            SetInstallTime(TimeSpan.FromDays(-5));
            string earlier = RegistryVisit.readInstallTime();
            // A second write must keep the earlier value, five days old.
            RegistryVisit.writeInstallTime();
            Assert.Equal(earlier, RegistryVisit.readInstallTime());
        }

        [Fact]
        public void TrialLastsFifteenDaysFromTheInstallTime()
        {
            SetInstallTime(TimeSpan.FromDays(-3));
            Assert.False(Veifiy.isOverdue());
            // Installed 3 days ago leaves 12 of the 15 days.
            Assert.Equal(12, Veifiy.hasDays());

            SetInstallTime(TimeSpan.FromDays(-16));
            Assert.True(Veifiy.isOverdue());

            // An install time 2 days in the future also counts as overdue.
            SetInstallTime(TimeSpan.FromDays(2));
            Assert.True(Veifiy.isOverdue());
        }

        [Fact]
        public void RegisterRefusesACodeMadeWithAnotherKey()
        {
            string code = Md5.MD5Encrypt("player", "abcdefgh");
            // The code was made with "abcdefgh", so verifying it with a different key string must
            // fail.
            Assert.False(Veifiy.verify("player", code, "<REGISTRATION_KEY>"));

            Veifiy.writeRegisterInfo2("player", code);
            SetInstallTime(TimeSpan.FromDays(-16));

            // Even with that code stored, the program is not registered and the expired trial
            // still shows as overdue.
            Assert.False(Veifiy.isRegister());
            Assert.True(Veifiy.isOverdue());
        }
    }
}
