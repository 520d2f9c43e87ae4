// Stand-in for Reporter, an in-game log viewer: a small working replacement. It keeps every message
// Debug.Log, LogWarning and LogError write (warnings, errors and exceptions prefixed with their type),
// and OnGUIDraw draws, i.e. hands to the host, the lines not drawn yet, each once.
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    private readonly List<string> lines = new List<string>();
    private int drawnCount;

    void Awake()
    {
        Application.logMessageReceived += KeepMessage;
    }

    void OnDestroy()
    {
        Application.logMessageReceived -= KeepMessage;
    }

    private void KeepMessage(string condition, string stackTrace, LogType type)
    {
        lines.Add(type == LogType.Log ? condition : "[" + type + "] " + condition);
    }

    public void OnGUIDraw()
    {
        for (; drawnCount < lines.Count; drawnCount++)
        {
            HostLog.Add("log: " + lines[drawnCount]);
        }
    }
}
