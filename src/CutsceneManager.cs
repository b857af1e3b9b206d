/*
 * Reads cutscene steps from a spreadsheet into a table keyed by cutscene name plus step number,
 * and maps some level names to the cutscene that follows them. The constructor loads the table, so
 * lookups work as soon as the singleton exists.
 */
using System.Collections.Generic;

public class CutsceneManager : Singleton<CutsceneManager> {

	protected string _source = "config/cutsceneManager";
	protected Dictionary<string, CutsceneData> _data = new Dictionary<string, CutsceneData>();
    private static Dictionary<string, string> m_CutsceneAfterLevel = new Dictionary<string, string> {
            { "f06", "CutOne" },
            { "m11", "CutTwo" },
            { "s12", "CutThree" },
            { "g11", "CutFour" },
            { "h06", "CutFive" },
            { "h11", "CutOutro" },
        };

	private CutsceneManager() {
		Load();
	}

	/// <summary>
	/// Example: ("CutOne", 3) looks up the key "CutOne3"; a missing key throws KeyNotFoundException
	/// rather than returning null.
	/// </summary>
	public CutsceneData GetData(string cutscene, int action) {
		return _data[cutscene + action.ToString()];
	}

	public string GetLevelCutscene(string level) {
		if (m_CutsceneAfterLevel.ContainsKey(level))
			return m_CutsceneAfterLevel[level];
		return null;
	}

	public void Load() {
		_data.Clear();

		int skip;
		var sheets = Utils.ReadSpreadsheet(_source);

		// skip is set only once, so only the first row of the first sheet is treated as a header.
		// break ends only the current sheet, and a repeated id keeps its first row.
		skip = 1;
		foreach (var sheet in sheets)
			foreach (var row in sheet) {
				if (skip > 0) {
					skip--;
					continue;
				}
				if (row.Count < 4)
					continue;
				var id = row[0];
				if (string.IsNullOrEmpty(id))
					break;
				var data = new CutsceneData {
					Action = row[1],
					Params = row[2],
					Delay = Utils.ToFloat(row[3])
				};
				if (!_data.ContainsKey(id))
					_data.Add(id, data);
			}
		
	}

    #region Data

	public class CutsceneData {
        public string Action;
        public string Params;
        public float Delay;
	}

    #endregion

}
