/*
 * Creates and configures the shared static Amplitude instance on the first Start and keeps it for
 * later use.
 */
using UnityEngine;

public class PrepareAmplitude : MonoBehaviour
{
    public static Amplitude Amplitude;

    void Start()
    {
        // The null check stops later instances from initializing it again.
        if(Amplitude == null)
        {
            DebugPrint.print("Init amplitude Amplitude == null");
            Amplitude = Amplitude.getInstance();
            Amplitude.setServerUrl("https://api2.amplitude.com");
            Amplitude.logging = false;
            Amplitude.trackSessionEvents(true);
            Amplitude.init("YOUR_AMPLITUDE_API_KEY");
        }
    }
}
