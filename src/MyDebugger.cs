/*
 * Captures every error and exception Unity logs while this single persistent instance is enabled,
 * and forwards the accumulated text to MyAnalyticsManager as an error report.
 */
using UnityEngine;

public class MyDebugger : MonoBehaviour
{
    public void Log(string logString, string stackTrace, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error)
        {
            output = logString;
            stack = stackTrace;
            // The newest entry goes first and the text is cut to 5000 characters, dropping the
            // oldest part. The static log keeps growing across reports, and the whole accumulated
            // log is sent each time.
            myLog = output + "\n" + stack + "\n" + myLog;
            if (myLog.Length > 5000)
            {
                myLog = myLog.Substring(0, 5000);
            }
            MyAnalyticsManager.instance.sendErrorReport(myLog);
        }
    }

    private void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void OnEnable()
    {
        Application.logMessageReceived += Log;
    }

    private void OnDisable()
    {
        Application.logMessageReceived -= Log;
    }

    private string output;
    private string stack;
    private static string myLog = string.Empty;

    public static MyDebugger instance;
}
