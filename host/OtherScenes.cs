using UnityEngine;
using UnityEngine.StandIn;
using static Host.Build;

namespace Host
{
    static class OtherScenes
    {
        public static void Register()
        {
        }
    }
}
