/*
 * Builds GameSettings from the token file "<root>\<filename>.txt" under the content root, and
 * reads properties only inside a "[GAMEDATA]" block enclosed in braces.
 */
using Microsoft.Xna.Framework.Content;
using LanraZo;

namespace CheneyStar
{
    public class GameSettings
    {
        public static GameSettings CreateFromFile(string filename)
        {
            GameSettings Result = new GameSettings();
            object ResultAsObject = Result as object;

            gxTokenFile File = new gxTokenFile();
            File.Load(gxContentManager.GetSingleton().RootDirectory + "\\" + filename + ".txt");

            while (!File.IsEOF)
            {
                string str = File.ReadString();

                if (str == "[GAMEDATA]")
                {
                    if (File.PeekString() == "{")
                    {
                        File.NextToken();

                        while (File.PeekString() != "}" && !File.IsEOF)
                        {
                            // Unrecognised tokens are skipped one at a time. The closing "}" is
                            // left for the outer ReadString to consume.
                            if (File.TryReadProperty(ref ResultAsObject))
                                continue;

                            File.NextToken();
                        }
                    }
                }
            }

            return Result;
        }
    }
}
