/*
 * Carries five device timestamps; GetSettingAsync copies them from DeviceItem, or sets each to
 * SqlDateTime.MaxValue for an unknown device.
 */
using System;

namespace VelraTro.Security.Model
{
    public class AttendanceSetting
    {
        public DateTime AttLogStamp { get; set; }

        public DateTime AttPhotoStamp { get; set; }

        public DateTime BioDataStamp { get; set; }

        public DateTime IDCardStamp { get; set; }

        public DateTime OperLogStamp { get; set; }
    }
}
