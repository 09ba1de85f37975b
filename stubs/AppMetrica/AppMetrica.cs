// Stand-in for AppMetrica, Yandex's analytics SDK: each event is logged with its data as JSON.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public class AppMetrica
{
    public static readonly AppMetrica Instance = new AppMetrica();

    public void ReportEvent(string message)
    {
        Debug.Log("AppMetrica " + message);
    }

    public void ReportEvent(string message, Dictionary<string, object> parameters)
    {
        Debug.Log("AppMetrica " + message + " " + JsonSerializer.Serialize(parameters));
    }
}
