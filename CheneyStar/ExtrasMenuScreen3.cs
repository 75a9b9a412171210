/*
 * Third page of the extras menu, listing the interceptor, mite, rover and CheneyStar card
 * backstories. Each list position matches the index handled in OnSelection, which pushes the
 * corresponding card screen. Any other index replaces this page with page four.
 */
using Microsoft.Xna.Framework;
using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
    public class ExtrasMenuScreen3 : ExtrasMenuScreen
    {
        public ExtrasMenuScreen3()
        {
            // CARD BACKSTORIES

            ExtraItemList.Add(new ExtrasItem("[[ INTEL: HELLO MR. DANGER ]]", "[ INTERCEPTOR PROFILE ]", 40000,
                                             GameSaveData.Unlock.UNLOCK_CARD_INTERCEPTOR));
            ExtraItemList.Add(new ExtrasItem("[[ INTEL: DON'T CUT YOURSELF ]]", "[ MITE PROFILE ]", 40000,
                                             GameSaveData.Unlock.UNLOCK_CARD_MITE));

            ExtraItemList.Add(new ExtrasItem("[[ INTEL: DEADLY ]]", "[ ROVER PROFILE ]", 40000,
                                             GameSaveData.Unlock.UNLOCK_CARD_ROVER));
            ExtraItemList.Add(new ExtrasItem("[[ INTEL: HE REALLY HATES YOU! ]]", "[ CHENEY PROFILE ]", 60000,
                                             GameSaveData.Unlock.UNLOCK_CARD_CHENEYSTAR));
        }

        public override string GetTitle()
        {
            return "EXTRAS  3/4";
        }

        public override void OnSelection(int iSelected)
        {
            switch (iSelected)
            {
                // Indices 0 through 3 follow the add order in the constructor, and each card
                // screen is pushed over this menu.
                case 0:
                    // CARD BACKSTORIES

                    UIScreenStack.Singleton.Push(new CardScreen_Interceptor());
                    break;
                case 1:


                    UIScreenStack.Singleton.Push(new CardScreen_Mite());
                    break;

                case 2:


                    UIScreenStack.Singleton.Push(new CardScreen_Rover());
                    break;

                case 3:

                    UIScreenStack.Singleton.Push(new CardScreen_CheneyStar());
                    break;


                // Indices beyond the four cards advance to page four. SetScreen is used so the
                // pages swap rather than stack.
                default:
                    UIScreenStack.Singleton.SetScreen(new ExtrasMenuScreen4());
                    gxSound.PlayCue("SFX_UI_SelectionChange");
                    break;
            }
        }
    }
}
