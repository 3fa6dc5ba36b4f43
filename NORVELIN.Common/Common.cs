using System;
using System.Reflection;
using System.Threading;

namespace NORVELIN.Common
{
    // N: neutral.
    public enum Direction { Forward, Reverse, N }

    /// <summary>The time a frame covers.</summary>
    public class ElapsedTime
    {
        /// <summary>Simulated seconds.</summary>
        public float ClockSeconds;
    }

    /// <summary>Names the thread a class or method is meant to run on.</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class CallOnThreadAttribute : Attribute
    {
        public CallOnThreadAttribute(string threadName)
        {
        }
    }

    /// <summary>Cancels its token on <see cref="Cancel"/>, or once the given wait handle is set.</summary>
    public class CancellationTokenSource
    {
        public readonly CancellationToken Token;

        public CancellationTokenSource(WaitHandle cancelWhenSet)
        {
            Token = new CancellationToken(cancelWhenSet);
        }

        public void Cancel()
        {
            Token.Cancelled = true;
        }
    }

    public class CancellationToken
    {
        readonly WaitHandle CancelWhenSet;
        internal volatile bool Cancelled;

        internal CancellationToken(WaitHandle cancelWhenSet)
        {
            CancelWhenSet = cancelWhenSet;
        }

        public bool IsCancellationRequested
        {
            get { return Cancelled || (CancelWhenSet != null && CancelWhenSet.WaitOne(0)); }
        }
    }

    public static class CompareTimes
    {
        /// <summary>
        /// The later of two times of day in seconds. Times more than 12 h apart are taken to lie
        /// either side of midnight, so the smaller one is later: 23:00 and 01:00 give 01:00.
        /// </summary>
        public static int LatestTime(int time1, int time2)
        {
            int later = Math.Max(time1, time2), earlier = Math.Min(time1, time2);
            return later - earlier > 12 * 3600 ? earlier : later;
        }
    }

    /// <summary>Speeds in metres per second.</summary>
    public static class MpS
    {
        public static float ToKpH(float speed)
        {
            return speed * 3.6f;
        }
    }

    public static class VersionInfo
    {
        static readonly Assembly Program = Assembly.GetEntryAssembly() ?? typeof(VersionInfo).Assembly;

        /// <summary>The program's assembly version.</summary>
        public static readonly string Build = Program.GetName().Version.ToString();

        /// <summary>The program's release version; empty when it has none.</summary>
        public static readonly string Version = Program.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? "";
    }
}
