// Stand-in for the Flurry analytics service (outside service): the session start and every event
// logged are kept in public fields and written to the log.
using System.Collections.Generic;
using UnityEngine;

public class Flurry : Singleton<Flurry>
{
	public class LoggedEvent
	{
		public string Name;
		public Dictionary<string, string> Parameters;
		public bool Timed;
	}

	public bool SessionStarted;
	public readonly List<LoggedEvent> Events = new List<LoggedEvent>();

	public void StartSession()
	{
		SessionStarted = true;
		Debug.Log("Flurry: session started");
	}

	public void LogEvent(string eventName, bool timed)
	{
		LogEvent(eventName, null, timed);
	}

	public void LogEvent(string eventName, Dictionary<string, string> parameters, bool timed)
	{
		Events.Add(new LoggedEvent { Name = eventName, Parameters = parameters, Timed = timed });
		string text = "Flurry: event " + eventName;
		if (parameters != null)
		{
			foreach (KeyValuePair<string, string> parameter in parameters)
				text += " " + parameter.Key + "=" + parameter.Value;
		}
		if (timed)
			text += " (timed)";
		Debug.Log(text);
	}
}
