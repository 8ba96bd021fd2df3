/*
 * Stores the app's settings and progress as typed properties over the base class's
 * GetValueOrDefault and Save. Every value goes to storage under a string key. Fixed values use the
 * constants below. Per-index values build their key from the index with string.Format. Each getter
 * casts the stored object back to bool or int and falls back to a default when nothing has been
 * saved yet.
 */
using Assets.FenvilorLib.Unity3D.LocalStorage;

namespace letters.Scripts
{
    public class OptionsProvider : OptionsProviderBase
    {
        #region Константы

        /// <summary>
        /// Key for the music flag. The getter defaults to true, so music is on until something
        /// saves false.
        /// </summary>
        private const string MusicNumEnabled = "musicNumEnabled";

        private const string ShipTypeIndexKey = "ShipTypeIndex";
        private const string LettersSet = "LettersSet";

        private const string OpenActivity = "OpenActivity";
        private const string SameActivity = "SameActivity";//Зашел в тот же экран, что был открыт в прошлом посещении

        private const string Naming = "NamingProgress";
        private const string Forming = "FormingProgress";
        private const string Recognizing = "RecognizingProgress";
        private const string LowerCase = "LowerCaseProgress";
        private const string Identifying = "IdentifyingProgress";
        private const string Dolphin = "DolphinProgress";
        private const string BabyMode = "BabyMode"; //Режим пройти когда с ребенком два раза подряд занимается

        #endregion

        #region Публичные поля и свойства

        public bool MusicEnabled
        {
            // The unboxing cast expects the stored object to be a bool; a value saved under this
            // key as another type would fail here.
            get { return (bool)GetValueOrDefault(MusicNumEnabled, true); }
            set { Save(MusicNumEnabled, value); }
        }

        public int ShipTypeIndex
        {
            get { return (int)GetValueOrDefault(ShipTypeIndexKey, 0); }
            set { Save(ShipTypeIndexKey, value); }
        }

        /// <summary>
        /// Progress for one ship, stored under a key built from its index. For example, index 3 is
        /// stored as "Ship3Progres".
        /// </summary>
        public void SaveShipProgress(int index, int value)
        {
            var name = GetShipProgressName(index);
            Save(name, value);
        }

        public int GetShipProgress(int index)
        {
            var name = GetShipProgressName(index);
            return (int)GetValueOrDefault(name, 0);
        }

        /// <summary>
        /// The key text is used exactly as written; changing the spelling would orphan progress
        /// that is already saved.
        /// </summary>
        private string GetShipProgressName(int index)
        {
            return string.Format("Ship{0}Progres", index);
        }

        /// <summary>
        /// Per-set flag under the key "Boat{index}", so index 2 becomes "Boat2". BoatSelectionPage
        /// reads it as whether that ship is assembled. It defaults to false.
        /// </summary>
        public void SaveLettersSetValue(int index, bool value)
        {
            var name = GetLettersSetName(index);
            Save(name, value);
        }

        public bool GetLettersSetValue(int index)
        {
            var name = GetLettersSetName(index);
            return (bool)GetValueOrDefault(name, false);
        }

        private string GetLettersSetName(int index)
        {
            return string.Format("Boat{0}", index);
        }

        /// <summary>
        /// Per-set flag under the key "OpenActivitiesBoat{index}". ActivitiesMapPage treats true as
        /// meaning every activity of that set is unlocked.
        /// </summary>
        public void SavelettersSetProgress(int index, bool value)
        {
            var name = GetLettersSetProgressName(index);
            Save(name, value);
        }

        public bool GetlettersSetProgress(int index)
        {
            var name = GetLettersSetProgressName(index);
            return (bool) GetValueOrDefault(name, false);
        }

        private string GetLettersSetProgressName(int index)
        {
            return string.Format("OpenActivitiesBoat{0}", index);
        }

        /// <summary>
        /// Index of the letters set the user picked. BoatSelectionPage writes it when a ship is
        /// selected, and the map page uses it to look up the set's flags.
        /// </summary>
        public int CurrentLettersSet
        {
            get { return (int)GetValueOrDefault(LettersSet, 0); }
            set { Save(LettersSet, value);}
        }

        /// <summary>
        /// Index of the activity that is currently unlocked on the map. Lower indices are shown as
        /// already passed. It defaults to 0, the first activity.
        /// </summary>
        public int CurrentOpenActivity
        {
            get { return (int) GetValueOrDefault(OpenActivity, 0); }
            set { Save(OpenActivity, value); }
        }

        public bool IsSameActivity
        {
            get { return (bool) GetValueOrDefault(SameActivity, false); }
            set { Save(SameActivity, value); }
        }

        /// <summary>
        /// Progress counters for each activity. They all default to 0 when nothing has been saved.
        /// </summary>
        public int NamingProgress
        {
            get { return (int)GetValueOrDefault(Naming, 0);}
            set { Save(Naming, value); }
        }

        public int FormingProgress
        {
            get { return (int)GetValueOrDefault(Forming, 0); }
            set { Save(Forming, value); }
        }

        public int RecognizingProgress
        {
            get { return (int)GetValueOrDefault(Recognizing, 0); }
            set { Save(Recognizing, value);}
        }

        public int LowerCaseProgress
        {
            get { return (int) GetValueOrDefault(LowerCase, 0); }
            set { Save(LowerCase, value); }
        }

        public int IdentifyingProgress
        {
            get { return (int) GetValueOrDefault(Identifying, 0); }
            set { Save(Identifying, value);}
        }

        public int DolphinProgress
        {
            get { return (int) GetValueOrDefault(Dolphin, 0); }
            set { Save(Dolphin, value);}
        }

        public bool IsBabyMode
        {
            get { return (bool) GetValueOrDefault(BabyMode, false); }
            set { Save(BabyMode, value); }
        }

        #endregion
    }
}
