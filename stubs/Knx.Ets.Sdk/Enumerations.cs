// Stand-in for the ETS SDK: how far a device's configuration is done.
namespace Knx.Ets.Common.Types.Enumerations
{
    public enum CompletionStatus
    {
        Undefined = 0,
        Editing,
        FinishedDesign,
        FinishedCommissioning,
    }
}
