// Stands in for the multiplayer manager: no session is ever joined, so no events arrive.
using System.Collections.Generic;

namespace Norvelin.MultiPlayer
{
    public class MPManager
    {
        static MPManager instance;
        public static readonly object OLEventsSync = new object();
        public static readonly List<string> OLEvents = new List<string>();
        public bool CheckSpad = true;

        public static MPManager Instance()
        {
            return instance ?? (instance = new MPManager());
        }
    }
}
