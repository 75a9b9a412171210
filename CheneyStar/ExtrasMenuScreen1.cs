/*
 * First page of the extras menu: it lists four unlockable entries and maps the selected index to a
 * screen, sending any other index to the second page.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class ExtrasMenuScreen1 : ExtrasMenuScreen
    {
        public const int PriceModifier = 2;

        public ExtrasMenuScreen1()
        {
            // List order must match the cases in OnSelection: index 0 is instructions, 1 credits,
            // 2 the commandos title and 3 nightmare mode.
            ExtraItemList.Add(new ExtrasItem("[[ LEARN HOW TO PLAY ]]", "[ INSTRUCTIONS ]", 0, GameSaveData.Unlock.UNLOCK_INSTRUCTIONS));
            ExtraItemList.Add(new ExtrasItem("[[ BROUGHT TO YOU BY... ]]", "[ CREDITS ]", 0, GameSaveData.Unlock.UNLOCK_CREDITS));
            ExtraItemList.Add(new ExtrasItem("[[ KILLER MISS VENEZUELA ]]", "[ BIKINI CHAVISTA COMMANDOS ]", 140000, GameSaveData.Unlock.UNLOCK_FENTARO));
            ExtraItemList.Add(new ExtrasItem("[[ ONLY THE STRONG ]]", "[ NIGHTMARE MODE ]", 80000, GameSaveData.Unlock.UNLOCK_NIGHTMARE));
        }

        public override string GetTitle()
        {
            return "EXTRAS  1/4";
        }

        public override void OnSelection(int iSelected)
        {
            switch (iSelected)
            {
                // Instructions and credits are pushed onto the screen stack, while the other
                // choices replace the current screen with SetScreen.
                case 0: UIScreenStack.Singleton.Push(new InstructionScreen()); break;
                case 1: UIScreenStack.Singleton.Push(new CreditsScreen()); break;
                case 2: UIScreenStack.Singleton.SetScreen(new FENTARO_Title()); break;
                case 3: UIScreenStack.Singleton.SetScreen(new GameScreen(true)); break;
                // Any index beyond the four entries goes to page two and plays the selection
                // change sound.
                default:
                    UIScreenStack.Singleton.SetScreen(new ExtrasMenuScreen2());
                    gxSound.PlayCue("SFX_UI_SelectionChange");
                    break;
            }
        }
    }
}
