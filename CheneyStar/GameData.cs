/*
 * Holds the state of one play session: score, lives, bombs, scoring chain, power-up energy, spawn
 * limits and short-lived game event tokens, plus the persistent save data. NewGame resets the
 * whole run and then calls NewLevel, which resets only per-level values, so score, lives,
 * CurrentLevel and EnergyBonus carry across levels. UpdateGameData is meant to be called every
 * frame: it counts down the chain timer, drains energy and prunes event tokens. Scoring calls
 * (AddPoints, AddChainPoints, ResetChain) and pickups raise named gxEvent notifications and sound
 * cues as side effects.
 */
using LanraZo;
using LanraZo.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace CheneyStar
{
	/// <summary>
	/// A marker for a game event; UpdateGameData removes it once RefCount is zero or less and the
	/// frame it was created in has passed.
	/// </summary>
	public class GameEventToken
	{
		public int FrameCreated;
		public int RefCount;
	}

	public class GameData
	{
		public const int MaxLives = 5;
		public const int MaxEnergyBonus = 5;
		public const int MaxLevels = 9;
		/// <summary>
		/// Points needed in ExtraLifeScore to earn one extra life; see AddPoints.
		/// </summary>
		public const int ExtraLifePoints = 20000;

		public int ExtraLifeScore;
		public float SpeedScale = 1.75f;
		public int Score;

		/// <summary>
		/// Stored as an int; NewGame sets 0, which is the position of Easy in DifficultyType.
		/// </summary>
		public int Difficulty = 0;
		public enum DifficultyType { Easy, Normal, Hard, Impossible }

		public int CurrentLevel = 1;
		public int NumLives = 3;
		public int NumBombs;

		public int ChainCounter;
		public float ChainTimer;

		public int MinHarvesters;
		public int MaxHarvesters;
		public int MaxInterceptors;
		public int MaxSpaceRocks;
		public int MaxAsteroids = 20;
		public int MaxLevel = 10;
		public float InterceptorDelay;
		public float HarvesterDelay;
		public int MaxGameEvents;
		public int GameEventsChance;
		public int HarvesterAdvancedAIChance;
		public int InterceptorAdvancedAIChance;
		public float EventDelay = 30.0f;
		public int DefenseChance = 20;

		public bool UnlimitedEnergy;
		public bool PlayerGodMode;
		public bool EnergyDrain = true;
		public float Energy;
		public float MaxEnergy = 1;
		public int EnergyBonus;
		public int PickupChance = 15;
		public int BonusChance = 10;
		public int BonusModePoints;

		public UpgradeType UpgradeType = global::CheneyStar.UpgradeType.None;

		public int MaxMiner;

		public int InvasionLevel = -1;
		public float InvasionTimer;
		public bool SpawnInvasion = true;

		public GameSaveData SaveData = new GameSaveData();

		public bool DoomGameNext;
		public bool DoomGame;
		public bool Hax = false;
		public bool CheneyAutoComplete = false;
		public bool CheneyLives = false;
		public bool CheneyDead = false;
		public bool CheneyTalking = false;

		public bool CheneyMoves = true;
		public float CheneyFarness = 0.0f;

		public bool GameInPlay;

		public int CheneyAIMode = -1;

		public int CheneyPieces;

		public List<GameEventToken> GameEvents = new List<GameEventToken>();

		public Vector3 CameraUp;
		public Vector3 CameraForward;

		public void Init()
		{
		}

		public void LoadGameSaveData()
		{
			 // Replaces SaveData with whatever GameSaveData.Load returns for this file name.
			 SaveData = GameSaveData.Load("CheneyData.xml");
		}
		public void SaveGameSaveData()
		{
			// Nothing is written while the game runs as a trial.
			if (!Guide.IsTrialMode)
			{
				SaveData.Save("CheneyData.xml");
			}
		}
		/// <summary>
		/// Resets run-wide values first; NewLevel then clears the per-level state.
		/// </summary>
		public void NewGame()
		{
			ExtraLifeScore = 0;
			Score = 0;
			Difficulty = 0;

			CurrentLevel = 1;
			NumLives = 3;
			NumBombs = 0;
			EnergyBonus = 0;

			NewLevel();
		}

		public void ClearInvasion()
		{
			// Zeroes every spawn limit and delay, including MaxAsteroids and EventDelay, which
			// start non-zero, so they stay zero until other code sets them again.
			MaxMiner = 0;
			MaxAsteroids = 0;
			MaxHarvesters = 0;
			MaxInterceptors = 0;
			MaxSpaceRocks = 0;
			InterceptorDelay = 0;
			HarvesterDelay = 0;
			EventDelay = 0;
			HarvesterAdvancedAIChance = 0;
			InterceptorAdvancedAIChance = 0;
		}

		/// <summary>
		/// Leaves Score, NumLives, CurrentLevel and EnergyBonus untouched so they carry into the
		/// next level; bombs, chain, energy, upgrade and event tokens start fresh.
		/// </summary>
		public void NewLevel()
		{
			CheneyLives = false;
			CheneyPieces = 0;
			ClearInvasion();

			CheneyAIMode = -1;
			CheneyAutoComplete = false;
			Hax = false;
			CheneyMoves = true;
			CheneyLives = false;
			CheneyDead = false;
			DoomGameNext = false;

			NumBombs = 0;

			ChainCounter = 0;
			ChainTimer = 0.0f;

			InvasionLevel = -1;
			InvasionTimer = 0;

			Energy = 0;
			UpgradeType = global::CheneyStar.UpgradeType.None;

			GameEvents.Clear();
		}

		/// <summary>
		/// Clamps the bomb count to 0..20 and returns false when clamping happened; e.g. 19 bombs
		/// plus 3 gives 20 and false.
		/// </summary>
		public bool AddBomb(int i)
		{
			NumBombs += i;
			if (NumBombs < 0)
			{ NumBombs = 0; return false; }
			else if (NumBombs > 20)
			{ NumBombs = 20; return false; }
			return true;
		}

		/// <summary>
		/// Each call awards at most one life: 19,500 plus 1,000 gives 20,500, so a life is added
		/// (only while below MaxLives) and 500 carries over toward the next one.
		/// </summary>
		public void AddPoints(int Points)
		{
			ExtraLifeScore += Points;
			Score += Points;
			if (ExtraLifeScore >= ExtraLifePoints)
			{
				if (NumLives < MaxLives)
				{
					NumLives = Math.Min(NumLives + 1, MaxLives * 2);
					gxSound.PlayCue("SFX_Pickup");
					gxEventSystem.Event(new gxEvent("ExtraLife"));
				}
				ExtraLifeScore -= ExtraLifePoints;
			}

		}

		/// <summary>
		/// The bonus uses the counter before it is incremented: with Points 100 the first link
		/// scores 100, the second 110 and the third 120. Each link resets the 3-second chain
		/// window.
		/// </summary>
		public void AddChainPoints(int Points)
		{
			ChainTimer = 3.0f;
			AddPoints(Points + GetChainBonus());
			ChainCounter++;

			gxEventSystem.Event(new gxEvent("AddChain"));
			
		}

		public int GetChainBonus()
		{
			return ChainCounter * 10;
		}

		/// <summary>
		/// Returns true only when this call takes the count from 1 to 0; the equipped upgrade and
		/// its energy are lost on every call.
		/// </summary>
		public bool LoseLife()
		{
			Energy = 0;
			UpgradeType = global::CheneyStar.UpgradeType.None;
			if (--NumLives == 0) return true;
			return false;
		}

		public bool NoMoreLives()
		{
			if (NumLives == 0) return true;
			return false;
		}

		public bool LastLife()
		{
			if (NumLives == 1) return true;
			return false;
		}
		/// <summary>
		/// Stops at MaxLevels, so level 9 stays 9.
		/// </summary>
		public void SetNextLevel()
		{
			CurrentLevel = Math.Min(CurrentLevel + 1, MaxLevels);
		}

		public void ResetChain()
		{
			ChainCounter = 0;
			ChainTimer = 0.0f;
			gxEventSystem.Event(new gxEvent("ResetChain"));
		}

		public GameEventToken CreateGameEvent()
		{
			GameEventToken token = new GameEventToken();
			token.RefCount = 0;
			// The frame stamp keeps UpdateGameData from pruning the token in the frame it was
			// made, even with RefCount 0.
			token.FrameCreated = gxGameApp.FrameCounter;
			GameEvents.Add(token);
			return token;
		}
		public void UpdateGameData(float fTime)
		{
			// The chain ends once no AddChainPoints call has refreshed ChainTimer for its 3
			// seconds.
			ChainTimer -= fTime;
			if (ChainTimer <= 0) ResetChain();
			if (EnergyDrain ) DrainEnergy(fTime);

			// clear expired events
			int count = GameEvents.Count;
			// Runs backwards so that RemoveAt does not shift entries that have not been checked
			// yet.
			for (int i = count - 1; i >= 0; i--)
			{
				if (GameEvents[i].RefCount <= 0 && GameEvents[i].FrameCreated != gxGameApp.FrameCounter)
				{
					 GameEvents.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Takes elapsed seconds, so drained energy acts as a time budget; it never goes below zero
		/// and is left alone when UnlimitedEnergy is set.
		/// </summary>
		public void DrainEnergy(float amt)
		{
			if (!UnlimitedEnergy) Energy = Math.Max(0, Energy - amt);
		}

		public void AddPickup(UpgradeType upgrade)
		{
			switch (upgrade)
			{
				case global::CheneyStar.UpgradeType.TriShot:
					{
						UpgradeType = upgrade;
						EnergyDrain = false;
						// Energy and its cap grow with EnergyBonus: with EnergyBonus 2, TriShot
						// gets 45 + 2 * 15 = 75.
						Energy = MaxEnergy = (45 + (EnergyBonus * 15));
						}
					break;

				case global::CheneyStar.UpgradeType.Shield:
					{
							UpgradeType = upgrade; 
							// Shield is the one upgrade here that turns timed drain on, so with
							// EnergyBonus 0 it lasts about 10 seconds of UpdateGameData time.
							EnergyDrain = true; 
							Energy = MaxEnergy = (10 + (EnergyBonus * 1));
							}
					break;

				case global::CheneyStar.UpgradeType.Homing:
					{
							UpgradeType = upgrade;
							EnergyDrain = false;
							Energy = MaxEnergy = (30 + (EnergyBonus * 12));
							}
					break;
				case global::CheneyStar.UpgradeType.Spread:
					{
							UpgradeType = upgrade;
							EnergyDrain = false;
							Energy = MaxEnergy = (30 + (EnergyBonus * 12));
							}
					break;
				case global::CheneyStar.UpgradeType.Sonic:
					{
							UpgradeType = upgrade;
							EnergyDrain = false;
							Energy = MaxEnergy = (30 + (EnergyBonus * 6));
							}
					break;
				case global::CheneyStar.UpgradeType.Fireball:
				{
							UpgradeType = upgrade;
							EnergyDrain = false;
							Energy = MaxEnergy = (10 + (EnergyBonus * 2));
							}
					break;

				case global::CheneyStar.UpgradeType.ExtraEnergy:
					gxEventSystem.Event(new gxEvent("EnergyFound"));
					// Raises EnergyBonus on the GameData held by GameFSM.Singleton, capped at
					// MaxEnergyBonus; the larger bonus applies to the next weapon or shield
					// pickup.
					GameFSM.Singleton.GameData.EnergyBonus = Math.Min(GameFSM.Singleton.GameData.EnergyBonus + 1,MaxEnergyBonus);
					break;

				case global::CheneyStar.UpgradeType.Bonus:
					gxEventSystem.Event(new gxEvent("BonusFound"));
					// Only flags the game; NewLevel clears DoomGameNext again.
					GameFSM.Singleton.GameData.DoomGameNext = true;
					break;
			}

		}

		public bool HasEnergy() { if (Energy <= 0) return false; return true; }
	}



}
