using System;
using VelraTro.Security.Model.Labor;

namespace VelraTro.Security.Model
{
    /// <summary>
    /// A punch from an attendance device; FileData holds its photo until it is saved to FileName.
    /// </summary>
    public class AttendanceItem : SimplePersonnel
    {
        public string Sn { get; set; }

        public string EmployeePin { get; set; }

        public DateTime Time { get; set; }

        public AttendanceItemType Type { get; set; }

        public byte[] FileData { get; set; }

        public string FileName { get; set; }
    }
}
