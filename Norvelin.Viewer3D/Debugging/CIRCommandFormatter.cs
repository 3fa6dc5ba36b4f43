/*
 * Two string helpers: a check that a string is made only of ASCII digits, and a builder for a
 * command's acknowledgement.
 */
using System;

namespace Norvelin.Viewer3D.Debugging
{
    internal static class CIRCommandFormatter
    {
        public static bool IsAsciiNumber(string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;

            foreach (char character in value)
            {
                if (character < '0' || character > '9')
                    return false;
            }

            return true;
        }

        public static bool TryCreateAcknowledgement(string command, out string acknowledgement)
        {
            acknowledgement = null;
            if (string.IsNullOrEmpty(command) || command.Length < 7 || !command.StartsWith("调令", StringComparison.Ordinal))
                return false;

            // Keeps the five characters after the two-character prefix, which is why the length
            // must be at least 7.
            acknowledgement = "调令" + command.Substring(2, 5) + "已签收";
            return true;
        }
    }
}
