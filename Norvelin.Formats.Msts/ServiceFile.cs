/*
 * Reads a .srv service. ServiceFile walks the service_definition block for the service's name,
 * consist, path and efficiency. It passes the timetable block to TimeTable, which collects the
 * starting speed and each station stop in file order.
 */
using System.Collections.Generic;
using Norvelin.Parsers.Msts;
using Token = Norvelin.Parsers.Msts.STFReader.TokenProcessor;

namespace Norvelin.Formats.Msts
{
    /// <summary>
    /// A service (.srv): Service_Definition ( Name (...) Train_Config ( consist ) PathID ( path )
    /// Efficiency (...) TimeTable (...) ).
    /// </summary>
    public class ServiceFile
    {
        public string Name, Train_Config, PathID;
        /// <summary>
        /// Stays 0 when the file gives no efficiency.
        /// </summary>
        public float Efficiency;
        public TimeTable TimeTable;

        public ServiceFile(string filenamewithpath)
        {
            using (var stf = new STFReader(filenamewithpath, false))
                stf.ParseFile(new[] { new Token("service_definition", () => stf.ParseBlock(new[] {
                    new Token("name", () => Name = stf.ReadStringBlock(null)),
                    new Token("train_config", () => Train_Config = stf.ReadStringBlock(null)),
                    new Token("pathid", () => PathID = stf.ReadStringBlock(null)),
                    new Token("efficiency", () => Efficiency = stf.ReadFloatBlock(STFReader.UNITS.None, null)),
                    new Token("timetable", () => TimeTable = new TimeTable(stf)) })) });
        }
    }

    /// <summary>TimeTable ( StartingSpeed (...) … StationStop ( stop ) … ).</summary>
    public class TimeTable
    {
        public float InitialSpeed;
        /// <summary>
        /// Holds one entry per stationstop token, in the order the tokens appear.
        /// </summary>
        public List<Traffic_Item> StationStops = new List<Traffic_Item>();

        public TimeTable(STFReader stf)
        {
            stf.ParseBlock(new[] {
                new Token("startingspeed", () => InitialSpeed = stf.ReadFloatBlock(STFReader.UNITS.Speed, null)),
                new Token("stationstop", () => {
                    // The stop is added to the list before its block is read. Traffic_Item.Tokens
                    // is given this same object through the lambda, so every field it sets lands
                    // on the stop already in the list.
                    var stop = new Traffic_Item();
                    StationStops.Add(stop);
                    stf.ParseBlock(Traffic_Item.Tokens(stf, () => stop));
                }) });
        }
    }
}
