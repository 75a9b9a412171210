/*
 * Plain data holder for one extras entry: the text shown while locked, the description, the cost
 * and the save-data unlock it refers to, all set once by the constructor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class ExtrasItem
    {
        #region Constructors
        public ExtrasItem(string l, string d, int c, GameSaveData.Unlock u)
        {
            LockedDesc = l;
            Desc = d;
            Cost = c;
            Unlock = u;
        }
        #endregion


        #region Data Members
        public string LockedDesc;
        public string Desc;
        public int Cost;
        public GameSaveData.Unlock Unlock;
        #endregion
    }
}
