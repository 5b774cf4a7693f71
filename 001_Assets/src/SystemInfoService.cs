using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>This class responds to an API call for sending over system information in regards to a support ticket</summary>
public class SystemInfoService
{
    //Events

    //Properties
    public bool IsFinished { get { return _isFinished; } }

    /// <summary>A boolean flag for when an HTTP POST has finished</summary>
    private bool _isFinished;

    //Methods
    public SystemInfoService()
    {
        _isFinished = false;
    }

    /// <summary>
    /// A coroutine method to send a system info file
    /// </summary>
    /// <param name="APIPath">The base API path to post to</param>
    /// <param name="ticketId">The ID of the ticket to give the system information for</param>
    /// <param name="token">The player's API token</param>
    /// <returns></returns>
    public IEnumerator SendSystemInfo(string APIPath, string ticketId, string token)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-type", "application/json");
        headers.Add("Authorization", "Bearer " + token);

        SystemInfoModel systemInfo = new SystemInfoModel();
        // This is the monitor's current mode, not the size of the game window.
        systemInfo.ScreenResolution = Screen.currentResolution.ToString();

        systemInfo.DeviceModel = SystemInfo.deviceModel;
        // Unity reports graphics and system memory in megabytes and processor frequency in MHz.
        systemInfo.GraphicsMemorySize = SystemInfo.graphicsMemorySize;
        systemInfo.OperatingSystem = SystemInfo.operatingSystem;
        systemInfo.ProcessorCount = SystemInfo.processorCount;
        systemInfo.ProcessorFrequency = SystemInfo.processorFrequency;
        systemInfo.ProcessorType = SystemInfo.processorType;
        systemInfo.GraphicsID = SystemInfo.graphicsDeviceID;
        systemInfo.GraphicsVendorID = SystemInfo.graphicsDeviceVendorID;
        systemInfo.SystemMemorySize = SystemInfo.systemMemorySize;

        string jsonData = JsonConvert.SerializeObject(systemInfo);
        byte[] body = Encoding.UTF8.GetBytes(jsonData);

        // The URL is {APIPath}tickets/{ticketId}/systeminfo, so APIPath must end with a slash to
        // form a valid URL.
        WWW www = new WWW(APIPath + "tickets/" + ticketId + "/systeminfo", body, headers);
        yield return www;

        //Record our finished state
        if (www.error == null)
        {
            Debug.Log("System info successfully delivered: " + www.text);
            // IsFinished is set in both branches, so it means the request has ended, not that it
            // succeeded.
            _isFinished = true;
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
            _isFinished = true;
        }
    }
}
