// Stand-in for the game's analytics service (the analytics SDK cannot be had here): what would
// be sent is logged.
using UnityEngine;

namespace IXNETEC.Services
{
    public class StatisticsService
    {
        public void Init()
        {
            Debug.Log("statistics: started");
        }

        public void LogInitGame()
        {
            Debug.Log("statistics: game initialised");
        }

        public void LogProgression()
        {
            Debug.Log("statistics: progression");
        }
    }
}
