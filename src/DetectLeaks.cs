using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows every live object type with its instance count, highest count first.
/// </summary>
public class DetectLeaks : MonoBehaviour {

	void OnGUI() {
		// OnGUI can run several times per frame, and the full scan repeats on each call.
		Object[] objects = FindObjectsOfType(typeof(Object));
		Dictionary<string, int> objectCountMap = new Dictionary<string, int>();
		foreach(Object o in objects) {
			string typeName = o.GetType().ToString();
			if(objectCountMap.ContainsKey(typeName)) {
				objectCountMap[typeName]++;
			}
			else {
				objectCountMap[typeName] = 1;
			}
		}

		List<KeyValuePair<string, int>> objectCountList = new List<KeyValuePair<string,int>>(objectCountMap);
		objectCountList.Sort((firstPair, nextPair) => {
			// Arguments are swapped so the sort runs descending by count.
			return nextPair.Value.CompareTo(firstPair.Value);
		});
		foreach(KeyValuePair<string, int> pair in objectCountList) {
			GUILayout.Label(pair.Key + ": "+pair.Value);
		}
	}
}
