/// <summary>The player's device, posted as JSON to tickets/{id}/systeminfo</summary>
public class SystemInfoModel
{
    public string ScreenResolution { get; set; }
    public string DeviceModel { get; set; }
    /// <summary>In megabytes</summary>
    public int GraphicsMemorySize { get; set; }
    public string OperatingSystem { get; set; }
    public int ProcessorCount { get; set; }
    /// <summary>In MHz</summary>
    public int ProcessorFrequency { get; set; }
    public string ProcessorType { get; set; }
    public int GraphicsID { get; set; }
    public int GraphicsVendorID { get; set; }
    /// <summary>In megabytes</summary>
    public int SystemMemorySize { get; set; }
}
