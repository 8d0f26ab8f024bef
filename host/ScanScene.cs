using UnityEngine;
using UnityEngine.StandIn;
using static Host.Build;

namespace Host
{
    static class ScanScene
    {
        public static void Register()
        {
        }
    }
}
