/*
 * A device as the attendance handle looks it up. Owner and OrgId become folders in a saved photo's
 * path, and the five stamps fill AttendanceSetting.
 */
using System;

namespace VelraTro.Security.Model
{
    public class DeviceItem
    {
        public long OrgId { get; set; }

        public long Owner { get; set; }

        public DateTime AttLogStamp { get; set; }

        public DateTime AttPhotoStamp { get; set; }

        public DateTime BioDataStamp { get; set; }

        public DateTime IDCardStamp { get; set; }

        public DateTime OperLogStamp { get; set; }
    }
}
