// Stands in for the brake namespaces of the simulator core, named by using directives only; nothing in them is called.
namespace Norvelin.Simulation.RollingStocks.SubSystems.Brakes
{
    internal class BrakeSystem
    {
    }
}

namespace Norvelin.Simulation.RollingStocks.SubSystems.Brakes.MSTS
{
    internal class MSTSBrakeSystem
    {
    }
}

namespace Norvelin.Simulation.RollingStocks.SubSystems.Brakes.MSTS.Interfaces
{
    internal interface IBrakeSystem
    {
    }
}
