/*
 * Keeps a list of callbacks for each GameEvent value, together with the object that bound each
 * one, and calls them in bind order on Trigger. Bind creates a list the first time it is needed,
 * and Awake clears the lists again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventManager : Singleton<EventManager> {

    public delegate void EventCallback(System.Object param);

    /// <summary>
    /// Indexed by the GameEvent value cast to int, so every event value must be below 19.
    /// </summary>
    protected List<EventData>[] m_Data = new List<EventData>[19];

    public EventManager() {}

	public override void Awake()
	{
		base.Awake();
        if (m_Data != null)
			foreach (List<EventData> l in m_Data)
				if (l != null)
					l.Clear();
	}

    /// <summary>
    /// A repeated Bind keeps the first callback, so a caller must Unbind before binding a new one.
    /// </summary>
    public void Bind(GameEvent type, System.Object parent, EventCallback callback) {
        var eventData = new EventData();
        eventData.callback = callback;
        eventData.parent = parent;
        if (m_Data[(int)type] == null)
			m_Data[(int)type] = new List<EventData>();
		foreach(var i in m_Data[(int)type])
		{
			if(i.parent == parent) // an object can't bind to the same type twice
				return;
		}
		m_Data[(int)type].Add(eventData);
    }

    public void Unbind(GameEvent type, System.Object parent) {
        if (m_Data[(int)type] == null)
            return;
        foreach(EventData data in m_Data[(int)type]) {
            if(data.parent == parent) {
                m_Data[(int)type].Remove(data);
                // Breaking right after Remove is required, because a changed list makes the
                // foreach throw on its next step; each parent has at most one entry per type
                // anyway.
                break;
            }
        }
    }

    public void Unbind(System.Object parent) {
        foreach(List<EventData> dataset in m_Data) {
            if(dataset == null)
                continue;
            foreach(EventData data in dataset) {
                if(data.parent == parent) {
                    dataset.Remove(data);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Callbacks must not Bind or Unbind this same type while it runs, since that changes the list
    /// under the foreach and throws.
    /// </summary>
    public void Trigger(GameEvent type, System.Object param = null) {
        if (m_Data[(int)type] == null)
            return;
        foreach(EventData data in m_Data[(int)type]) {
            data.callback(param);
        }
    }

    protected class EventData {
        public EventCallback callback;
        public System.Object parent;
    }
}
