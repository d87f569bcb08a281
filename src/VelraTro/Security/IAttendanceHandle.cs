/*
 * Contract for an injectable attendance handler. WriteAsync overloads, chosen by argument type,
 * store attendance records, updates, user updates and bio data. Other methods mark a device
 * online, return employees as a paged list or as an increment, and check a command result. They
 * also read the setting and command item list for one sn. Each write or check reports success as a
 * bool.
 */
using System.Threading.Tasks;
using VelraTro.Security.Model;
using VelraTro.Model;
using System.Collections.Generic;

namespace VelraTro.Security
{
    public interface IAttendanceHandle : IDependency
    {
        IDownstreamAttendanceService DownstreamService { get; set; }
        Task<bool> WriteAsync(AttendanceItem item);
        Task<bool> WriteAsync(UpdateItem item);
        Task<bool> WriteAsync(UpdateUserItemRequest item);
        Task<bool> WriteAsync(UpdateBioDataRequest request);
        Task<bool> SetDeviceOnlineAsync(DeviceOnlineRequest request);
        Task<PagedList<GetEmployeeResponse>> GetAllEmployeeAsync(GetEmployeeRequest request);
        Task<GetEmployeeIncrementResponse> GetIncrementEmployeeAsync(GetEmployeeIncrementRequest request);
        Task<bool> CheckCommandResultAsync(CommandResult command);

        Task<AttendanceSetting> GetSettingAsync(string sn);
        Task<IEnumerable<string>> GetCommandItemListAsync(string sn);
    }
}
