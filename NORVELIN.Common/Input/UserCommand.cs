namespace NORVELIN.Common.Input
{
    /// <summary>The commands a key can be bound to.</summary>
    public enum UserCommand
    {
        DebugLockShadows,
        ControlCircuitBreakerClosingOrderToggle,
        ControlCircuitBreakerOpeningOrderToggle,
        ControlCircuitBreakerClosingAuthorizationToggle,
    }
}
