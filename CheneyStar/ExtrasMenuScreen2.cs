/*
 * Second page of the extras menu, holding the UCA warning, two comics and the harvester card
 * backstory. Each entry is added in the same order as the selection indices it maps to.
 * OnSelection opens the matching screen, and any index past the four items switches to page three.
 */
using Microsoft.Xna.Framework;
using LanraZo;
using LanraZo.UI;


namespace CheneyStar
{
    public class ExtrasMenuScreen2 : ExtrasMenuScreen
    {
        public ExtrasMenuScreen2()
        {
            // Written works of various lengths that detail back story.

            ExtraItemList.Add(new ExtrasItem("[[ THEY ARE WATCHING YOU ]]", "[ UCA WARNING ]", 20000, GameSaveData.Unlock.UNLOCK_UCA));
            ExtraItemList.Add(new ExtrasItem("[[ THE START OF IT ALL ]]", "[ COMIC 1 ]", 60000, GameSaveData.Unlock.UNLOCK_COMIC_01));
            ExtraItemList.Add(new ExtrasItem("[[ EXILE ]]", "[ COMIC 2 ]", 60000, GameSaveData.Unlock.UNLOCK_COMIC_02));

            // CARD BACKSTORIES

            ExtraItemList.Add(new ExtrasItem("[[ INTEL: HARASS YOU ]]", "[ HARVESTER PROFILE ]", 40000,
                                             GameSaveData.Unlock.UNLOCK_CARD_HARVESTER));
        }

        public override string GetTitle()
        {
            return "EXTRAS  2/4";
        }

        public override void OnSelection(int iSelected)
        {
            switch (iSelected)
            {
                // The warning screen replaces the whole stack instead of being pushed, so there is
                // no popping back to this menu from it.
                case 0:
                    // UCA Warning
                    
                    UIScreenStack.Singleton.SetScreen(new WarningScreen());
                    break;
                case 1:
                    // Pushed screens sit on top of this menu, which stays on the stack beneath
                    // them.
                    UIScreenStack.Singleton.Push(new Comic01Screen());
                    break;
                case 2:
                    UIScreenStack.Singleton.Push(new Comic02Screen());
                    break;
                case 3:
                    // CARD BACKSTORIES

                    UIScreenStack.Singleton.Push(new CardScreen_Harvester());
                    break;

                // Any selection past the four items turns the page, replacing this screen with
                // page three and playing the page-change cue.
                default:
                    UIScreenStack.Singleton.SetScreen(new ExtrasMenuScreen3());
                    gxSound.PlayCue("SFX_UI_SelectionChange");
                    break;
            }
        }




    }
}
