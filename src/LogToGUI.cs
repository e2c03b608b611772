/*
 * Shows the newest log messages in one Text. The queue is static and shared, and Log reads the
 * last instance set by Awake, so an instance must have woken first. With maxMessages 5, a sixth
 * message drops the oldest one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Debugging aid: shows the latest messages on screen.
/// </summary>
public class LogToGUI : MonoBehaviour
{
    public Text output;
    public int maxMessages = 5;

    static LogToGUI instance;
    static Queue<string> messages = new Queue<string>();

    void Awake()
    {
        instance = this;
    }

    public static void Log(string message)
    {
        messages.Enqueue(message);
        if (messages.Count > instance.maxMessages)
        {
            messages.Dequeue();
        }
        instance.output.text = string.Join("\n", messages);
    }
}
