/*
 * Lists unlockable extras: each ExtrasItem becomes a text option whose label and colours depend on
 * whether the save data has it unlocked and whether it costs nothing, followed by a final "[ MORE
 * EXTRAS ]" entry. Subclasses such as ExtrasMenuScreen4 fill ExtraItemList in their constructors
 * and override GetTitle and OnSelection to open each item's content. Selecting a locked free item
 * unlocks and saves it at once. A locked priced item pushes BuyExtrasMenuScreen when the player
 * has enough points, and that screen deducts the cost, sets the unlock flag and saves before
 * popping back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
	public class ExtrasMenuScreen : FrontendScreen
    {
        /// <summary>
        /// Holds one text per ExtraItemList entry in the same order, plus the "more" entry last, so
        /// valid indices run from 0 to ExtraItemList.Count.
        /// </summary>
        private List<ComputerText> OptionsList = new List<ComputerText>();
        protected List<ExtrasItem> ExtraItemList = new List<ExtrasItem>();

		/// <summary>
		/// Not reset on entry, so each OnEnterScreen restores the previous highlight.
		/// </summary>
		int iSelected;

		ComputerText OptionsCost;
		ComputerText Points;
		UIImage title2;

		public ExtrasMenuScreen()
		{
			Color = Color.Black;
		}

        public virtual string GetTitle()
        {
            return "EXTRAS";
        }

		public void SetSelection(int i)
		{
			// An index past the end of OptionsList is ignored.
			if (i < OptionsList.Count)
			{
				// The old entry is deselected before iSelected moves.
				OptionsList[iSelected].SetSelected(false);

				OptionsList[i].SetSelected(true);
				iSelected = i;

				GameSaveData Data = GameFSM.Singleton.GameData.SaveData;
				// For the trailing "more" index, IsSelectionUnlocked returns true first, so
				// ExtraItemList[i] is never read out of range. A cost of 20000 shows "Unlock:
				// -20000 points".
				if (IsSelectionUnlocked(iSelected) || ExtraItemList[i].Cost == 0)
				{
					OptionsCost.SetText("");
				}
				else
				{
					OptionsCost.SetText(String.Format("Unlock: -{0:D} points", ExtraItemList[i].Cost));
				}
			}
		}

		public bool IsSelectionUnlocked(int sel)
		{
            // The "more" entry counts as unlocked, so it never shows a cost.
            if (sel >= ExtraItemList.Count)
                return true;

			GameSaveData Data = GameFSM.Singleton.GameData.SaveData;
			// The Unlock enum value is the index into the save data's unlock flags, the same index
			// that free and bought unlocks write to.
			if (Data.IsUnlocked((int)ExtraItemList[sel].Unlock))
				return true;

			return false;
		}

		public bool IsSelectionFree(int sel)
		{
			// Unlike IsSelectionUnlocked, this treats the "more" entry as not free.
			if (sel >= ExtraItemList.Count)
				return false;

			if (ExtraItemList[sel].Cost == 0)
				return true;

			return false;
		}

		public override void OnEnterScreen(UIScreen lastScreen)
		{
			base.OnEnterScreen(lastScreen);

			DestPosition = new Vector3(0, 0+0, -1200 );
			DestLookAt = new Vector3(-900, 500, 0);
	
			HintText H = new HintText();
			H.AddHint(HintType.BButton, "Back");
			H.AddHint(HintType.AButton, "Select");
			Attach(H);

            Rectangle Rect = ScreenSafeArea;
			Rect.X += ScreenCenter.X;
			Rect.Y += 60;

            ComputerText txt = new ComputerText(GetTitle(), "ui/fonts/BMachine_24", Rect, UIText.Alignment.Center, true);
			txt.DrawShadow = true;
			txt.DrawSpriteCarat = true;
			txt.CaretString = " ";
			Attach(txt);

            OptionsCost = new ComputerText("", "UI/Fonts/Negative12_24", 
				new Rectangle(ScreenResolution.Width/2, ScreenResolution.Height/2 + 140, 1024, 256), 
				UIText.Alignment.Center, false);
			OptionsCost.Color = Color.Yellow;
			OptionsCost.DrawSpriteCarat = true;
            OptionsCost.DrawShadow = true;
			OptionsCost.CaretString = " ";
			Attach(OptionsCost);

			// D08 pads the total to eight digits: 12345 points shows "Points: 00012345".
			Points = new ComputerText(String.Format("Points: {0:D08}", GameFSM.Singleton.GameData.SaveData.TotalPoints), 
				"UI/Fonts/Negative12_24", ScreenSafeArea, UIText.Alignment.Left, false);
			Points.Color = Color.Yellow;
			Attach(Points);

			int i = 0;
			foreach (ExtrasItem XItem in ExtraItemList)
			{
				ComputerText option;
				bool bUnlocked = IsSelectionUnlocked(i);
				bool bFree = IsSelectionFree(i);

                // Locked items show LockedDesc, which is also passed to BuyExtrasMenuScreen as the
                // item name.
                string desc = bUnlocked ? XItem.Desc : XItem.LockedDesc;

				// Rows are 50 pixels apart, starting 120 above the screen centre. With three
				// items, the "more" entry lands 30 below the centre.
				option = new ComputerText(desc, "UI/Fonts/Negative12_24", 
					new Rectangle(ScreenResolution.Width/2, ScreenResolution.Height/2 - 120 + (50 * i), 1024, 256),
					UIText.Alignment.Center, false);
				option.DrawSpriteCarat = true;
				option.DrawShadow = true;
				option.CaretString = " ";
				// Locked free items use yellow and khaki, and locked priced items use red.
				// Unlocked items keep the default colours.
				if (!bUnlocked)
				{
					if (bFree)
					{
						option.SelectedColor = Color.Yellow;
						option.UnselectedColor = Color.DarkKhaki;
						option.ForceColorUpdate();
					}
					else
					{
						option.SelectedColor = Color.Red;
						option.UnselectedColor = Color.DarkRed;
						option.ForceColorUpdate();
					}

				}


                Attach(option);
				OptionsList.Add(option);
				i++;
			}

            ComputerText more = new ComputerText("[ MORE EXTRAS ]", "UI/Fonts/Negative12_24",
                new Rectangle(ScreenResolution.Width / 2, ScreenResolution.Height / 2 - 120 + (50 * i), 1024, 256),
                UIText.Alignment.Center, false);
            Attach(more);
            more.DrawSpriteCarat = true;
            more.DrawShadow = true;
            more.CaretString = " ";
            OptionsList.Add(more);

			// Runs after OptionsList is complete, because SetSelection indexes it and writes to
			// OptionsCost.
			SetSelection(iSelected);

			AttachCheneyToCamera = false;
			ShowFace(true);
		}

		public override void OnExitScreen(UIScreen nextScreen)
		{
			base.OnExitScreen(nextScreen);
			// Cleared so the next OnEnterScreen rebuilds the options without duplicates.
			// ExtraItemList is kept, because subclasses fill it only in their constructors.
			OptionsList.Clear();
		}

		public override void OnUpdate(float elapsedTime)
		{
			GameSaveData Data = GameFSM.Singleton.GameData.SaveData;

			if (SelectPressed)
			{
				// Indices below Count are items. The one remaining index is the "more" entry,
				// which goes straight to OnSelection.
				if (iSelected < ExtraItemList.Count)
				{
					int i = 0;
					foreach (ExtrasItem XItem in ExtraItemList)
					{
						if (iSelected == i)
						{
							if (IsSelectionUnlocked(i))
							{
								OnSelection(iSelected);
							}
							else if(XItem.Cost == 0)
							{
                                // A free locked item is unlocked and saved on the spot, then
                                // opened like an unlocked one.
                                GameFSM.Singleton.GameData.SaveData.Unlocks[(int)XItem.Unlock] = true;
                                GameFSM.Singleton.GameData.SaveGameSaveData();
                                OnSelection(iSelected);
							}
							else if (Data.TotalPoints >= XItem.Cost)
							{
								// In trial mode, an affordable item leads to the buy-the-game
								// screen instead of the purchase prompt.
								if (Guide.IsTrialMode)
								{
									UIScreenStack.Singleton.Push(new BuyGameScreen("BUY GAME TO UNLOCK"));
								}
								else
								{
									UIScreenStack.Singleton.Push(new BuyExtrasMenuScreen(XItem.LockedDesc, XItem.Cost, (int)XItem.Unlock));
									gxSound.PlayCue("SFX_UI_SelectionChange");
								}
							}
							else
							{
								gxSound.PlayCue("SFX_UI_Error");
							}
							break;
						}
						i++;
					}
					if (i == ExtraItemList.Count)
					{
						gxSound.PlayCue("SFX_UI_Error");
					}
				}
                else
                {
                    OnSelection(iSelected);
                }
			}
			else if (BackPressed)
			{
				UIScreenStack.Singleton.SetScreen(new MainMenuScreen());
				gxSound.PlayCue("SFX_UI_SelectionChange");
			}
			else if (UpPressed)
			{
				if (iSelected > 0)
				{
					SetSelection(iSelected - 1);
					gxSound.PlayCue("SFX_UI_SelectionChange2");
				}
			}
			else if (DownPressed)
			{
				// Allows the cursor to move onto index Count, the "more" entry, but no further.
				if (iSelected < ExtraItemList.Count)
				{
					SetSelection(iSelected + 1);
					gxSound.PlayCue("SFX_UI_SelectionChange2");
				}

			}

			CamPosSpeed = 1.5f;
			// From the first update on, these camera targets replace the ones set in
			// OnEnterScreen.
			DestPosition = new Vector3(110, 1500, -2200);
			DestLookAt = new Vector3(1900, 700, 100);

			base.OnUpdate(elapsedTime);
		}

        /// <summary>
        /// Default action for every index. Subclasses map item indices to content and the "more"
        /// index to another extras page.
        /// </summary>
        public virtual void OnSelection(int iSelected)
        {
            UIScreenStack.Singleton.SetScreen(new MainMenuScreen());
            gxSound.PlayCue("SFX_UI_SelectionChange");
        }
	}

    public class ExtrasMenuScreen4 : ExtrasMenuScreen
    {
        public ExtrasMenuScreen4()
        {
            // The order here fixes the indices OnSelection switches on: 0 and 1 cost points, and 2
            // is free and unlocks on first selection.
            ExtraItemList.Add(new ExtrasItem("[[ INTEL: DIE GRINGOS! DIE! ]]", "[ FENTARO PIC 1 ]", 80000, GameSaveData.Unlock.UNLOCK_CARD_FENTARO1));
            ExtraItemList.Add(new ExtrasItem("[[ INTEL: SHIP ENHANCEMENTS ]]", "[ REPORT: SHIP ENHANCEMENTS ]", 20000, GameSaveData.Unlock.UNLOCK_INTEL_UPGRADES));
            ExtraItemList.Add(new ExtrasItem("[[ MORE GAMES ]]", "[ CAVEIN: MINER RESCUE TEAM ]", 0, GameSaveData.Unlock.UNLOCK_GAME_CAVEIN));
        }

        public override string GetTitle()
        {
            return "EXTRAS  4/4 ";
        }

        public override void OnSelection(int iSelected)
        {
            switch (iSelected)
            {
                case 0:
                    UIScreenStack.Singleton.Push(new CardScreen_FENTARO01());
                    break;
                case 1:
                    UIScreenStack.Singleton.Push(new IntelScreen_Upgrades());
                    break;
                case 2:
                    UIScreenStack.Singleton.Push(new CardScreen_CaveIn());
                    break;
                // Index 3, the "more" entry, replaces this screen with ExtrasMenuScreen1 instead
                // of pushing it.
                default:
                    UIScreenStack.Singleton.SetScreen(new ExtrasMenuScreen1());
                    gxSound.PlayCue("SFX_UI_SelectionChange");
                    break;
            }
        }
    }

    /// <summary>
    /// Yes/no prompt for buying one extra: item is the text shown, cost is the points taken, and
    /// idx is the unlock flag set on purchase.
    /// </summary>
    public class BuyExtrasMenuScreen : FrontendScreen
    {

        List<ComputerText> OptionsList = new List<ComputerText>();
        List<string> OptionStrings = new List<string>();

        int iSelected;

        ComputerText OptionsCost;
        ComputerText BuyItem;
        ComputerText Points;

        string Item;
        int Cost;
        int ItemIdx;

        public BuyExtrasMenuScreen(string item, int cost, int idx)
        {
            Color = Color.Black;
            Item = item;
            Cost = cost;
            ItemIdx = idx;
        }

        public override void OnEnterScreen(UIScreen lastScreen)
        {
            base.OnEnterScreen(lastScreen);

            DestPosition = new Vector3(0, 0 + 0, -1200);
            DestLookAt = new Vector3(-900, 500, 0);

            HintText H = new HintText();
            H.AddHint(HintType.BButton, "Cancel");
            H.AddHint(HintType.AButton, "Buy");
            Attach(H);

            Rectangle Rect = ScreenSafeArea;
            Rect.X += ScreenCenter.X;
            Rect.Y += 60;

            ComputerText txt = new ComputerText("BUY EXTRA?", "ui/fonts/BMachine_24", Rect, UIText.Alignment.Center, true);
            txt.DrawShadow = true;
            txt.DrawSpriteCarat = true;
            txt.CaretString = " ";
            Attach(txt);

            BuyItem = new ComputerText(Item, "UI/Fonts/Negative12_24",
                new Rectangle(ScreenResolution.Width / 2, ScreenResolution.Height / 2 - 120 , 1024, 256),
                UIText.Alignment.Center, false);
            BuyItem.Color = Color.White;
            Attach(BuyItem);

            OptionsCost = new ComputerText(String.Format("Cost: -{0:D} points", Cost), "UI/Fonts/Negative12_24",
                new Rectangle(ScreenResolution.Width / 2, ScreenResolution.Height / 2 - 70, 1024, 256),
                UIText.Alignment.Center, false);
            OptionsCost.Color = Color.Red;
            Attach(OptionsCost);

            Points = new ComputerText(String.Format("Points: {0:D08}", GameFSM.Singleton.GameData.SaveData.TotalPoints),
                "UI/Fonts/Negative12_24", ScreenSafeArea, UIText.Alignment.Left, false);
            Points.Color = Color.Yellow;
            Attach(Points);

            OptionStrings.Clear();
            OptionStrings.Add("[ YES ]");
            OptionStrings.Add("[ NO ]");

            int i = 0;
            foreach (string str in OptionStrings)
            {
                ComputerText option = new ComputerText(str, "UI/Fonts/Negative12_24",
                    new Rectangle(ScreenResolution.Width / 2, ScreenResolution.Height / 2 + (50 * i), 1024, 256),
                    UIText.Alignment.Center, false);
                Attach(option);
                option.DrawSpriteCarat = true;
                option.DrawShadow = true;
                option.CaretString = " ";
                OptionsList.Add(option);
                i++;
            }

            // The cursor starts on NO, so an immediate select press cancels.
            iSelected = 1;
            OptionsList[0].SetSelected(false);
            OptionsList[1].SetSelected(true);

            AttachCheneyToCamera = false;
            ShowFace(true);
        }

        public override void OnExitScreen(UIScreen nextScreen)
        {
            OptionsList.Clear();
            OptionStrings.Clear();
            base.OnExitScreen(nextScreen);
        }

        public override void OnUpdate(float elapsedTime)
        {
            // If the item is already unlocked, the select press is ignored and the other inputs
            // are checked instead.
            if (SelectPressed && !GameFSM.Singleton.GameData.SaveData.IsUnlocked(ItemIdx))
            {
                // Both choices pop back to the extras list, but only YES takes the points, records
                // the unlock and saves.
                if (iSelected == 0)
                {
                    GameFSM.Singleton.GameData.SaveData.TotalPoints -= Cost;
                    GameFSM.Singleton.GameData.SaveData.Unlocks[ItemIdx] = true;
                    GameFSM.Singleton.GameData.SaveGameSaveData();
                    gxSound.PlayCue("SFX_Buy");
                }
                else
                {
                    gxSound.PlayCue("SFX_UI_SelectionChange");
                }
                UIScreenStack.Singleton.Pop();
            }
            else if (BackPressed)
            {
                gxSound.PlayCue("SFX_UI_SelectionChange");
                UIScreenStack.Singleton.Pop();
            }
            else if (UpPressed)
            {
                if (iSelected > 0)
                {
                    OptionsList[iSelected].SetSelected(false);
                    iSelected--;
                    OptionsList[iSelected].SetSelected(true);
                    gxSound.PlayCue("SFX_UI_SelectionChange2");
                }
            }
            else if (DownPressed)
            {
                // Up and down stay between YES at index 0 and NO at index 1.
                if (iSelected < OptionsList.Count - 1)
                {
                    OptionsList[iSelected].SetSelected(false);
                    iSelected++;
                    OptionsList[iSelected].SetSelected(true);
                    gxSound.PlayCue("SFX_UI_SelectionChange2");
                }

            }

            CamPosSpeed = 1.5f;
            DestPosition = new Vector3(110, 1500, -2200);
            DestLookAt = new Vector3(1900, 700, 100);

            base.OnUpdate(elapsedTime);
        }

    }
}
