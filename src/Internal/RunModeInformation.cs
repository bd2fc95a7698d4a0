namespace NationalInstruments.InstrumentFramework.CounterOutput.Internal
{
    /// <summary>
    /// Run-mode information for the counter output instrument. It adds nothing to what the
    /// framework assumes: the instrument is started on demand and polled while it runs.
    /// </summary>
    internal sealed class RunModeInformation : IRunModeInformation
    {
    }
}
