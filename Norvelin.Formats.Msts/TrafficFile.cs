/*
 * Reads a traffic file into objects: the constructor hands the traffic_definition block to
 * Traffic_Traffic_Definition, which builds one Traffic_Service_Definition per service_definition
 * block, and each of those builds its list of timed items from arrivaltime and departtime entries.
 */
using System.Collections.Generic;
using Norvelin.Parsers.Msts;
using Token = Norvelin.Parsers.Msts.STFReader.TokenProcessor;

namespace Norvelin.Formats.Msts
{
    /// <summary>The timetable of a traffic (.trf): Traffic_Definition ( name Serial (...) Service_Definition (...) … ).</summary>
    public class TrafficFile
    {
        public Traffic_Traffic_Definition TrafficDefinition;

        public TrafficFile(string filenamewithpath)
        {
            using (var stf = new STFReader(filenamewithpath, false))
                stf.ParseFile(new[] { new Token("traffic_definition", () => TrafficDefinition = new Traffic_Traffic_Definition(stf)) });
        }
    }

    public class Traffic_Traffic_Definition
    {
        public List<Traffic_Service_Definition> TrafficItems = new List<Traffic_Service_Definition>();

        public Traffic_Traffic_Definition(STFReader stf)
        {
            stf.MustMatch("(");
            // The definition's name is read only to move past it; it is not kept.
            stf.ReadString();
            stf.ParseRestOfBlock(new[] { new Token("service_definition", () => TrafficItems.Add(new Traffic_Service_Definition(stf))) });
        }
    }

    /// <summary>Service_Definition ( service time ArrivalTime ( s ) DepartTime ( s ) stop … ).</summary>
    public class Traffic_Service_Definition
    {
        public string Service_Definition;
        public int Time;
        public List<Traffic_Traffic_Item> TrafficDetails = new List<Traffic_Traffic_Item>();

        public Traffic_Service_Definition(STFReader stf)
        {
            stf.MustMatch("(");
            Service_Definition = stf.ReadString();
            Time = stf.ReadInt(null);
            Traffic_Traffic_Item item = null;
            // Each arrivaltime starts a new item and appends it, and each later departtime is
            // written to that latest item; the getter is passed rather than the value because item
            // changes with every arrivaltime.
            stf.ParseRestOfBlock(Traffic_Item.Tokens(stf, () => item,
                new Token("arrivaltime", () => TrafficDetails.Add(item = new Traffic_Traffic_Item { ArrivalTime = stf.ReadIntBlock(null) })),
                new Token("departtime", () => item.DepartTime = stf.ReadIntBlock(null))));
        }
    }

    public class Traffic_Traffic_Item : Traffic_Item
    {
        public int ArrivalTime, DepartTime;
    }
}
