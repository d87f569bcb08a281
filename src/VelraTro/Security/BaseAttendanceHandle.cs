/*
 * Base class for attendance device handlers. It answers device setting requests from a device
 * lookup, stores attendance photos on local disk, and forwards attendance records, command results
 * and online notices through the CAP publisher. Subclasses supply device, employee, ID card and
 * provider data through the abstract members. The write and online calls first look the device up
 * by serial number and publish nothing when HasVal is false for the result. The publisher and
 * logger are fixed at construction, while DownstreamService can be set afterwards.
 */
using VelraTro.CAP;
using VelraTro.Model;
using VelraTro.Security.Model;
using VelraTro.Security.Model.Labor;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.IO;
using System.Threading.Tasks;

namespace VelraTro.Security
{
    public abstract class BaseAttendanceHandle : IAttendanceHandle, IDependency
    {
        private readonly ILogger _logger;
        private readonly ICapPublisher _capPublisher;

        public virtual IDownstreamAttendanceService DownstreamService { get; set; }

        public BaseAttendanceHandle(ICapPublisher capPublisher, ILoggerFactory loggerFactory)
        {
            _capPublisher = capPublisher;
            // The logger's category is the base type, not the concrete subclass.
            _logger = loggerFactory.CreateLogger<BaseAttendanceHandle>();
        }

        /// <summary>
        /// Publishes the result under the CheckCommandResult topic and returns true whenever that
        /// publish call completes without throwing.
        /// </summary>
        public virtual async Task<bool> CheckCommandResultAsync(CommandResult command)
        {
            await _capPublisher.PublishAsync("CheckCommandResult", command);
            return true;
        }

        /// <summary>
        /// Builds the device's upload stamps from its stored record.
        /// </summary>
        public async Task<AttendanceSetting> GetSettingAsync(string sn)
        {
            DeviceItem device = await GetDeviceAsync(sn);
            if (device == null)
            {
                // An unknown serial gets every stamp set to SqlDateTime.MaxValue, the largest
                // value a SQL Server datetime accepts, so no stored stamp can be later than it.
                DateTime maxTime = SqlDateTime.MaxValue.Value;

                return new AttendanceSetting
                {
                    AttLogStamp = maxTime,
                    AttPhotoStamp = maxTime,
                    BioDataStamp = maxTime,
                    IDCardStamp = maxTime,
                    OperLogStamp = maxTime,
                };
            }

            return new AttendanceSetting
            {
                AttLogStamp = device.AttLogStamp,
                AttPhotoStamp = device.AttPhotoStamp,
                BioDataStamp = device.BioDataStamp,
                IDCardStamp = device.IDCardStamp,
                OperLogStamp = device.OperLogStamp,
            };
        }

        public abstract Task<PagedList<GetEmployeeResponse>> GetAllEmployeeAsync(GetEmployeeRequest request);

        public abstract Task<IEnumerable<string>> GetCommandItemListAsync(string sn);

        public abstract Task<GetEmployeeIncrementResponse> GetIncrementEmployeeAsync(GetEmployeeIncrementRequest request);

        public virtual async Task<bool> WriteAsync(AttendanceItem item)
        {
            DeviceItem device = await GetDeviceAsync(item.Sn);
            if (device.HasVal())
            {
                // The device's employee pin is mapped to the organisation's numeric pin, which the
                // photo path below also uses.
                item.Pin = await GetPinAsync(device.OrgId, item.EmployeePin);
                // Save Image
                if (item.FileData != null && item.FileData.Length > 0)
                {
                    // The path is relative: images/attendance/photo/<day as
                    // yyyyMMdd>/<owner>/<org>/<pin>/<time to milliseconds>.jpg. It is kept on the
                    // item so the published record carries the relative name.
                    item.FileName = Path.Combine("images", "attendance", "photo", item.Time.ToString("yyyyMMdd"), device.Owner.ToString(), device.OrgId.ToString(), item.Pin.ToString(), $"{item.Time:yyyyMMddHHmmssfff}.jpg");
                    // The file is resolved against the process's current directory, and any
                    // missing folders are created before writing.
                    string file = Path.Combine(Environment.CurrentDirectory, item.FileName);
                    FileInfo fileInfo = new FileInfo(file);
                    if (!fileInfo.Directory.Exists) fileInfo.Directory.Create();

                    await File.WriteAllBytesAsync(fileInfo.FullName, item.FileData);
                    // The bytes are cleared after saving so the published item carries the file
                    // name rather than the photo data.
                    item.FileData = new byte[0];
                }

                // Kaoqin items are published with a 30-second TimeSpan, and every other type with
                // TimeSpan.Zero.
                await _capPublisher.PublishAsync("StorageAttendance", item, item.Type == AttendanceItemType.Kaoqin ? TimeSpan.FromSeconds(30) : TimeSpan.Zero);
                return true;
            }
            return false;
        }

        public abstract Task<bool> WriteAsync(UpdateItem item);

        public abstract Task<bool> WriteAsync(UpdateUserItemRequest item);

        public abstract Task<bool> WriteAsync(UpdateBioDataRequest request);

        public virtual async Task<bool> SetDeviceOnlineAsync(DeviceOnlineRequest request)
        {
            // The request's Channel serves as the serial for the device lookup.
            DeviceItem device = await GetDeviceAsync(request.Channel);
            if (device.HasVal())
            {
                await _capPublisher.PublishAsync("SetDeviceOnline", request);
                return true;
            }
            return false;
        }

        protected abstract Task<bool> UpdateEmployeeBioDataAsync(UpdateEmployeeBioDataRequest request);

        protected abstract Task<DeviceItem> GetDeviceAsync(string sn);

        protected abstract Task<string> GetOrgOutIdAsync(long orgId, string providerName);

        protected abstract Task<IEnumerable<ProviderItem>> GetProvidersAsync(long ownerId, bool isUserSource = false);

        protected abstract Task<PushBaseUserItem> GetUserBaseInfoAsync(long orgId, long pin, string name = "");

        protected abstract Task<IDCard> GetIDCardAsync(long orgId, long outPin);

        protected abstract Task<bool> AddUserAsync(Personnel item, long enterpriseId, long owner, long orgId, string sn, bool isWriteCommand);

        protected abstract Task<long> GetPinAsync(long orgId, string employeePin);
    }
}
