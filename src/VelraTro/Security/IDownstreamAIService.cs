/*
 * Declares eighteen interfaces, none of which has any members, so implementing any of them adds no
 * obligations. Each is named after one downstream service, and nothing shown here calls through
 * them. They are kept in a single file under one namespace.
 */
namespace VelraTro.Security
{
    /// <summary>
    /// Empty, so a class can implement it without writing any code.
    /// </summary>
    public interface IDownstreamAIService
    {
    }

    public interface IDownstreamAttendanceService
    {
    }

    public interface IDownstreamBasalTroughService
    {
    }

    public interface IDownstreamElectricmeterService
    {
    }

    public interface IDownstreamEnvironmentService
    {
    }

    public interface IDownstreamFuelCnsmService
    {
    }

    public interface IDownstreamHardHatService
    {
    }

    public interface IDownstreamHealthService
    {
    }

    public interface IDownstreamHighFormworkService
    {
    }

    public interface IDownstreamLifterService
    {
    }

    public interface IDownstreamParkService
    {
    }

    public interface IDownstreamPowerService
    {
    }

    public interface IDownstreamScrewNutService
    {
    }

    public interface IDownstreamTowerService
    {
    }

    public interface IDownstreamUnloadService
    {
    }

    public interface IDownstreamWastewaterService
    {
    }

    public interface IDownstreamWatermeterService
    {
    }

    public interface IDownstreamWireRopeService
    {
    }
}
