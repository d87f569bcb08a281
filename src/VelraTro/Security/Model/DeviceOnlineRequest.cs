namespace VelraTro.Security.Model
{
    public class DeviceOnlineRequest
    {
        /// <summary>
        /// The device's serial number.
        /// </summary>
        public string Channel { get; set; }
    }
}
