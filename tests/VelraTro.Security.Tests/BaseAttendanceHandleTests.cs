/*
 * Tests the attendance handle's device lookup, photo saving and publishing. The handle under test
 * is a subclass that knows one device and one employee, and its publisher only records each call.
 * Saved photos go under a relative images path, so each test runs with a fresh temporary folder as
 * the current directory, and Dispose restores the old directory and deletes the folder. An unknown
 * device gives max-date settings, or a false result with nothing published and nothing written.
 */
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.IO;
using System.Threading.Tasks;
using VelraTro.CAP;
using VelraTro.Model;
using VelraTro.Security.Model;
using VelraTro.Security.Model.Labor;
using Xunit;

namespace VelraTro.Security.Tests
{
    public class BaseAttendanceHandleTests : IDisposable
    {
        /// <summary>
        /// Records what the handle publishes.
        /// </summary>
        private class RecordingPublisher : ICapPublisher
        {
            /// <summary>
            /// Each entry keeps the topic name, the exact object passed and the delay, so tests can
            /// compare the item by reference.
            /// </summary>
            public List<(string Name, object Content, TimeSpan Delay)> Messages { get; } = new List<(string, object, TimeSpan)>();

            public Task PublishAsync<T>(string name, T contentObj, TimeSpan delayTime = default)
            {
                Messages.Add((name, contentObj, delayTime));
                // Publishing completes at once, so the handle never waits on a real bus.
                return Task.CompletedTask;
            }
        }

        /// <summary>
        /// A caller's handler that knows device "SN1" and employee "E1".
        /// </summary>
        private class DeviceHandle : BaseAttendanceHandle
        {
            /// <summary>
            /// Owner 10 and OrgId 20 show up as the "10" and "20" folders of a saved photo's path.
            /// Each stamp is a different date, so a swapped field would fail the check.
            /// </summary>
            public static readonly DeviceItem Device = new DeviceItem
            {
                OrgId = 20,
                Owner = 10,
                AttLogStamp = new DateTime(2026, 1, 1),
                AttPhotoStamp = new DateTime(2026, 1, 2),
                BioDataStamp = new DateTime(2026, 1, 3),
                IDCardStamp = new DateTime(2026, 1, 4),
                OperLogStamp = new DateTime(2026, 1, 5),
            };

            public DeviceHandle(ICapPublisher capPublisher) : base(capPublisher, NullLoggerFactory.Instance) { }

            /// <summary>
            /// Only "SN1" is known; any other serial gives null, which the tests use as the unknown
            /// device.
            /// </summary>
            protected override Task<DeviceItem> GetDeviceAsync(string sn) => Task.FromResult(sn == "SN1" ? Device : null);

            /// <summary>
            /// Returns 42 only for org 20 and employee "E1", and 0 otherwise.
            /// </summary>
            protected override Task<long> GetPinAsync(long orgId, string employeePin) => Task.FromResult(orgId == 20 && employeePin == "E1" ? 42L : 0L);

            /// <summary>
            /// The tests never reach these members, so each one simply throws.
            /// </summary>
            public override Task<PagedList<GetEmployeeResponse>> GetAllEmployeeAsync(GetEmployeeRequest request) => throw new NotImplementedException();
            public override Task<IEnumerable<string>> GetCommandItemListAsync(string sn) => throw new NotImplementedException();
            public override Task<GetEmployeeIncrementResponse> GetIncrementEmployeeAsync(GetEmployeeIncrementRequest request) => throw new NotImplementedException();
            public override Task<bool> WriteAsync(UpdateItem item) => throw new NotImplementedException();
            public override Task<bool> WriteAsync(UpdateUserItemRequest item) => throw new NotImplementedException();
            public override Task<bool> WriteAsync(UpdateBioDataRequest request) => throw new NotImplementedException();
            protected override Task<bool> UpdateEmployeeBioDataAsync(UpdateEmployeeBioDataRequest request) => throw new NotImplementedException();
            protected override Task<string> GetOrgOutIdAsync(long orgId, string providerName) => throw new NotImplementedException();
            protected override Task<IEnumerable<ProviderItem>> GetProvidersAsync(long ownerId, bool isUserSource = false) => throw new NotImplementedException();
            protected override Task<PushBaseUserItem> GetUserBaseInfoAsync(long orgId, long pin, string name = "") => throw new NotImplementedException();
            protected override Task<IDCard> GetIDCardAsync(long orgId, long outPin) => throw new NotImplementedException();
            protected override Task<bool> AddUserAsync(Personnel item, long enterpriseId, long owner, long orgId, string sn, bool isWriteCommand) => throw new NotImplementedException();
        }

        private readonly string _previousDirectory = Environment.CurrentDirectory;
        /// <summary>
        /// Field initialisers run before the constructor, so the folder exists before it becomes
        /// the current directory. xUnit builds a new instance for each test, so each test gets its
        /// own folder.
        /// </summary>
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        private readonly RecordingPublisher _publisher = new RecordingPublisher();
        private readonly DeviceHandle _handle;

        public BaseAttendanceHandleTests()
        {
            _handle = new DeviceHandle(_publisher);
            // Relative paths used by WriteAsync now resolve inside the temporary folder.
            Environment.CurrentDirectory = _folder;
        }

        public void Dispose()
        {
            // The old directory is restored first, so the folder is no longer the working
            // directory when it is deleted.
            Environment.CurrentDirectory = _previousDirectory;
            Directory.Delete(_folder, true);
        }

        [Fact]
        public async Task GetSettingAsync_GivesTheDeviceStamps()
        {
            var setting = await _handle.GetSettingAsync("SN1");

            Assert.Equal(DeviceHandle.Device.AttLogStamp, setting.AttLogStamp);
            Assert.Equal(DeviceHandle.Device.AttPhotoStamp, setting.AttPhotoStamp);
            Assert.Equal(DeviceHandle.Device.BioDataStamp, setting.BioDataStamp);
            Assert.Equal(DeviceHandle.Device.IDCardStamp, setting.IDCardStamp);
            Assert.Equal(DeviceHandle.Device.OperLogStamp, setting.OperLogStamp);
        }

        [Fact]
        public async Task GetSettingAsync_GivesTheLatestDateForAnUnknownDevice()
        {
            var setting = await _handle.GetSettingAsync("SN9");
            // SqlDateTime.MaxValue is 9999-12-31 23:59:59.997, the latest date SQL Server's
            // datetime type accepts.
            var max = SqlDateTime.MaxValue.Value;

            Assert.Equal(new[] { max, max, max, max, max }, new[] { setting.AttLogStamp, setting.AttPhotoStamp, setting.BioDataStamp, setting.IDCardStamp, setting.OperLogStamp });
        }

        [Fact]
        public async Task WriteAsync_SavesThePhotoAndPublishesAKaoqinPunchLater()
        {
            var photo = new byte[] { 1, 2, 3 };
            // A Kaoqin punch with a photo. The milliseconds, 89, must appear in the saved file
            // name.
            var item = new AttendanceItem { Sn = "SN1", EmployeePin = "E1", Time = new DateTime(2026, 3, 4, 5, 6, 7, 89), Type = AttendanceItemType.Kaoqin, FileData = photo };

            Assert.True(await _handle.WriteAsync(item));

            // The path is built as images/attendance/photo, then the date as yyyyMMdd (20260304),
            // then Owner 10, OrgId 20 and Pin 42. The file name is the time as yyyyMMddHHmmssfff
            // (20260304050607089) plus ".jpg". The path stays relative.
            var expected = Path.Combine("images", "attendance", "photo", "20260304", "10", "20", "42", "20260304050607089.jpg");
            Assert.Equal(42, item.Pin);
            Assert.Equal(expected, item.FileName);
            // Bytes 1, 2, 3 are not an image, so SaveImage writes them unchanged.
            Assert.Equal(photo, File.ReadAllBytes(Path.Combine(_folder, expected)));
            // FileData is emptied once saved, so the published item carries the path instead of
            // the bytes.
            Assert.Empty(item.FileData);
            var message = Assert.Single(_publisher.Messages);
            // A Kaoqin punch is published under "StorageAttendance" with a 30-second delay.
            Assert.Equal(("StorageAttendance", (object)item, TimeSpan.FromSeconds(30)), message);
        }

        [Fact]
        public async Task WriteAsync_PublishesAnotherPunchAtOnceWithoutAFile()
        {
            // Value 1 has no name, so it stands for any punch that is not Kaoqin.
            var item = new AttendanceItem { Sn = "SN1", EmployeePin = "E1", Time = new DateTime(2026, 3, 4), Type = (AttendanceItemType)1 };

            Assert.True(await _handle.WriteAsync(item));

            Assert.Null(item.FileName);
            // With no FileData, no folder is created, and the message goes out with zero delay.
            Assert.False(Directory.Exists(Path.Combine(_folder, "images")));
            Assert.Equal(("StorageAttendance", (object)item, TimeSpan.Zero), Assert.Single(_publisher.Messages));
        }

        [Fact]
        public async Task WriteAsync_RefusesAnUnknownDevice()
        {
            // The device is unknown, so even with FileData set nothing is saved or published.
            var item = new AttendanceItem { Sn = "SN9", EmployeePin = "E1", FileData = new byte[] { 1 } };

            Assert.False(await _handle.WriteAsync(item));
            Assert.Empty(_publisher.Messages);
            Assert.False(Directory.Exists(Path.Combine(_folder, "images")));
        }

        [Fact]
        public async Task SetDeviceOnlineAsync_PublishesForAKnownDeviceOnly()
        {
            var known = new DeviceOnlineRequest { Channel = "SN1" };

            Assert.True(await _handle.SetDeviceOnlineAsync(known));
            Assert.False(await _handle.SetDeviceOnlineAsync(new DeviceOnlineRequest { Channel = "SN9" }));
            // Only the known device's request is published, under "SetDeviceOnline" with zero
            // delay.
            Assert.Equal(("SetDeviceOnline", (object)known, TimeSpan.Zero), Assert.Single(_publisher.Messages));
        }

        [Fact]
        public async Task CheckCommandResultAsync_PublishesTheResult()
        {
            var command = new CommandResult();

            Assert.True(await _handle.CheckCommandResultAsync(command));
            // The command result is published unchanged, under "CheckCommandResult" with zero
            // delay.
            Assert.Equal(("CheckCommandResult", (object)command, TimeSpan.Zero), Assert.Single(_publisher.Messages));
        }
    }
}
