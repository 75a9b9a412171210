/*
 * Holds the persistent save data: a ranked ten-entry high-score table, a running point total and
 * unlock flags, written to and read from an XML file in the "CheneyStar" storage container. Load
 * falls back to a seeded table when the file is missing, cannot be read, or no container is
 * available, and trims the table to ten rows before returning. CheckScore and AddScoreEntry both
 * reseed a short table first, then look for the first row whose score the new score strictly
 * beats, so a tie ranks below the existing entry.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using LanraZo;
using LanraZo.UI;

#endregion

namespace CheneyStar
{
    public class GameSaveData
    {
        public enum Unlock
        {
            UNLOCK_UCA,
            UNLOCK_FENTARO,
            UNLOCK_NIGHTMARE,
            UNLOCK_COMIC_01,
            UNLOCK_CARD_HARVESTER,
            UNLOCK_CARD_INTERCEPTOR,
            UNLOCK_CARD_MITE,
            UNLOCK_CARD_CHENEYSTAR,
            UNLOCK_CREDITS,
            UNLOCK_INSTRUCTIONS,
            UNLOCK_COMIC_02,
            UNLOCK_CARD_FENTARO1,
            UNLOCK_CARD_ROVER,
            UNLOCK_INTEL_UPGRADES,
            UNLOCK_GAME_CAVEIN,
            UNLOCK_MAX
        };

        public struct HighScoreEntry
        {
            public string PlayerName;
            public int Player;
            public int Score;
            /// <summary>
            /// Play time in seconds, as produced by TotalSeconds.
            /// </summary>
            public int PlayTime;
            
            public HighScoreEntry(string playerName, int player, int score, int playtime) {
                PlayerName = playerName;
                Player = player;
                Score = score;
                PlayTime = playtime;
            }
        }
        public const int m_MaxHighScores = 10;
        /// <summary>
        /// Rank given by the last AddScoreEntry call; m_MaxHighScores (10), also the starting
        /// value, means the score was not placed.
        /// </summary>
        public int iLastScore = m_MaxHighScores;
        public List<HighScoreEntry> HighScoreEntries = new List<HighScoreEntry>(m_MaxHighScores);
        public int TotalPoints = 0;

        /// <summary>
        /// Starts empty; IsUnlocked grows it on demand.
        /// </summary>
        public List<bool> Unlocks = new List<bool>(4);
        public bool UnlockBikini;
        public bool UnlockBattleMode;
        public bool UnlockDeathMachine;
        public bool UnlockWarning;
        /// <summary>
        /// Pads the list with false up to the requested index, so any non-negative index is valid;
        /// asking for index 6 on an empty list adds seven false entries and returns false. A
        /// negative index skips the loop and the list indexer throws.
        /// </summary>
        public bool IsUnlocked(int iSelected)
        {
            while (iSelected >= Unlocks.Count)
            {
                Unlocks.Add(false);
            }
            if (Unlocks[iSelected])
            {
                return true;
            }
            return false;
        }
	    /// <summary>
	    /// XmlSerializer needs a public parameterless constructor to rebuild this type in Load.
	    /// </summary>
	    public GameSaveData() {}

        /// <summary>
        /// Fills the table with eleven entries: ten ranked ones and a trailing empty row with zero
        /// score.
        /// </summary>
        public void CreateFakeEntries()
        {
            HighScoreEntries.Clear();
            HighScoreEntries.Add(new HighScoreEntry("Johnny Death", 0,   100000, TotalSeconds(38, 34)));
            HighScoreEntries.Add(new HighScoreEntry("Bikini Commando Aralis ", 1, 80000, TotalSeconds(36, 18)));
            HighScoreEntries.Add(new HighScoreEntry("Al-star-Grey", 0,    70000, TotalSeconds(31, 2)));
            HighScoreEntries.Add(new HighScoreEntry("Bernie-Sands", 1,    60000, TotalSeconds(29, 58)));
            HighScoreEntries.Add(new HighScoreEntry("Ronnie4Life", 0,     50000, TotalSeconds(26, 33)));
            // The seconds argument is the constant 10, giving 23 * 60 + 10 = 1390.
            HighScoreEntries.Add(new HighScoreEntry("xBern-Fedx", 1,      50000, TotalSeconds(23, m_MaxHighScores)));
            HighScoreEntries.Add(new HighScoreEntry("Rovester", 0,        20000, TotalSeconds(19, 49)));
            HighScoreEntries.Add(new HighScoreEntry("Liz", 1,             15000, TotalSeconds(18, 24)));
            HighScoreEntries.Add(new HighScoreEntry("G-->W<--", 0,        10000, TotalSeconds(13, m_MaxHighScores)));
            HighScoreEntries.Add(new HighScoreEntry("Bad Billy", 1,        5000, TotalSeconds(12, 41)));
            // Eleventh row, which ValidateTable removes.
            HighScoreEntries.Add(new HighScoreEntry("", 1, 0, TotalSeconds(0, 0)));
        }

        public void ValidateTable()
        {
            // Removes index 10 until ten rows remain; a shorter table is left as it is.
            while (HighScoreEntries.Count > m_MaxHighScores)
            {
                HighScoreEntries.RemoveAt(m_MaxHighScores);
            }
        }

        public List<HighScoreEntry> HighScoreList { get { return HighScoreEntries; } }

        internal int TotalSeconds(int mins, int secs)
        {
            // For example, 38 minutes 34 seconds gives 38 * 60 + 34 = 2314.
            return mins * 60 + secs;
        }

        public void Save(string filename)
        {
            gxStorageManager Storage = gxStorageManager.GetSingleton();
            Microsoft.Xna.Framework.Storage.StorageContainer container = Storage.GetStorageContainer("CheneyStar");

            // Opening the file
            if (container != null)
            {
                string path = System.IO.Path.Combine(container.Path, filename);

                // Any exception from creating the file or serializing is caught and dropped, so
                // the caller gets no sign that a save failed.
                try
                {
                    System.IO.Stream stream = System.IO.File.Create(path);

                    // Convert the object to XML data and put it in the stream
                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(GameSaveData));
                    serializer.Serialize(stream, this);

                    // Close the file
                    stream.Close();
                    container.Dispose();
                }
                catch
                {
                }
            }
        }

        public static GameSaveData Load(string filename)
        {
            GameSaveData loadedData = null;
            gxStorageManager Storage = gxStorageManager.GetSingleton();
            Microsoft.Xna.Framework.Storage.StorageContainer container = Storage.GetStorageContainer("CheneyStar");
            if (container != null)
            {
                string path = System.IO.Path.Combine(container.Path, filename);

                // make file with faked highscores
                if (!System.IO.File.Exists(path))
                {
                    // Save gets its own container, so this one is disposed before the call and
                    // fetched again afterwards for the read below.
                    loadedData = new GameSaveData();
                    loadedData.CreateFakeEntries();
                    container.Dispose();
                    loadedData.Save(filename);
                    container = Storage.GetStorageContainer("CheneyStar");
                }

                try
                {
                    System.IO.Stream stream = System.IO.File.OpenRead(path);

                    // Convert the XML data to an object of the same type
                    // it was in when it was saved out to XML.
                    System.Xml.Serialization.XmlSerializer serializer =
                        new System.Xml.Serialization.XmlSerializer(typeof(GameSaveData));
                    loadedData = (GameSaveData)serializer.Deserialize(stream);
                    stream.Close();
                }
                catch
                {
                    // there is no setting file, or it is somehow corrupt
                    // we just load up the default settings.
                    loadedData = new GameSaveData();
                    loadedData.CreateFakeEntries();
                }
                // Disposed on both the success and the fallback path.
                container.Dispose();
            }
            // Reached with null only when no storage container was available.
            if (loadedData == null)
            {
                loadedData = new GameSaveData();
                loadedData.CreateFakeEntries();
            }
            // Every path gives a non-null object here; this trims a seeded table from eleven rows
            // to ten.
            if(loadedData!=null) loadedData.ValidateTable();

            return loadedData;
        }

        public int CheckScore(int score)
        {
            // Reseeds only a table holding fewer than ten entries, so saved scores are kept.
            if (HighScoreEntries.Count < m_MaxHighScores)
            {
                CreateFakeEntries();
            }
            // Only the first ten rows are compared. With the seeded table, 55000 first beats 50000
            // at index 4 and returns 4, while 50000 ties at indexes 4 and 5 and first beats 20000
            // at index 6.
            for (int i = 0; i < (int)m_MaxHighScores; ++i)
            {
                if (score > HighScoreEntries[i].Score)
                {
                    return i;
                }
            }

            // Returned when the score beats none of the ten rows.
            return m_MaxHighScores;
        }

        public int AddScoreEntry(string playerName, int player, int score, int playtime)
        {
            // Reseeds a table with fewer than ten entries and trims any extra rows down to ten.
            if (HighScoreEntries.Count < m_MaxHighScores)
            {
                CreateFakeEntries();
            }
            ValidateTable();
            // Every submitted score is added to the total, whether or not it is placed.
            TotalPoints += score;
            for (int i = 0; i < m_MaxHighScores; ++i)
            {
                if (score > HighScoreEntries[i].Score)
                {
                    iLastScore = i;
                    // The insert makes eleven rows; removing index 10 drops the old tenth entry
                    // and keeps the count at ten.
                    HighScoreEntries.Insert(i, new HighScoreEntry(playerName, player, score, playtime));
                    HighScoreEntries.RemoveAt(m_MaxHighScores);
                    return i;
                }
            }
            ValidateTable();
            iLastScore = (int)m_MaxHighScores;
            return m_MaxHighScores;
        }
    }
}
