/*
 * Decides at most once per encounter whether a locomotive greets, storing the outcome in two flags
 * on the locomotive so later ShouldGreet calls return the same answer until ResetEncounter clears
 * both flags.
 */
using System;

namespace Norvelin.Simulation.RollingStocks
{
    public static class ANTrainGreetingController
    {
        private const int GreetingChancePercent = 35;

        public static bool ShouldGreet(MSTSLocomotive locomotive)
        {
            if (locomotive == null)
            {
                return false;
            }

            if (!locomotive.ANGreetingDecisionMade)
            {
                locomotive.ANGreetingDecisionMade = true;
                // Next(100) returns 0 to 99, so values 0 to 34 pass, giving 35 of 100 outcomes.
                locomotive.ANGreetingAccepted = Simulator.Random.Next(100) < GreetingChancePercent;
            }

            return locomotive.ANGreetingAccepted;
        }

        public static void ResetEncounter(MSTSLocomotive locomotive)
        {
            if (locomotive == null)
            {
                return;
            }

            locomotive.ANGreetingDecisionMade = false;
            locomotive.ANGreetingAccepted = false;
        }
    }
}
