// Stand-in for the maker's purchase log service (its server cannot be had here): what would be
// sent is logged.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Melsatra.LogService
{
    public class LogService
    {
        public static LogService Instance { get; } = new LogService();

        public void LogIap(string productId, string transactionId, string receipt, bool success, Dictionary<string, object> extra = null)
        {
            var details = extra == null ? string.Empty : " " + string.Join(", ", extra.Select(x => x.Key + "=" + x.Value));
            Debug.Log("iap log: " + productId + " " + transactionId + " success=" + success + details);
        }
    }
}
