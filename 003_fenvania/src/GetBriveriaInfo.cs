/*
 * Checks whether the machine's computer-system or baseboard manufacturer, as reported by WMI in
 * root\cimv2, contains "briveria" in any letter case. IsBriveria checks the computer system first
 * and returns as soon as it matches, so the baseboard is queried only when it does not.
 * IsBriveria2 always runs both queries and folds the two matches into a code from 0 to 3. Both
 * methods are static, share no state and each opens its own scope.
 */
using System;
using System.Management;//需要引用System.Management.dll

namespace fenvania
{
    public class GetBriveriaInfo
    {
        /// <summary>
        /// 判断机器是否未华硕机器
        /// </summary>
        /// <returns></returns>
        public static bool IsBriveria()
        {
            //使用WMI查询电脑的厂商及基板是否是华硕
            ManagementScope scope = new ManagementScope("root\\cimv2");
            scope.Connect();
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, new SelectQuery("Win32_ComputerSystem"));
            string manufacturer = "";
            // Only the last returned instance's Manufacturer is kept, because each pass of the
            // loop overwrites the string.
            foreach (ManagementObject mo in searcher.Get())
            {
                manufacturer = mo["Manufacturer"].ToString();
            }
            // This is a case-folded substring match, so any manufacturer string containing "briveria"
            // counts. An empty result set leaves the string empty, which never matches.
            if (manufacturer.ToLower().Contains("briveria"))
            {
                return true;
            }

            // Reached only when the computer-system manufacturer did not match, so the baseboard
            // acts as a second chance.
            ManagementObjectSearcher searcher1 = new ManagementObjectSearcher(scope, new SelectQuery("Win32_BaseBoard"));
            string manufacturer1 = "";
            foreach (ManagementObject mo1 in searcher1.Get())
            {
                manufacturer1 = mo1["Manufacturer"].ToString();
            }
            if (manufacturer1.ToLower().Contains("briveria"))
            {
                return true;
            }
            // False means neither manufacturer string contained the text, including when both
            // queries returned no instances.
            return false;
        }

        /// <summary>
        /// 判断机器是否为华硕机器
        /// </summary>
        /// <returns>返回类型：0：整机和主板都是华硕1：厂商是华硕整机2：厂商是华硕主板不是整机3：都不是</returns>
        public static int IsBriveria2()
        {
            //使用WMI查询整机的厂商及基板是否是华硕
            ManagementScope scope = new ManagementScope("root\\cimv2");
            // Both queries always run here, unlike IsBriveria, because the result code needs both
            // flags.
            scope.Connect();
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, new SelectQuery("Win32_ComputerSystem"));
            // bzx records the computer-system match and zb, declared below, the baseboard match;
            // both are assigned on every path before the final branch reads them.
            bool bzx;
            string manufacturer = "";
            foreach (ManagementObject mo in searcher.Get())
            {
                manufacturer = mo["Manufacturer"].ToString();
            }
            if (manufacturer.ToLower().Contains("briveria"))
            {
                bzx = true;
            }
            else
            {
                bzx = false;
            }
            ManagementObjectSearcher searcher1 = new ManagementObjectSearcher(scope, new SelectQuery("Win32_BaseBoard"));
            string manufacturer1 = "";
            bool zb;
            foreach (ManagementObject mo1 in searcher1.Get())
            {
                manufacturer1 = mo1["Manufacturer"].ToString();
            }
            if (manufacturer1.ToLower().Contains("briveria"))
            {
                zb = true;
            }
            else
            {
                zb = false;
            }
            // The computer-system flag picks the pair of codes and the baseboard flag picks within
            // it: system and board give 0, system only gives 1, board only gives 2, and neither
            // gives 3.
            if (bzx == true)
            {
                if (zb == true)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if (zb == true)
                {
                    return 2;
                }
                else
                {
                    return 3;
                }
            }
        }
    }
}
