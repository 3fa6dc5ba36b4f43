/*
 * Turns the integer wait value of a path node into localized, multi-line text: the first line is
 * the translated "WP" label with the raw number, and any further lines decode the number by range.
 * Describe tests its ranges in a fixed order, so where ranges overlap the earlier test wins.
 * DescribeNode chooses a text from the node type and decodes a wait value only for Stop nodes that
 * are vector nodes. Every label passes through TrackViewer.catalog for translation.
 */
using GNU.Gettext;
using NORVELIN.Common;
using Norvelin.Formats.Msts;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Text;

namespace NORVELIN.TrackViewer.Editing
{
    /// <summary>
    /// Converts a path wait-point integer value into a human-readable description.
    /// </summary>
    internal static class WaitPointDescriptionFormatter
    {
        /// <summary>
        /// Any value that matches no range, such as a negative number, 49000, 50000, 59000 or
        /// 60007, returns only the title line.
        /// </summary>
        public static string Describe(int value)
        {
            // The invariant culture keeps the raw number's digits independent of the user's
            // locale.
            string titleLine = TrackViewer.catalog.GetString("WP") + " " + value.ToString(CultureInfo.InvariantCulture);

            // A plain wait in seconds, so 125 becomes "2 min 5 s".
            if (value >= 0 && value < 30000)
            {
                int minutes = value / 60;
                int seconds = value % 60;
                return titleLine + "\n" + TrackViewer.catalog.GetString("Wait") + ": " +
                    minutes.ToString() + " min " + seconds.ToString() + " s";
            }

            // This test must come before the 30000–39999 block because its range lies inside that
            // one. It reads value − 32400 as minutes after midnight: 32525 gives t = 125, shown as
            // 02:05, and 33839 gives 23:59.
            if (value >= 32400 && value <= 33839)
            {
                int t = value - 32400;
                int playerH = t / 60;
                int playerM = t % 60;

                return titleLine + "\n" + TrackViewer.catalog.GetString("Player - signal permission") + ": " +
                    playerH.ToString("00") + ":" + playerM.ToString("00");
            }

            // The last four digits are read as HHMM: 31430 gives h = 314 % 100 = 14 and m = 30,
            // shown as 14:30.
            if (value >= 30000 && value < 40000)
            {
                int h = (value / 100) % 100;
                int m = value % 100;
                return titleLine + "\n" + TrackViewer.catalog.GetString("Wait until") + ": " +
                    h.ToString("00") + ":" + m.ToString("00");
            }

            // These exact codes are checked before the 40001–48999 range, so 40001 never reaches
            // the front-uncouple decoding.
            if (value == 40000)
                return titleLine + "\n" + TrackViewer.catalog.GetString("AI - priority over player");

            if (value == 40001)
                return titleLine + "\n" + TrackViewer.catalog.GetString("AI - allow pushing");

            // The hundreds hold the car count and the last two digits the delay: 40305 gives add =
            // 305, so 3 cars and 5 s.
            if (value > 40000 && value < 49000)
            {
                int add = value - 40000;
                int cars = add / 100;
                int sec = add % 100;

                return titleLine + "\n" + TrackViewer.catalog.GetString("Uncouple - keep front") + "\n" +
                    TrackViewer.catalog.GetString("Cars") + ": " + cars.ToString() + " | " +
                    TrackViewer.catalog.GetString("Delay") + ": " + sec.ToString() + " s";
            }

            // The limits are exclusive, so 49000 itself falls through to the title line; 49150
            // shows 150 m.
            if (value > 49000 && value < 49900)
            {
                int dist = value - 49000;
                return titleLine + "\n" + TrackViewer.catalog.GetString("AI - stop before platform") + "\n" + dist.ToString() + " m";
            }

            // 49900 reads as 0 cars and 49999 as 99.
            if (value >= 49900 && value <= 49999)
            {
                int num = value - 49900;
                return titleLine + "\n" + TrackViewer.catalog.GetString("Cars to attach / leave") + ": " + num.ToString();
            }

            // The same split as the front uncouple, with base 50000: 50210 gives 2 cars and 10 s.
            if (value > 50000 && value < 59000)
            {
                int add = value - 50000;
                int cars = add / 100;
                int sec = add % 100;

                return titleLine + "\n" + TrackViewer.catalog.GetString("Uncouple - keep rear") + "\n" +
                    TrackViewer.catalog.GetString("Cars") + ": " + cars.ToString() + " | " +
                    TrackViewer.catalog.GetString("Delay") + ": " + sec.ToString() + " s";
            }

            // 59000 is excluded and falls through; 59040 shows 40 m.
            if (value > 59000 && value < 59900)
            {
                int dist = value - 59000;
                return titleLine + "\n" + TrackViewer.catalog.GetString("AI - stop after platform") + "\n" + dist.ToString() + " m";
            }

            if (value == 60001)
                return titleLine + "\n" + TrackViewer.catalog.GetString("Join / split trains");

            if (value == 60002)
                return titleLine + "\n" + TrackViewer.catalog.GetString("AI - pass signal at Stop");

            if (value == 60003)
                return titleLine + "\n" + TrackViewer.catalog.GetString("Virtual track occupation");

            if (value == 60004)
                return titleLine + "\n" + TrackViewer.catalog.GetString("AI - forced route start");

            if (value == 60005)
                return titleLine + "\n" + TrackViewer.catalog.GetString("AI - forced route end / stop");

            if (value == 60006)
                return titleLine + "\n" + TrackViewer.catalog.GetString("Player - protect station stop");

            // Maps 60011 to 1 s up to 60020 to 10 s.
            if (value >= 60011 && value <= 60020)
            {
                int seconds = value - 60010;
                return titleLine + "\n" + TrackViewer.catalog.GetString("Blow horn") + ": " + seconds.ToString() + " s";
            }

            if (value == 60021)
                return titleLine + "\n" + TrackViewer.catalog.GetString("US horn sequence");

            // add / 100 is the lock time in minutes and add % 100 the exit percentage: 60550 gives
            // 5 min and 50 %. Two digits cannot hold 100, so 99 is shown as 100.
            if (value >= 60100 && value <= 65499)
            {
                int add = value - 60000;
                int locktime = add / 100;
                int percent = add % 100;
                if (percent == 99) percent = 100;

                return titleLine + "\n" + TrackViewer.catalog.GetString("Platform passenger transfer / boarding lock") + "\n" +
                    TrackViewer.catalog.GetString("Boarding lock") + ": " + locktime.ToString() + " min | " +
                    TrackViewer.catalog.GetString("Player passengers exit") + ": " + percent.ToString() + " %";
            }
            // Returned for every value that no range above claims.
            return titleLine;
        }

        /// <summary>
        /// Returns null for a null node and for any node type not listed, so callers must handle
        /// null.
        /// </summary>
        public static string DescribeNode(TrainpathNode node)
        {
            if (node == null)
                return null;

            // The cast yields null for non-vector nodes, which makes a Stop node fall back to the
            // generic "Wait point" label.
            TrainpathVectorNode vectorNode = node as TrainpathVectorNode;

            switch (node.NodeType)
            {
                case TrainpathNodeType.Stop:
                    if (vectorNode != null)
                        return WaitPointDescriptionFormatter.Describe(vectorNode.WaitTimeS);
                    return TrackViewer.catalog.GetString("Wait point");

                case TrainpathNodeType.Reverse:
                    return TrackViewer.catalog.GetString("Reverse point");

                case TrainpathNodeType.Start:
                    return TrackViewer.catalog.GetString("Path start");

                case TrainpathNodeType.End:
                    return TrackViewer.catalog.GetString("Path end");

                default:
                    return null;
            }
        }
    }
}
