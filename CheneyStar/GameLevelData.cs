/*
 * Holds one level's settings: sky, stars, planet and points of interest, world size, asteroid
 * limits and difficulty. Every setting has a built-in default. CreateFromFile builds an instance
 * with these defaults and then overwrites the properties found in a text token file's
 * [GAMELEVELDATA] block. Each property is a plain wrapper over a private field, so any setting the
 * file leaves out keeps its default.
 */
#region Using Statements

using LanraZo;
using LanraZo.UI;
#endregion

namespace CheneyStar
{
    public class GameLevelData
    {
        string starSet = "Blue";
        int skyMode = 0;
        int distantPlanetID = 0;


        string worldName = "Gemini VII";
        float worldRadius = 3000f;
        int maxAsteroids = 100;
        int maxSpaceRocks = 20;
        int planetID = 1;

        string distancePOI = "";
        string poi = "";
        /// <summary>
        /// These public property names are the names the token file can set through
        /// TryReadProperty. Renaming a property changes what the level files must say.
        /// </summary>
        public string StarSet { get { return starSet; } set { starSet = value; } }
        public int SkyMode { get { return skyMode; } set { skyMode = value; } }
        public int DistantPlanetID { get { return distantPlanetID; } set { distantPlanetID = value; } }
        public float DistantPlanetRadius { get { return distPlanetRadius; } set { distPlanetRadius = value; } }

        public int PlanetID { get { return planetID; } set { planetID = value; } }

        public float PlanetRadius { get { return planetRadius; } set { planetRadius = value; } }

        public bool PlanetCentered { get { return planetCentered; } set { planetCentered = value; } }

        public bool POICentered { get { return poiCentered; } set { poiCentered = value; } }


        public float POIOffsetScale { get { return poiOffsetScale; } set { poiOffsetScale = value; } }

        public string DistancePOI { get { return distancePOI; } set { distancePOI = value; } }
        public string POI { get { return poi; } set { poi = value; } }

        public int POICount { get { return poiCount; } set { poiCount = value; } }

        public float POIOffsetMin { get { return poiOffsetMin; } set { poiOffsetMin = value; } }

        public float POIOffsetMax { get { return poiOffsetMax;} set { poiOffsetMax = value; } }

        public float POIScaleMin { get { return poiScaleMin;} set { poiScaleMin = value; } }

        public float POIScaleMax { get { return poiScaleMax; } set { poiScaleMax = value; } }

        public int Difficulty { get { return difficulty; } set { difficulty = value; } }

        public string WorldName { get { return worldName; } set { worldName = value; } }
        public float WorldRadius { get { return worldRadius; } set { worldRadius = value; } }

        public int MaxAsteroids { get { return maxAsteroids; } set { maxAsteroids = value; } }

        public int MaxSpaceRocks { get { return maxSpaceRocks; } set { maxSpaceRocks = value; } }

        /// <summary>
        /// The default values that back the properties declared above.
        /// </summary>
        int difficulty = 1;
        int poiCount = 1;
        float planetRadius = 3000;
        bool planetCentered = true;
        bool poiCentered = true;
        float poiOffsetScale = 3f;
        float poiOffsetMin = 300f;
        float poiOffsetMax = 700f;
        float distPlanetRadius = 1500;
        float poiScaleMin = 50;
        float poiScaleMax = 200;

        /// <summary>
        /// The file path is the content root plus a backslash, the name, and ".txt". For example,
        /// "Levels/One" becomes the root, then "\Levels/One.txt".
        /// </summary>
        public static GameLevelData CreateFromFile(string filename)
        {
            GameLevelData gameLevelData = new GameLevelData();

            // The instance is held as an object so it can be passed by ref to TryReadProperty.
            // Because it refers to the same instance, the properties read are set on
            // gameLevelData.
            object gameLevelDataObject = gameLevelData;
            gxTokenFile file = new gxTokenFile();
            file.Load(gxContentManager.GetSingleton().RootDirectory + "\\" + filename + ".txt");
            // The whole file is scanned, so each [GAMELEVELDATA] block is applied in turn and
            // later values overwrite earlier ones. A file with no such block returns pure
            // defaults.
            while (!file.IsEOF)
            {
                if (file.ReadString() == "[GAMELEVELDATA]")
                {
                    // A header that is not followed by "{" is skipped, and scanning carries on
                    // with the next token.
                    if (file.PeekString() == "{")
                    {
                        // Consumes the "{" so that the loop below starts at the first property.
                        file.NextToken();
                        // read until we reach the matching '}'
                        while ((file.PeekString() != "}") && (!file.IsEOF))
                        {
                            // A token that is not a readable property is skipped one at a time, so
                            // unknown entries cannot stall the loop. The closing "}" is left for
                            // the outer ReadString to consume.
                            if (!file.TryReadProperty(ref gameLevelDataObject))
                            {
                                file.NextToken();
                            }
                        }
                    }
                }
            }

            return gameLevelData;
        }
    }
}
