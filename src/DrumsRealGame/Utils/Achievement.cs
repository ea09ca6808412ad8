/*
 * Holds one achievement: its id, its kind, an array of progress thresholds and a parallel array of
 * completion flags.
 */
namespace Torvotor.DrumsRealGame.Utils
{
    public class Achievement
    {
        public enum Kind
        {
            Points,
            Hours,
            Levels,
            FailedStages,
            MissCombo

        };

        public Kind kind;
        public string id;
        public bool[] completed;
        public int[] progressTab;

        public Achievement(string id, int[] progressTab, Kind kind)
        {
            this.id = id;
            this.progressTab = progressTab;
            this.kind = kind;

            // Creates one flag per threshold, all starting false. progressTab must not be null,
            // and the array is stored by reference, not copied.
            completed = new bool[progressTab.Length];
            for (int i = 0; i < progressTab.Length; i++)
            {
                completed[i] = false;
            }
        }
    }
}
