using System;
using System.Collections.Generic;
using Norvelin.Parsers.Msts;

namespace Norvelin.Formats.Msts
{
    /// <summary>Reading steps shared by the activity, shape and sound readers.</summary>
    static class TokenReading
    {
        /// <summary>Reads "( count item (...) … )", a list whose items are all named token.</summary>
        internal static List<T> Items<T>(this STFReader stf, string token, Func<T> read)
        {
            var list = new List<T>();
            stf.ParseBlock(new[] { new STFReader.TokenProcessor(token, () => list.Add(read())) });
            return list;
        }

        /// <summary>Reads "( count n1 n2 … )".</summary>
        internal static int[] Ints(this STFReader stf)
        {
            stf.MustMatch("(");
            var values = new int[stf.ReadInt(null)];
            for (var i = 0; i < values.Length; i++) values[i] = stf.ReadInt(null);
            stf.SkipRestOfBlock();
            return values;
        }

        /// <summary>Opens a block, giving the name that may stand before its "(" (null if none).</summary>
        internal static string Open(this STFReader stf)
        {
            var name = stf.ReadItem();
            if (name == "(") return null;
            stf.MustMatch("(");
            return name;
        }

        /// <summary>A new object of the class of this namespace a token names, e.g. "Joint_Trigger_2", if it is a T.</summary>
        internal static T Make<T>(string token) where T : class
        {
            var type = typeof(T).Assembly.GetType(typeof(T).Namespace + "." + token, false, true);
            return type != null && !type.IsAbstract && typeof(T).IsAssignableFrom(type) ? (T)Activator.CreateInstance(type) : null;
        }
    }
}
