/*
 * Writes messages to the Unity console only when WebSocketTest.IsRelease is false; otherwise they
 * are dropped.
 */
using UnityEngine;

public class DebugPrint : MonoBehaviour
{
    public static void print(string message)
    {
        if (WebSocketTest.IsRelease == false)
        {
            Debug.Log(message);
        }
    }

}
