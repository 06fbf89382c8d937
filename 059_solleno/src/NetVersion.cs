/*
 * Prints the .NET Framework versions recorded under the machine's NDP setup registry key, one per
 * line. PrintVersion runs the scan of versioned subkeys first, which skips v4, and then reads
 * v4\Full, so the results appear in that order.
 */
using System;
using Microsoft.Win32;

namespace solleno
{
    class NetVersion
    {
        public NetVersion()
        {
        }
        public void PrintVersion()
        {
            Get1To45VersionFromRegistry();
            Get45PlusFromRegistry();
        }
        /// <summary>
        /// Skips empty or whitespace-only versions and appends the service pack when one is given:
        /// "3.5.30729.4926" with "1" prints "3.5.30729.4926 Service Pack 1".
        /// </summary>
        private void WriteVersion(string version, string spLevel = "")
        {
            {
                version = version.Trim();
                if (string.IsNullOrEmpty(version))
                {
                    return;
                }
                string sp = "";
                if (!string.IsNullOrEmpty(spLevel))
                    sp = " Service Pack " + spLevel;
                Console.WriteLine(version + sp);
            }

        }

        private void Get1To45VersionFromRegistry()
        {
            using (RegistryKey ndpKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\"))
            {
                foreach (string versionKeyName in ndpKey.GetSubKeyNames())
                {
                    if (versionKeyName == "v4")
                    {
                        continue;
                    }
                    // Only subkeys whose name starts with v are read as version entries.
                    if (versionKeyName.StartsWith("v"))
                    {

                        RegistryKey versionKey = ndpKey.OpenSubKey(versionKeyName);
                        string name = (string)versionKey.GetValue("Version", "");
                        string sp = versionKey.GetValue("SP", "").ToString();
                        string install = versionKey.GetValue("Install", "").ToString();
                        // A key without an Install value prints its version with no service pack;
                        // with Install "1" it prints only when an SP value exists.
                        if (string.IsNullOrEmpty(install))
                        { //no install info, must be later.
                            WriteVersion(name);
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(sp) && install == "1")
                            {
                                WriteVersion(name, sp);
                            }
                        }
                        // A key without its own Version is read through its subkeys instead, and
                        // there Install "1" prints the version even without an SP.
                        if (string.IsNullOrEmpty(name))
                        {
                            foreach (string subKeyName in versionKey.GetSubKeyNames())
                            {
                                RegistryKey subKey = versionKey.OpenSubKey(subKeyName);
                                name = (string)subKey.GetValue("Version", "");
                                // When a subkey's Version is empty, sp keeps the value read before
                                // it.
                                if (!string.IsNullOrEmpty(name))
                                    sp = subKey.GetValue("SP", "").ToString();
                                install = subKey.GetValue("Install", "").ToString();
                                if (string.IsNullOrEmpty(install))
                                { //no install info, must be later.
                                    WriteVersion(name);
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(sp) && install == "1")
                                    {
                                        WriteVersion(name, sp);
                                    }
                                    else if (install == "1")
                                    {
                                        WriteVersion(name);
                                    }
                                }


                            }
                        }


                    }
                }
            }
        }
        /// <summary>
        /// A Version value under v4\Full is preferred; the Release number is mapped only when
        /// Version is absent, and with neither value nothing is printed.
        /// </summary>
        private void Get45PlusFromRegistry()
        {
            const string subkey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\";
            using (RegistryKey ndpKey = Registry.LocalMachine.OpenSubKey(subkey))
            {
                if (ndpKey == null) return;
                if (ndpKey.GetValue("Version") != null)
                {
                    WriteVersion(ndpKey.GetValue("Version").ToString());
                    return;
                }
                if (ndpKey != null && ndpKey.GetValue("Release") != null)
                {
                    // Release is stored as a DWORD, which the registry API returns as an int, so
                    // the cast holds.
                    WriteVersion(CheckFor45PlusVersion((int)ndpKey.GetValue("Release")));
                    return;
                }
            }
        }
        // Checking the version using >= enables forward compatibility.
        private string CheckFor45PlusVersion(int releaseKey)
        {
            // Thresholds are tested from highest to lowest and the first hit wins: 461814 fails
            // 533320 and 528040 but passes 461808, giving "4.7.2". Below 378389 the empty string
            // comes back, and WriteVersion prints nothing for it.
            if (releaseKey >= 533320)
                return "4.8.1";
            if (releaseKey >= 528040)
                return "4.8";
            if (releaseKey >= 461808)
                return "4.7.2";
            if (releaseKey >= 461308)
                return "4.7.1";
            if (releaseKey >= 460798)
                return "4.7";
            if (releaseKey >= 394802)
                return "4.6.2";
            if (releaseKey >= 394254)
                return "4.6.1";
            if (releaseKey >= 393295)
                return "4.6";
            if (releaseKey >= 379893)
                return "4.5.2";
            if (releaseKey >= 378675)
                return "4.5.1";
            if (releaseKey >= 378389)
                return "4.5";

            return "";
        }
    }
}
