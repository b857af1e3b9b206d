/*
 * Two dictionary types that write their entries as named values through ISerializable:
 * StateContext holds one object's saved values, and GameState maps unique ids to StateContexts.
 * Their deserialization constructors rebuild the entries from those names.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

[System.Serializable]
public class StateContext : Dictionary<string, object>, ISerializable {
    public StateContext() {}
    public StateContext(SerializationInfo info, StreamingContext ctx) {
        // Any exception while reading stops the copy and keeps the entries read so far, instead of
        // failing the whole load.
        try {
            // Needs to come similar to a dictionary.
            var enumerator = info.GetEnumerator();
            while (enumerator.MoveNext()) {
			    var current = enumerator.Current;
                this[current.Name] = current.Value;
            }
		}
		catch (System.Exception) {
		}
    }
    public override void GetObjectData(SerializationInfo info, StreamingContext ctx) {
        foreach (KeyValuePair<string, object> i in this) {
            info.AddValue(i.Key, i.Value);
        }
    }
}

[System.Serializable]
public class GameState : Dictionary<string, StateContext>, ISerializable {
    public GameState() {}
    public GameState(SerializationInfo info, StreamingContext ctx) {
        try {
            // Needs to come similar to a dictionary.
            var enumerator = info.GetEnumerator();
            while (enumerator.MoveNext()) {
                var current = enumerator.Current;
                // Reading with typeof(StateContext) makes each nested value go through
                // StateContext's own deserialization constructor.
                this[current.Name] = (StateContext)info.GetValue(current.Name, typeof(StateContext));
            }
        }
		catch (System.Exception) {
		}
    }
    public override void GetObjectData(SerializationInfo info, StreamingContext ctx) {
        foreach (KeyValuePair<string, StateContext> i in this) {
            info.AddValue(i.Key, i.Value, typeof(StateContext));
        }
    }
}
