using UnityEngine;
using UnityEngine.StandIn;
using static Host.Build;

namespace Host
{
    static class ARScenes
    {
        public static void Register()
        {
        }
    }
}
