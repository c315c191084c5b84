/*
 * Thin wrappers forward analytics calls to AStats.Kontagent. LogEvent flattens its arguments into
 * alternating key and value strings, and RevenueTracking forwards only when the device is not
 * reported as rooted.
 */
using System.Collections.Generic;
using AJavaTools;

namespace Zenmetor.Kontagent
{
    public class Kontagent
    {
        //  Level Events
        public static void LogEvent(string name, string st1, string st2, string st3, 
            int? level, int? val) { 
            LogEvent(name, st1, st2, st3, level, val, null); 
        }

        public static void LogEvent(string name, string st1, string st2, string st3,
            int? level, int? val, Dictionary<string, string> data)
        {
            // A null level or val becomes an empty string. Extra data pairs follow the fixed keys,
            // in the dictionary's enumeration order.
            var args = new List<string> { "st1", st1, "st2", st2, "st3", st3, "l", level.ToString(), "v", val.ToString() };
            if (data != null)
            {
                foreach (var kv in data)
                {
                    args.Add(kv.Key);
                    args.Add(kv.Value);
                }
            }
			AStats.Kontagent.LogEvent(name, args.ToArray());
			
        }

        public static void RevenueTracking(int val)
        {
			if (!DeviceInfo.IsDeviceRooted())
			{
				AStats.Kontagent.RevenueTracking(val);
			}
        }
    }
}
