/*
 * A serializable level with an unlock flag and exactly five stages. The first level starts
 * unlocked, and its first stage is built with StageObject(true).
 */
using System.Collections.Generic;

namespace Torvotor.DrumsRealGame.Utils
{
	[System.Serializable]
	public class LevelObject {
		public List<StageObject> StageList;
		public bool IsUnlocked;

		/// <summary>
		/// This constructor leaves StageList null and IsUnlocked false.
		/// </summary>
		public LevelObject () { }

		public LevelObject (bool isFirst)
		{
			if (isFirst)
				IsUnlocked = true;

			// Wrapping a five-slot array gives a list whose Count is already 5, all null, so the
			// loop replaces each slot.
			StageList = new List<StageObject> (new StageObject[5]);

			for (int i = 0; i < StageList.Count; i++) {
				if (i == 0 && isFirst)
					StageList [i] = new StageObject (true);
				else
					StageList [i] = new StageObject ();
			}
		}
	}
}
