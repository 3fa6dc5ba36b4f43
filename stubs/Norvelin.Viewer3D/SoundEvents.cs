// Stands in for the viewer's sound events: a car's sound source hears the events its car signals; it plays
// nothing and keeps the event heard last.
using Norvelin.Common;
using Norvelin.Simulation.RollingStocks;

namespace Norvelin.Viewer3D
{
    public partial class SoundSource : CarEventHandler
    {
        public Event? LastEvent;

        public void HandleEvent(Event evt)
        {
            LastEvent = evt;
        }
    }
}
