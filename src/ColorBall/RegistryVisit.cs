/*
 * Stores and reads string values under a fixed vendor and product subkey of
 * HKEY_LOCAL_MACHINE\SOFTWARE, here an install time, a user name and a passcode. The read helpers
 * wrap GetRegistData and turn any failure into null. writeInstallTime relies on that null so it
 * writes the time only once. Main records the install time if it is absent, reads it back and
 * prints it as a date.
 */
namespace ColorBall {
    using System;
    using Microsoft.Win32;


    class RegistryVisit {

        private const string company = "allarex";
        private const string soft    = "colorball1";

        static void Main(string[] args) {
            writeInstallTime();
            string temp = readInstallTime();

            // The stored value is DateTime.Now.Ticks written as a decimal string, so parsing it
            // and passing it to the DateTime constructor restores the same local moment.
            long time = Int64.Parse(temp);

            DateTime aDate = new DateTime(time);
            Console.WriteLine(aDate.ToString());
        }

        public static void writeInstallTime() {
            string temp = readInstallTime();

            // An existing value keeps the first recorded time, and later calls leave it untouched.
            if (temp != null) {
                return;
            }

            WTRegedit("install", "" + DateTime.Now.Ticks);
        }

        public static string readUsername() {
            string temp = null;

            // OpenSubKey returns null for a missing key and GetValue returns null for a missing
            // value, so either case throws in GetRegistData; the catch turns that into a null
            // result, as in the two other readers.
            try {
                temp = GetRegistData("name");
            }
            catch {
                // do nothing
            }
            return temp;
        }

        public static string readPasscode() {
            string temp = null;

            try {
                temp = GetRegistData("code");
            }
            catch {
                // do nothing
            }
            return temp;
        }

        public static string readInstallTime() {
            string temp = null;

            try {
                temp = GetRegistData("install");
            }
            catch {
                // do nothing
            }
            return temp;
        }

        /// <summary>
        /// Opens each level with write access and returns the named value as a string.
        /// </summary>
        public static string GetRegistData(string name) {
            string registData;

            RegistryKey aReg = Registry.LocalMachine;
            RegistryKey bReg = aReg.OpenSubKey("SOFTWARE", true);
            RegistryKey cReg = bReg.OpenSubKey("ALLAREX", true);

            RegistryKey eReg = cReg.OpenSubKey("COLORBALL1", true);
            
            registData = eReg.GetValue(name).ToString();

            return registData;
        }

        public static void WTRegedit(string name, string tovalue) {
            RegistryKey aReg = Registry.LocalMachine;
            RegistryKey bReg = aReg.OpenSubKey("SOFTWARE", true);
            // CreateSubKey opens the key when it exists and creates it otherwise, so writing works
            // on the first run.
            RegistryKey cReg = bReg.CreateSubKey("ALLAREX");

            RegistryKey eReg = cReg.CreateSubKey("COLORBALL1");
            
            eReg.SetValue(name, tovalue);
        }

        static void DeleteRegist(string name) {
            RegistryKey aReg = Registry.LocalMachine;
            RegistryKey bReg = aReg.OpenSubKey("SOFTWARE", true);
            RegistryKey cReg = bReg.OpenSubKey("ALLAREX", true);
            RegistryKey dReg = cReg.OpenSubKey("COLORBALL1", true);

            // Matches subkey names, not value names, and removes a matching subkey with everything
            // beneath it.
            string[] ss = dReg.GetSubKeyNames();

            foreach (string s1 in ss) {
                if (s1 == name) {
                    dReg.DeleteSubKeyTree(name);
                }
            }
        }

        static bool IsRegeditExit(string name) {
            bool exit = false;
            string[] subkeyNames;
            RegistryKey aReg = Registry.LocalMachine;
            RegistryKey bReg = aReg.OpenSubKey("SOFTWARE", true);
            RegistryKey cReg = bReg.OpenSubKey("ALLAREX", true);
            RegistryKey dReg = cReg.OpenSubKey("COLORBALL1", true);

            subkeyNames = dReg.GetSubKeyNames();
            foreach (string keyName in subkeyNames) {
                if (keyName == name) {
                    exit = true;
                    return exit;
                }
            }
            return exit;
        }
    }
}
