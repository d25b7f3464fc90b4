/*
 * Writes device, graphics, processor, memory and screen details to the Unity log once at start; it
 * keeps no state and its Update is empty.
 */
using UnityEngine;

public class systemInfoHelper : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("Device model: " + SystemInfo.deviceModel);
        Debug.Log("Device type: " + SystemInfo.deviceType);
        Debug.Log("Graphics Device name: " + SystemInfo.graphicsDeviceName);
        Debug.Log("Graphics Device type: " + SystemInfo.graphicsDeviceType);
        Debug.Log("Max Texture Size: " + SystemInfo.maxTextureSize);
        Debug.Log("Operating system: " + SystemInfo.operatingSystem);
        Debug.Log("Processor count: " + SystemInfo.processorCount);
        // Unity reports processor frequency in MHz and system memory in MB.
        Debug.Log("Processor frequency: " + SystemInfo.processorFrequency);
        Debug.Log("Processor type: " + SystemInfo.processorType);
        Debug.Log("System memory: " + SystemInfo.systemMemorySize);
        // Screen size in pixels, width first.
        Debug.Log("Scene: " + Screen.width + ", " + Screen.height);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
