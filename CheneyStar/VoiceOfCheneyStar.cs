/*
 * Voices and subtitles CheneyStar's lines. Game events arriving through gxEventSystem pick a line
 * from a per-category list and push it onto a priority-sorted queue, and Update plays those lines
 * one at a time. Initialize fills the Lines dictionary, LoadContent builds the subtitle text and
 * registers the event handlers, and UnloadContent unregisters them; a device reset runs
 * UnloadContent then LoadContent. Update runs a small state machine over CurrentLine, DelayTime
 * and CueTimer: dequeue a line, wait out its delay, start the cue and subtitle, then finish when
 * the cue stops, when a line with a lower Priority value waits at the head, or when the fallback
 * timer runs out. FinishVoice queues any chained follow-up line and, once the queue is empty,
 * clears the talking flag and raises the finished events.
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
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
	/// <summary>
	/// Derives from DrawableGameComponent so the framework calls Update each frame for the voice
	/// state machine and Draw for the subtitle. The event handlers below only add lines to the
	/// queue; all playback happens in Update.
	/// </summary>
	public class VoiceOfCheneyStar : DrawableGameComponent
	{
        /// <summary>
        /// Keeps LoadContent and UnloadContent balanced, so the handlers are registered once and
        /// unregistered only if registered. A device reset calls both in turn.
        /// </summary>
        bool           bRegisteredMessages = false;

		SpriteBatch spriteBatch;
		/// <summary>
		/// Subtitle widget. An empty string means nothing is on screen. LoadContent recreates it,
		/// so a device reset drops any subtitle that was showing.
		/// </summary>
		ComputerText Text;

		/// <summary>
		/// Urgency of a line, where a smaller value wins. Update drops the current line when the
		/// queue head has a lower value, so Story outranks GameEvent, which outranks Taunt.
		/// </summary>
		public enum Priority
		{
			Story		= 0,

			GameEvent	= 1,

			Taunt		= 2,

			/// <summary>
			/// Placed after the three levels that lines use; no line built in this class is given
			/// it.
			/// </summary>
			Max			= 3,
		}

		/// <summary>
		/// One spoken line: the sound cue to play, the subtitle text, timing and an optional
		/// follow-up category. The constructors differ only in which optional fields they set; the
		/// other fields keep their defaults.
		/// </summary>
		public class CheneyLine : IComparable
		{
			public Priority Priority;

			public string	CueName;
			/// <summary>
			/// Shown while the line is current; an empty string shows nothing, because Draw skips
			/// empty text.
			/// </summary>
			public string	Subtitle;
			public string	EventName;

			/// <summary>
			/// Seconds Update waits after dequeuing this line before starting it, because DelayTime
			/// is reset to this value. It is 0 unless a constructor sets it.
			/// </summary>
			public float	Delay;
			/// <summary>
			/// Seconds the subtitle stays up when the cue could not be played, either because Play
			/// threw or because it returned null. Update ends the line once CueTimer runs this out.
			/// The default is 4; the game-over lines use 2.
			/// </summary>
			public float	OverrideTimer = 4;

			/// <summary>
			/// Category FinishVoice draws a random follow-up from when this line ends; None means
			/// no follow-up. The game-over taunts chain to CheneyEmote, so a laugh follows each
			/// one.
			/// </summary>
			public  ECheneyLines ChainLine = ECheneyLines.None;
			
			public	CheneyLine( Priority priority, string cue, string subtitle )
			{
				Priority	= priority;
				CueName		= cue;
				Subtitle	= subtitle;
			}

			public	CheneyLine( Priority priority, string cue, string subtitle, float delay )
			{
				Priority	= priority;
				CueName		= cue;
				Subtitle	= subtitle;
				Delay		= delay;
			}

			public	CheneyLine( Priority priority, string cue, string subtitle, float delay, float overrideTimer )
			{
				Priority	= priority;
				CueName		= cue;
				Subtitle	= subtitle;
				Delay		= delay;
				OverrideTimer = overrideTimer;
			}

			public CheneyLine( Priority priority, string cue, string subtitle, float delay, ECheneyLines chainLine, float overrideTimer )
			{
				Priority	= priority;
				CueName		= cue;
				Subtitle	= subtitle;
				Delay		= delay;
				OverrideTimer = overrideTimer;
				ChainLine	= chainLine;
			}

			/// <summary>
			/// Orders by Priority alone, inverted against the enum values: if the other line has a
			/// smaller Priority value this returns -1, and if larger it returns 1. For example,
			/// this Taunt (2) compared with a Story (0) gives -1. Equal priorities, and any object
			/// that is not a CheneyLine, give 0.
			/// </summary>
			public int CompareTo(object obj)
			{
				// Only care about priorities
				if( obj is CheneyLine )
				{
					CheneyLine cmp = obj as CheneyLine;
					
					if( cmp.Priority < Priority )
					{
						return -1;
					}
					else if( cmp.Priority > Priority )
					{
						return 1;
					}
				}

				return 0;
			}
		}

		/// <summary>
		/// A category's lines plus a shuffled order of their indices, so repeated requests walk
		/// through the list instead of drawing independently each time. The shuffle state lives on
		/// the list, so every handler that draws from the same category shares it.
		/// </summary>
		public class CheneyLineList : List<CheneyLine>
		{
			/// <summary>
			/// Indices into this list in play order, built lazily on the first draw with as many
			/// entries as the list has at that moment.
			/// </summary>
			List<int> PlayList;

			/// <summary>
			/// Next PlayList position to hand out, counting down. A value of 0 or less makes the
			/// next draw reshuffle.
			/// </summary>
			int iIndex = -1;

			/// <summary>
			/// Returns null for an empty list; otherwise it hands out PlayList entries from the end
			/// downwards. With 3 lines, the first call builds [0,1,2], shuffles it, sets iIndex to
			/// 2 and returns the line at PlayList[2]. The second call returns PlayList[1] and
			/// leaves iIndex at 0, and the third call reshuffles and starts again from PlayList[2].
			/// </summary>
			public CheneyLine	GetRandomLine( gxRandom rand )
			{
				if( Count <= 0 )
				{
					return null;
				}

				// First time through, play list doesn't exist. Initialize it with straight increment until count
				if( PlayList == null )
				{
					PlayList = new List<int>();
					for( int i = 0; i < this.Count; i++ )
					{
						PlayList.Add(i);
					}

					iIndex = 0;
				}

				// Reached on the first call and whenever the walk has counted down to 0. It
				// reshuffles and restarts from the last slot.
				if( iIndex <= 0 )
				{
					// randomize play list 
					for( int i = 0; i < this.Count; i++ )
					{
						// Swaps each slot with one picked by rand.Next(Count); a slot may swap
						// with itself.
						int newidx = rand.Next(this.Count);
						int tmp = PlayList[i];
						PlayList[i] = PlayList[newidx];
						PlayList[newidx] = tmp;
					}

					iIndex = Count - 1;
				}

				if( iIndex >= 0 )
				{
					int idx = PlayList[iIndex];
					--iIndex;

					// An index that is not below the current Count falls through to the first
					// line, which is returned instead of throwing.
					if( idx < this.Count )
					{
						return base[idx];
					}
				}

				return base[0];
			}
		}

		/// <summary>
		/// Line categories. Each value except None keys one CheneyLineList in Lines through its int
		/// cast. None marks "no chain" in CheneyLine.ChainLine and has no list, so
		/// SelectRandomLine(None) would throw KeyNotFoundException.
		/// </summary>
		public enum ECheneyLines
		{
			Awaken,

			Taunt,
			TauntSmall,
			TauntGameOver,
			TauntOpening,
			TauntFrontend,
			TauntEaten,
			TauntVictory,
			TauntShotgun,
			TauntBlackhole,
			TauntQuit,

			CheneyDeath,
			CheneyDead,
			CheneyHax,
			CheneyPain,
			CheneyRoar,
			CheneyFENTARO,

			CheneyEmote,
			
			CheneyDefense,

			CheneyConnection,
			
			None,			
		};

		/// <summary>
		/// Maps (int)ECheneyLines to that category's list. It is filled in Initialize, where Add
		/// throws if a key is added twice.
		/// </summary>
		public class CheneyLineDict : Dictionary<int, CheneyLineList>
		{
		}

		CheneyLineDict Lines = new CheneyLineDict();

		/// <summary>
		/// Pending lines, kept in the order gxSortedQueue maintains. AddToQueue feeds it through
		/// EnqueuePurgeLowerPriority, and Update reads it with Peek and Dequeue.
		/// </summary>
		public class CheneyLineQueue : gxSortedQueue<CheneyLine>
		{
		}
		CheneyLineQueue	Queue = new CheneyLineQueue();

		/// <summary>
		/// Shared by every category's shuffle and by the rare extra lines in OnCheneyTauntFrontend.
		/// </summary>
		gxRandom		Random = new gxRandom();

		/// <summary>
		/// Counts down the current line's Delay. Update ticks it every frame, whether or not a line
		/// is current.
		/// </summary>
		public gxTimer	DelayTime		= new gxTimer(0);
		/// <summary>
		/// Fallback clock for a line with no cue. StartVoice sets it to OverrideTimer when the cue
		/// fails and to 0 when the cue plays. A line only starts once this timer reports expired.
		/// </summary>
		public gxTimer	CueTimer		= new gxTimer(0);

		/// <summary>
		/// True from the first StartVoice until a line finishes with nothing queued. Because of
		/// this flag, the started and finished events fire once per run of back-to-back lines
		/// rather than once per line.
		/// </summary>
		bool			bVoiceActive	= false;

		/// <summary>
		/// Line being waited on or spoken; null lets Update dequeue the next one.
		/// </summary>
		CheneyLine		CurrentLine = null;
		public float			fTimer	= 0.0f;
		/// <summary>
		/// Cue returned by gxSound.Play for CurrentLine, or null when nothing is playing or playing
		/// failed.
		/// </summary>
		public Cue		CurrentCue		= null;

		/// <summary>
		/// Requires a game: a null game throws ArgumentNullException, although the base constructor
		/// has already received it by that point.
		/// </summary>
		public	VoiceOfCheneyStar( CheneyGame game )
			: base( game )
		{
			if (game == null)
			{
				throw (new System.ArgumentNullException("game"));
            }
        }

		/// <summary>
		/// Hooks the device reset and builds the per-category line lists. It must run only once per
		/// instance, because a second call makes Lines.Add throw on the existing keys.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

            // On a reset the handler rebuilds the SpriteBatch and subtitle text by calling
            // UnloadContent and then LoadContent.
            GraphicsDevice.DeviceReset += new EventHandler<EventArgs>(GraphicsDevice_DeviceReset);

			// Every category gets a new CheneyLineList with fresh CheneyLine objects, even where
			// cue names repeat across categories, so each list keeps its own shuffle order.
			CheneyLineList awaken = new CheneyLineList();
			awaken.Add(new CheneyLine(Priority.Taunt, "CHENEY_AWAKEN_Beware_I_Live",		"Beware I live!"));
			awaken.Add(new CheneyLine(Priority.Taunt, "CHENEY_AWAKEN_I_Am_A_God",			"I am a god!"));
			awaken.Add(new CheneyLine(Priority.Taunt, "CHENEY_AWAKEN_I_Am_CheneyStar",		"I am Cheneystar!"));
			awaken.Add(new CheneyLine(Priority.Taunt, "CHENEY_AWAKEN_I_Hunger",				"I Hunger!"));
			awaken.Add(new CheneyLine(Priority.Taunt, "CHENEY_AWAKEN_I_Live",				"I Live!"));
			awaken.Add(new CheneyLine(Priority.Taunt, "CHENEY_AWAKEN_I_Live_Again",			"I live again!"));
			Lines.Add((int)ECheneyLines.Awaken, awaken);

			// This list has 26 entries. Index 7 is the one OnChallengeCheney picks through
			// SelectLine, so inserting or removing entries above it changes which line that event
			// plays.
			CheneyLineList taunt = new CheneyLineList();
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_Best_Earth_Has_To_Offer",	"Is this the best earth has to offer?"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_Die_Human",					"Die Human!"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_Eager_To_Die",				"You humans are so eager to die"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_End_Humanity",				"Humanity will soon end"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_End_XXX_Existance",			"Come. Let me end your s#1tty existance"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_End_Your_Existance",			"Ahhh... Let me end your existance human worm"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_Fear_The_Power_Of_CheneyStar","Fear the power of Cheney Star!"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_Foolish_Challenge_Me",		"You are foolish to challenge me"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_Foolish_Human",				"Foolish Human"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_Humanity_End",				"Humanity will soon end"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_Hunger_4_Lib_Flesh",			"I hunger for liberal flesh"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_I_Am_CheneyStar",			"I am CheneyStar"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_I_Am_Eternal",				"I am eternal"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_I_Will_Destroy_You",			"I will destroy you"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_Welcome_Doom",				"Welcome to your doom"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_Welcome_Doom_Peon",			"Welcome to your doom, peon"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_Your_Freedom_Mine",			"Your freedom is mine"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_Your_Planet_Is_Mine",		"Your planet is mine"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_I_Will_Crush",				"I will crush you"));

			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Earth_Is_Mine",				"Earth is mine!"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_My_Revenge",				"I will have my revenge"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_My_Slave",					"You will be my slave"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Obama_Cant_Save",			"Obama can't save you from CheneyStar"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Obama_Savior",				"Where is your Obama savior"));
			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Coming_4_You",				"I am coming for you"));

			taunt.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Halliburton_Girl_Scouts",	"I make Halliburton look like a bunch of girl scouts"));

			Lines.Add((int)ECheneyLines.Taunt, taunt);

			CheneyLineList taunt_small = new CheneyLineList();
			taunt_small.Add(new CheneyLine(Priority.Taunt, "CHENEY_STAUNT_Run",					"Run!"));
			taunt_small.Add(new CheneyLine(Priority.Taunt, "CHENEY_STAUNT_Run_Coward",			"Run! Coward!"));
			taunt_small.Add(new CheneyLine(Priority.Taunt, "CHENEY_STAUNT_Run_Libtard_Run",		"Run! Libtard! Run!"));
			taunt_small.Add(new CheneyLine(Priority.Taunt, "CHENEY_STAUNT_Run_Run",				"Run! Run!"));
			taunt_small.Add(new CheneyLine(Priority.Taunt, "CHENEY_STAUNT_Cant_Hide",			"You Can't Hide!"));
			taunt_small.Add(new CheneyLine(Priority.Taunt, "CHENEY_STAUNT_Here_I_Come",			"Here I Come!"));
			taunt_small.Add(new CheneyLine(Priority.Taunt, "CHENEY_STAUNT_Fool",				"Fool!"));
			taunt_small.Add(new CheneyLine(Priority.Taunt, "CHENEY_STAUNT_Ha",					"Ha!"));
			Lines.Add((int)ECheneyLines.TauntSmall, taunt_small);

			CheneyLineList taunt_opening = new CheneyLineList();
			taunt_opening.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Back_4_Revenge",	"I have come back for Revenge"));
			taunt_opening.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_Best_Earth_Has_To_Offer",	"Is this the best earth has to offer?"));
			taunt_opening.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_Eager_To_Die",				"You humans are so eager to die"));
			taunt_opening.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_Welcome_Doom",				"Welcome to your doom"));
			taunt_opening.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_Welcome_Doom_Peon",			"Welcome to your doom, peon"));
			
			Lines.Add((int)ECheneyLines.TauntOpening, taunt_opening);

			// Stored under the TauntFrontend key despite the variable name; OnCheneyTauntFrontend
			// draws from it.
			CheneyLineList taunt_fail = new CheneyLineList();
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Back_4_Revenge",	"I have come back for revenge"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_FENTARO_Cant_Stop",	"Not even the Bikini Chavista Commandos can stop me"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Bore_My_XXX_Curcuitry",	"You f##king bore my curcuitry"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Coming_4_You",	"I am coming for you"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Decider",	"He may have been the decider, but I AM the destroyer"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Delete_Friends",	"Deleting your friend list now"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Earth_Is_Mine",				"Earth is mine!"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Feed_Me_Liberals",	"Feed me liberals Seymore"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Lets_Fight",	"Come lets fight"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Lets_Play",	"Come lets play, coward"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Mom_Loves_CheneyStar",	"Your mother loves CheneyStar"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_My_Revenge",				"I will have my revenge"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_My_Slave",					"You will be my slave"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Obama_Cant_Save",			"Obama can't save you from CheneyStar"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Obama_Savior",				"Where is your Obama savior"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Return_2_Destroy",	"I have returned to destroy earth"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Rose_Are_Red",	"Roses are red, violets are blue, I have\n come to your planet to destroy you"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Scanned_Friends",	"I have scanned your friend list and none of them like you"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Taste_of_Kittens",	"I love the taste of kittens"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Your_Friends",	"According to my calculations, the people \non your friends list think your an idiot."));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Your_Liberty",	"Give me your liberty, give me your death"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Your_Mom_Gravity",	"Your mother is so fat, she has \nher own gravitational pull"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Your_Mom_Slave",	"Your mother is so ugly, I refuse \nto have her as my slave"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Your_Mom_Vibrations",	"Your mother is so fat, I used her seismic\n  vibrations to detect your planet"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Halliburton_Girl_Scouts",	"I make Halliburton look like a bunch of girl scouts"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Your_Mom_Nuerons",	"Your mother is so stupid, she only possesses 21.34 billion neurons"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Your_Mom_Oil",	"Your mother is so fat, she leaks more oil than the gulf horizon spill"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Mean_Daughter",	"If you think I am mean, you haven't met my daughter"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_I_See_Dumb_People",	"...I see dumb people..."));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Killing_Lawyer",	"Killing you is easier than shooting a lawyer in the face"));
			taunt_fail.Add(new CheneyLine(Priority.Taunt, "CHENEY_FTAUNT_Mom_Koch",	"Your mother is so stupid she tried to buy crack from the Koch brothers"));

			Lines.Add((int)ECheneyLines.TauntFrontend, taunt_fail);

			CheneyLineList taunt_eaten = new CheneyLineList();
			taunt_eaten.Add(new CheneyLine(Priority.Taunt, "CHENEY_EATEN_All_Over",				"It's all over"));
			taunt_eaten.Add(new CheneyLine(Priority.Taunt, "CHENEY_EATEN_Delicious",			"Delicious"));
			taunt_eaten.Add(new CheneyLine(Priority.Taunt, "CHENEY_EATEN_MMM_Delicious",		"Mmmmmm... Delicious"));
			taunt_eaten.Add(new CheneyLine(Priority.Taunt, "CHENEY_EATEN_MMM_Flesh",			"Mmmmmm... human flesh"));
			taunt_eaten.Add(new CheneyLine(Priority.Taunt, "CHENEY_EATEN_Socialist_In_Teeth",	"I think I have a socialist stuck between my teeth."));
			taunt_eaten.Add(new CheneyLine(Priority.Taunt, "CHENEY_EATEN_Taste_Of_Cowards",		"I love the taste of cowards"));
			taunt_eaten.Add(new CheneyLine(Priority.Taunt, "CHENEY_EATEN_Tastes_Likes_Kittens",	"Tastes like kittens"));
			taunt_eaten.Add(new CheneyLine(Priority.Taunt, "CHENEY_EATEN_Shit",	"Liberals always leave a shit taste in my mouth"));
			Lines.Add((int)ECheneyLines.TauntEaten, taunt_eaten);

			CheneyLineList taunt_victory = new CheneyLineList();
			taunt_victory.Add(new CheneyLine(Priority.Taunt, "CHENEY_VICTORY_Bites_The_Dust",	"Another one bites the dust"));
			taunt_victory.Add(new CheneyLine(Priority.Taunt, "CHENEY_VICTORY_Cant_Defeat_Me",	"You can't defeat me"));
			taunt_victory.Add(new CheneyLine(Priority.Taunt, "CHENEY_VICTORY_Dont_XXX",			"Don't f##k with CheneyStar"));
			taunt_victory.Add(new CheneyLine(Priority.Taunt, "CHENEY_VICTORY_Fatality",			"Fatality"));
			taunt_victory.Add(new CheneyLine(Priority.Taunt, "CHENEY_VICTORY_Feel_The_Might",	"Feel the might of CheneyStar"));
			taunt_victory.Add(new CheneyLine(Priority.Taunt, "CHENEY_VICTORY_I_Win",			"I Win"));
			taunt_victory.Add(new CheneyLine(Priority.Taunt, "CHENEY_VICTORY_My_Slave",			"You should have been my slave"));
			taunt_victory.Add(new CheneyLine(Priority.Taunt, "CHENEY_VICTORY_Nice_Try_You_Die",	"Nice try, but you die"));
			taunt_victory.Add(new CheneyLine(Priority.Taunt, "CHENEY_VICTORY_No_one_XXX_Defeat",	"No one can f##king defeat CheneyStar"));
			taunt_victory.Add(new CheneyLine(Priority.Taunt, "CHENEY_VICTORY_Pathetic",			"Pathetic"));
			taunt_victory.Add(new CheneyLine(Priority.Taunt, "CHENEY_VICTORY_Shouldve_Surrendered",	"You should have surrendered"));
			taunt_victory.Add(new CheneyLine(Priority.Taunt, "CHENEY_VICTORY_Unbeatable",			"I am unbeatable"));
			taunt_victory.Add(new CheneyLine(Priority.Taunt, "CHENEY_VICTORY_Unstoppable",			"I am unstoppable"));
			taunt_victory.Add(new CheneyLine(Priority.Taunt, "CHENEY_VICTORY_XXX_Unstoppable",		"I am f##king unstoppable"));
			taunt_victory.Add(new CheneyLine(Priority.Taunt, "CHENEY_VICTORY_Fuck_Yourself",		"Go f##k yourself!"));
			taunt_victory.Add(new CheneyLine(Priority.Taunt, "CHENEY_VICTORY_XXX_Ownage",		"Total f##king ownage!"));

			Lines.Add((int)ECheneyLines.TauntVictory, taunt_victory);

			CheneyLineList taunt_gameover = new CheneyLineList();
			// Each game-over line has no delay, chains a random CheneyEmote line after it, and
			// holds its subtitle for 2 seconds if the cue fails.
			taunt_gameover.Add(new CheneyLine(Priority.Taunt, "CHENEY_GAMEOVER_4_U",					"Game Over for you!", 0.0f, ECheneyLines.CheneyEmote, 2));
			taunt_gameover.Add(new CheneyLine(Priority.Taunt, "CHENEY_GAMEOVER_Dead_Already",			"Dead already?", 0.0f, ECheneyLines.CheneyEmote, 2));
			taunt_gameover.Add(new CheneyLine(Priority.Taunt, "CHENEY_GAMEOVER_Expected_I_Win",			"As I expected, I Win!", 0.0f, ECheneyLines.CheneyEmote, 2));
			taunt_gameover.Add(new CheneyLine(Priority.Taunt, "CHENEY_GAMEOVER_Flawless_Victory",		"Flawless Victory", 0.0f, ECheneyLines.CheneyEmote, 2));
			taunt_gameover.Add(new CheneyLine(Priority.Taunt, "CHENEY_GAMEOVER_Game_Over",				"Game Over", 0.0f, ECheneyLines.CheneyEmote, 2));
			taunt_gameover.Add(new CheneyLine(Priority.Taunt, "CHENEY_GAMEOVER_Game_Over_Human",		"Game Over Human", 0.0f, ECheneyLines.CheneyEmote, 2));
			taunt_gameover.Add(new CheneyLine(Priority.Taunt, "CHENEY_GAMEOVER_Game_XXX_Over",			"Game F##king Over", 0.0f, ECheneyLines.CheneyEmote, 2));
			taunt_gameover.Add(new CheneyLine(Priority.Taunt, "CHENEY_GAMEOVER_Loser_Laugh",			"Loser... Hahahhaha", 0.0f, ECheneyLines.CheneyEmote, 2));
			taunt_gameover.Add(new CheneyLine(Priority.Taunt, "CHENEY_GAMEOVER_Tell_Friends",			"Tell your friends you were defeated by CheneyStar", 0.0f, ECheneyLines.CheneyEmote, 2));
			taunt_gameover.Add(new CheneyLine(Priority.Taunt, "CHENEY_GAMEOVER_You_Lose_Again",			"You lose again", 0.0f, ECheneyLines.CheneyEmote, 2));
			taunt_gameover.Add(new CheneyLine(Priority.Taunt, "CHENEY_GAMEOVER_Bow_To_Master",			"Bow to your new master", 0.0f, ECheneyLines.CheneyEmote, 2));
			taunt_gameover.Add(new CheneyLine(Priority.Taunt, "CHENEY_GAMEOVER_Extinct_Soon",			"No wonder you humans will be extinct soon", 0.0f, ECheneyLines.CheneyEmote, 2));
			taunt_gameover.Add(new CheneyLine(Priority.Taunt, "CHENEY_GAMEOVER_Achievement_Worst_Player",	"Achievement Unlocked: Worst Player Ever", 0.0f, ECheneyLines.CheneyEmote, 2));
			taunt_gameover.Add(new CheneyLine(Priority.Taunt, "CHENEY_GAMEOVER_Game_Terminated",		"This game is terminated", 0.0f, ECheneyLines.CheneyEmote, 2));
			taunt_gameover.Add(new CheneyLine(Priority.Taunt, "CHENEY_GAMEOVER_Cheney_AssKick",			"This ass kicking was brought to you by... CheneyStar", 0.0f, ECheneyLines.CheneyEmote, 2));
			taunt_gameover.Add(new CheneyLine(Priority.Taunt, "CHENEY_GAMEOVER_Cheney_Wins_Again",		"CheneyStar wins again", 0.0f, ECheneyLines.CheneyEmote, 2));
			taunt_gameover.Add(new CheneyLine(Priority.Taunt, "CHENEY_GAMEOVER_BP_Fail",				"You fail worst than BP", 0.0f, ECheneyLines.CheneyEmote, 2));

			taunt_gameover.Add(new CheneyLine(Priority.Taunt, "CHENEY_VICTORY_Regulation",		"Destroying you is more fun than destroying regulation.", 0.0f, ECheneyLines.CheneyEmote, 2));
			taunt_gameover.Add(new CheneyLine(Priority.Taunt, "CHENEY_VICTORY_Liked_It_Rough",		"I thought you liked it rough?", 0.0f, ECheneyLines.CheneyEmote, 2));
			taunt_gameover.Add(new CheneyLine(Priority.Taunt, "CHENEY_VICTORY_Executive_Power",		"That's what I call executive power!", 0.0f, ECheneyLines.CheneyEmote, 2));
			taunt_gameover.Add(new CheneyLine(Priority.Taunt, "CHENEY_VICTORY_Katrina",		"You blow harder than Hurricane Katrina", 0.0f, ECheneyLines.CheneyEmote, 2));
			Lines.Add((int)ECheneyLines.TauntGameOver, taunt_gameover);

			CheneyLineList taunt_shotgun = new CheneyLineList();
			taunt_shotgun.Add(new CheneyLine(Priority.Taunt, "CHENEY_SHOTGUN_Blast",			"Blast!"));
			taunt_shotgun.Add(new CheneyLine(Priority.Taunt, "CHENEY_SHOTGUN_Dodge_This",		"Dodge This!"));
			taunt_shotgun.Add(new CheneyLine(Priority.Taunt, "CHENEY_SHOTGUN_Here_I_Go",		"Here I Go!"));
			taunt_shotgun.Add(new CheneyLine(Priority.Taunt, "CHENEY_SHOTGUN_Here_It_Comes",	"Here It Comes!"));
			taunt_shotgun.Add(new CheneyLine(Priority.Taunt, "CHENEY_SHOTGUN_Look_Out",			"Look Out!"));
			taunt_shotgun.Add(new CheneyLine(Priority.Taunt, "CHENEY_SHOTGUN_Shotgun_Blast",	"Shotgun Blast!"));
			Lines.Add((int)ECheneyLines.TauntShotgun, taunt_shotgun);

			CheneyLineList taunt_blackhole = new CheneyLineList();
			taunt_blackhole.Add(new CheneyLine(Priority.Taunt, "CHENEY_BLACKHOLE_Blackhole",			"Blackhole!"));
			taunt_blackhole.Add(new CheneyLine(Priority.Taunt, "CHENEY_BLACKHOLE_Blackhole_Attack",		"Blackhole Attack!"));
			taunt_blackhole.Add(new CheneyLine(Priority.Taunt, "CHENEY_BLACKHOLE_Come_Closer",			"Come a little closer"));
			taunt_blackhole.Add(new CheneyLine(Priority.Taunt, "CHENEY_BLACKHOLE_I_Suck",				"I know I suck"));
			taunt_blackhole.Add(new CheneyLine(Priority.Taunt, "CHENEY_BLACKHOLE_This_Sucks",			"This is gonna suck"));
			taunt_blackhole.Add(new CheneyLine(Priority.Taunt, "CHENEY_BLACKHOLE_Try_To_Run",			"Try to run coward"));
			taunt_blackhole.Add(new CheneyLine(Priority.Taunt, "CHENEY_BLACKHOLE_You_Cannot_Escape",	"You cannot escape"));
			Lines.Add((int)ECheneyLines.TauntBlackhole, taunt_blackhole);

			CheneyLineList cheney_pain = new CheneyLineList();
			cheney_pain.Add(new CheneyLine(Priority.GameEvent, "CHENEY_PAIN01", "Uuuh!"));
			cheney_pain.Add(new CheneyLine(Priority.GameEvent, "CHENEY_PAIN02", "Arrrgg!"));
			Lines.Add((int)ECheneyLines.CheneyPain, cheney_pain);

			// Drawn by OnCheneyHax, which responds to the HaxHitPlayer event.
			CheneyLineList cheney_hax = new CheneyLineList();
			cheney_hax.Add(new CheneyLine(Priority.Taunt, "CHENEY_HAX_I_Hax", "I hax!"));
			cheney_hax.Add(new CheneyLine(Priority.Taunt, "CHENEY_HAX_Linux", "You should have used linux"));
			Lines.Add((int)ECheneyLines.CheneyHax, cheney_hax);

			CheneyLineList taunt_quit = new CheneyLineList();
			taunt_quit.Add(new CheneyLine(Priority.Taunt, "CHENEY_QUIT_Cant_Handle_CheneyStar",	"You can't handle CheneyStar?"));
			taunt_quit.Add(new CheneyLine(Priority.Taunt, "CHENEY_QUIT_Cant_Handle_Me",			"You can't handle me?"));
			taunt_quit.Add(new CheneyLine(Priority.Taunt, "CHENEY_QUIT_CheneyStar_2_Much",		"Is CheneyStar too much for you?"));
			taunt_quit.Add(new CheneyLine(Priority.Taunt, "CHENEY_QUIT_CheneyStar_2_Much_Mom",	"Is CheneyStar too much for you? \nI wasn't too much for you mother"));
			taunt_quit.Add(new CheneyLine(Priority.Taunt, "CHENEY_QUIT_Expected_U_Run",			"As I expected you run in fear"));
			taunt_quit.Add(new CheneyLine(Priority.Taunt, "CHENEY_QUIT_Give_Up",				"Giving up already?"));
			taunt_quit.Add(new CheneyLine(Priority.Taunt, "CHENEY_QUIT_Hurt_Feelings",			"Awww... Did I hurt your feelings"));
			taunt_quit.Add(new CheneyLine(Priority.Taunt, "CHENEY_QUIT_Laugh_Coward",			"Hahaha... Coward"));
			taunt_quit.Add(new CheneyLine(Priority.Taunt, "CHENEY_QUIT_Ready_2_Submit",			"Ready to submit to CheneyStar?"));
			taunt_quit.Add(new CheneyLine(Priority.Taunt, "CHENEY_QUIT_Run_Away",				"You running away so soon?"));
			taunt_quit.Add(new CheneyLine(Priority.Taunt, "CHENEY_QUIT_Submit_2_Power",			"Ready to submit to my power?"));
			taunt_quit.Add(new CheneyLine(Priority.Taunt, "CHENEY_QUIT_Your_A_Coward",			"Your a coward"));

			Lines.Add((int)ECheneyLines.TauntQuit, taunt_quit);

			// Mostly GameEvent lines with one Taunt-priority entry, so whichever line is drawn
			// decides whether it can preempt a playing taunt.
			CheneyLineList cheney_death = new CheneyLineList();
			cheney_death.Add(new CheneyLine(Priority.GameEvent, "CHENEY_DEATH_Lose_2_U", "I cannot lose to you!"));
			cheney_death.Add(new CheneyLine(Priority.GameEvent, "CHENEY_DEATH_No_Defeat", "I cannot be defeated"));
			cheney_death.Add(new CheneyLine(Priority.GameEvent, "CHENEY_DEATH_No_Impossible", "Noooooooooooooo! Impossble!"));
			cheney_death.Add(new CheneyLine(Priority.GameEvent, "CHENEY_DEATH_Return", "I will return!"));
			cheney_death.Add(new CheneyLine(Priority.GameEvent, "CHENEY_DEATH_Revenge", "I will have my revenge!"));
			cheney_death.Add(new CheneyLine(Priority.Taunt, "CHENEY_DEATH_XXX_Yourself", "Go f##k yooooourselfffff!"));
			Lines.Add((int)ECheneyLines.CheneyDeath, cheney_death);

			// A single line, so every draw from this category returns it.
			CheneyLineList cheney_dead = new CheneyLineList();
			cheney_dead.Add(new CheneyLine(Priority.GameEvent, "CHENEY_LAUGH01", "CheneyStar is no longer detected in this system"));
			Lines.Add((int)ECheneyLines.CheneyDead, cheney_dead);

			CheneyLineList cheney_roar = new CheneyLineList();
			cheney_roar.Add(new CheneyLine(Priority.Taunt, "CHENEY_ROAR_01", "RWWWRRRR!"));
			Lines.Add((int)ECheneyLines.CheneyRoar, cheney_roar);

			CheneyLineList cheney_fentaro = new CheneyLineList();
			// These FENTARO lines reuse existing cues with empty subtitles. Draw skips empty text, so
			// nothing is shown on screen for them.
			cheney_fentaro.Add(new CheneyLine(Priority.Taunt, "CHENEY_ROAR_01", ""));
			cheney_fentaro.Add(new CheneyLine(Priority.Taunt, "CHENEY_VICTORY_Cant_Defeat_Me", ""));
			cheney_fentaro.Add(new CheneyLine(Priority.Taunt, "CHENEY_AWAKEN_I_Am_CheneyStar", ""));
			cheney_fentaro.Add(new CheneyLine(Priority.Taunt, "CHENEY_AWAKEN_I_Hunger", ""));
			cheney_fentaro.Add(new CheneyLine(Priority.Taunt, "CHENEY_TAUNT_I_Will_Crush", ""));
			Lines.Add((int)ECheneyLines.CheneyFENTARO, cheney_fentaro);

			// Laughs used as the chained follow-up of every game-over line and as the rare extra
			// after a frontend taunt.
			CheneyLineList cheney_emote = new CheneyLineList();
			cheney_emote.Add(new CheneyLine(Priority.Taunt, "CHENEY_LAUGH_01", "HAHAHAHAHA"));
			cheney_emote.Add(new CheneyLine(Priority.Taunt, "CHENEY_LAUGH_02", "HAHAHAHAHA"));
			cheney_emote.Add(new CheneyLine(Priority.Taunt, "CHENEY_LAUGH_03", "MUHAHAHAHAHA"));
			cheney_emote.Add(new CheneyLine(Priority.Taunt, "CHENEY_LAUGH_04", "HAHAHAHAHA"));
			Lines.Add((int)ECheneyLines.CheneyEmote, cheney_emote);

			CheneyLineList cheney_defense = new CheneyLineList();
			cheney_defense.Add(new CheneyLine(Priority.Taunt, "CHENEY_DEFENSE_Cronyism", "Now that's what I call cronyism!"));
			cheney_defense.Add(new CheneyLine(Priority.Taunt, "CHENEY_DEFENSE_Lock_Step", "Lock-step defense initiated!"));
			Lines.Add((int)ECheneyLines.CheneyDefense, cheney_defense);

			// A single line, queued only by the rare draw in OnCheneyTauntFrontend.
			CheneyLineList cheney_connect = new CheneyLineList();
			cheney_connect.Add(new CheneyLine(Priority.Taunt, "CHENEY_CONNECT01", "Hey You!"));
			Lines.Add((int)ECheneyLines.CheneyConnection, cheney_connect);

		}

        /// <summary>
        /// Unloading before loading keeps the registration flag balanced: UnloadContent unregisters
        /// the handlers and clears the flag, and LoadContent registers them again.
        /// </summary>
        private void GraphicsDevice_DeviceReset(object sender, EventArgs e)
        {
            UnloadContent();
            LoadContent();
        }

		/// <summary>
		/// Builds the SpriteBatch and the subtitle widget. The widget sits in the screen safe area,
		/// shifted right by the screen center's X and 600 down from the safe area's top; AddToQueue
		/// later moves it to 480.
		/// </summary>
		protected override void LoadContent()
		{
			this.spriteBatch = new SpriteBatch(GraphicsDevice);

			Rectangle r = UIComponent.ScreenSafeArea;
			r.X += UIComponent.ScreenCenter.X;
			r.Y += 600;
			Text = new ComputerText("", "ui/fonts/BMachine_12", r, UIText.Alignment.Center, true);
			// Draws the caret as a single-space sprite and shows the text upper-cased with a
			// shadow.
			Text.CaretString = " ";
			Text.Uppercase = true;
			Text.DrawSpriteCarat = true;
			Text.DrawShadow = true;

            // The flag stops a repeated LoadContent, without an UnloadContent in between, from
            // calling RegisterEvent for the same handlers again.
            if (!bRegisteredMessages)
            {
                bRegisteredMessages = true;
                gxEventSystem.RegisterEvent("ForceStopVoices", this.OnForceStopVoices);
                gxEventSystem.RegisterEvent("CheneyCustomLine", this.OnCheneyCustomLine);
                gxEventSystem.RegisterEvent("CheneyAwaken", this.OnCheneyAwaken);
                gxEventSystem.RegisterEvent("CheneyTaunt", this.OnCheneyTaunt);
                gxEventSystem.RegisterEvent("CheneyTauntFrontend", this.OnCheneyTauntFrontend);
                gxEventSystem.RegisterEvent("CheneyTauntSmall", this.OnCheneyTauntSmall);
                gxEventSystem.RegisterEvent("CheneyTauntEaten", this.OnCheneyTauntEaten);
                gxEventSystem.RegisterEvent("CheneyTauntOpening", this.OnCheneyTauntOpening);
                gxEventSystem.RegisterEvent("CheneyShotgun", this.OnCheneyShotgun);
                gxEventSystem.RegisterEvent("CheneyBlackholeStart", this.OnCheneyBlackhole);
                gxEventSystem.RegisterEvent("CheneyBitePlayer", this.OnCheneyBitePlayer);
                gxEventSystem.RegisterEvent("CheneyDying", this.OnCheneyDying);
                gxEventSystem.RegisterEvent("CheneyPain", this.OnCheneyPain);
                gxEventSystem.RegisterEvent("CheneyDeath", this.OnCheneyDeath);
                gxEventSystem.RegisterEvent("CheneyDead", this.OnCheneyDead);
                gxEventSystem.RegisterEvent("CheneyPlayerDeath", this.OnCheneyPlayerDeath);
                gxEventSystem.RegisterEvent("CheneyRoar", this.OnCheneyRoar);
                gxEventSystem.RegisterEvent("CheneyFENTARO", this.OnCheneyFENTARO);
                gxEventSystem.RegisterEvent("HaxHitPlayer", this.OnCheneyHax);
                gxEventSystem.RegisterEvent("GameOverTaunt", this.OnGameOverTaunt);
                gxEventSystem.RegisterEvent("ChallengeCheney", this.OnChallengeCheney);
                gxEventSystem.RegisterEvent("CheneyTauntQuit", this.OnCheneyTauntQuit);
                gxEventSystem.RegisterEvent("CheneyTauntDefense", this.OnCheneyTauntDefense);
            }
		}

		/// <summary>
		/// Drops the SpriteBatch reference and unregisters the same handlers LoadContent
		/// registered, clearing the flag. Text is left in place until the next LoadContent replaces
		/// it.
		/// </summary>
		protected override void UnloadContent()
		{
			// Dispose of the spriteBatch
			this.spriteBatch = null;

            if (bRegisteredMessages)
            {
                bRegisteredMessages = false;
                gxEventSystem.UnregisterEvent("ForceStopVoices", this.OnForceStopVoices);
                gxEventSystem.UnregisterEvent("CheneyCustomLine", this.OnCheneyCustomLine);
                gxEventSystem.UnregisterEvent("CheneyAwaken", this.OnCheneyAwaken);
                gxEventSystem.UnregisterEvent("CheneyTaunt", this.OnCheneyTaunt);
                gxEventSystem.UnregisterEvent("CheneyTauntFrontend", this.OnCheneyTauntFrontend);
                gxEventSystem.UnregisterEvent("CheneyTauntSmall", this.OnCheneyTauntSmall);
                gxEventSystem.UnregisterEvent("CheneyTauntEaten", this.OnCheneyTauntEaten);
                gxEventSystem.UnregisterEvent("CheneyTauntOpening", this.OnCheneyTauntOpening);
                gxEventSystem.UnregisterEvent("CheneyShotgun", this.OnCheneyShotgun);
                gxEventSystem.UnregisterEvent("CheneyBlackholeStart", this.OnCheneyBlackhole);
                gxEventSystem.UnregisterEvent("CheneyBitePlayer", this.OnCheneyBitePlayer);

                gxEventSystem.UnregisterEvent("CheneyDeath", this.OnCheneyDeath);
                gxEventSystem.UnregisterEvent("CheneyDead", this.OnCheneyDead);
                gxEventSystem.UnregisterEvent("CheneyPain", this.OnCheneyPain);
                gxEventSystem.UnregisterEvent("CheneyDying", this.OnCheneyDying);
                gxEventSystem.UnregisterEvent("CheneyPlayerDeath", this.OnCheneyPlayerDeath);
                gxEventSystem.UnregisterEvent("CheneyRoar", this.OnCheneyRoar);
                gxEventSystem.UnregisterEvent("CheneyFENTARO", this.OnCheneyFENTARO);
                gxEventSystem.UnregisterEvent("HaxHitPlayer", this.OnCheneyHax);

                gxEventSystem.UnregisterEvent("GameOverTaunt", this.OnGameOverTaunt);
                gxEventSystem.UnregisterEvent("ChallengeCheney", this.OnChallengeCheney);
                gxEventSystem.UnregisterEvent("CheneyTauntQuit", this.OnCheneyTauntQuit);
                gxEventSystem.UnregisterEvent("CheneyTauntDefense", this.OnCheneyTauntDefense);
            }
		}

		/// <summary>
		/// Plays one line at a time in three stages: take the next queued line when none is
		/// current, wait out its Delay on DelayTime, then start it and watch for its end. For
		/// example, a line with Delay 1.5 is dequeued, DelayTime counts down 1.5 seconds of elapsed
		/// time, StartVoice plays the cue, and FinishVoice runs on the first frame the cue reports
		/// stopped or disposed.
		/// </summary>
		public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
		{	
			var elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

			// Get the next line
			if (CurrentLine == null && Queue.Count > 0)
			{
				// DelayTime restarts with this line's Delay, so the wait is measured from dequeue,
				// not from when the line was queued.
				CurrentLine = Queue.Dequeue();
				DelayTime.Reset(CurrentLine.Delay);
			}

			// Delay until speech time 
			DelayTime.Update(elapsed);

			// Both the line and its delay must be ready; until then the cue logic below is skipped
			// entirely.
			if( CurrentLine != null && DelayTime.Expired )
			{
				// A line that has not started yet has no cue and an expired fallback timer, so it
				// is started here. After a failed start CueTimer holds OverrideTimer and this test
				// fails, so later frames go to the else branch.
				if( CurrentCue == null && CueTimer.Expired )
				{
					StartVoice();
				}
				else
				{
					// Counts down OverrideTimer for a line whose cue failed. For a playing cue the
					// timer was reset to 0 and no longer matters.
					CueTimer.Update(elapsed);

					// A queued line with a lower Priority value preempts the current one at once.
					// Resetting CueTimer to 0 lets the preempting line start as soon as its delay
					// is over.
					if( Queue.Count > 0 && Queue.Peek().Priority < CurrentLine.Priority )
					{
						// Kick out this line, lower priority than next
						FinishVoice();

						CueTimer.Reset(0);
						CurrentLine = null;
					}
					else if( CurrentCue == null && CueTimer.Expired )  // Cue never started override timer...
					{
						FinishVoice();
						CurrentLine = null;
					}
					else if( CurrentCue != null )
					{
						// The cue has ended, or was stopped or disposed elsewhere; either way the
						// line is over.
						if( CurrentCue.IsDisposed || CurrentCue.IsStopped )
						{
							FinishVoice();

							CueTimer.Reset(0);
							CurrentLine = null;
						}
					}
				}
			}    

			// Text is updated every frame, whether or not a line is current.
			Text.OnUpdate(elapsed);
			
			base.Update(gameTime);
		}

		/// <summary>
		/// Plays CurrentLine's cue and shows its subtitle. If playing throws or returns null,
		/// CueTimer gets the line's OverrideTimer, so Update ends the line after that many seconds
		/// instead of waiting for a cue. For example, a missing cue with the default OverrideTimer
		/// of 4 keeps the subtitle up for about 4 seconds.
		/// </summary>
		protected void StartVoice()
		{
			if( CurrentLine != null )
			{	
				try
				{
					CurrentCue = gxSound.Play(CurrentLine.CueName);
					CueTimer.Reset(0);
				}
				catch
				{
					// Any exception from playing is swallowed, and the line continues with the
					// subtitle only.
					CueTimer.Reset(CurrentLine.OverrideTimer);
				}

				// ExtendTimer to Override if not Existing
				if( CurrentCue == null )
				{
					// Covers a Play call that returned null without throwing.
					CueTimer.Reset(CurrentLine.OverrideTimer);
				}

				// The subtitle is set even when the cue failed, so the text appears either way.
				Text.SetText(CurrentLine.Subtitle);
			}

			// The talking flag and the started event are raised only for the first line of a run;
			// FinishVoice clears bVoiceActive only after the queue has drained.
			if( bVoiceActive == false )
			{
				GameFSM.Singleton.GameData.CheneyTalking = true;

				gxEventSystem.Event( new gxEvent("CheneyVoiceStarted"));
				bVoiceActive = true;
			}
		}

		/// <summary>
		/// Ends CurrentLine: it queues the chained follow-up, raises the finished events if nothing
		/// else waits, stops the cue if it is still playing, and clears the subtitle. Callers clear
		/// CurrentLine afterwards, because the chain step reads it.
		/// </summary>
		protected void FinishVoice()
		{
			// Push On Chain - Before Voice Queue Empty
			if( CurrentLine != null && CurrentLine.ChainLine != ECheneyLines.None )
			{
				// Queuing the chain before the empty check keeps the queue non-empty, so the
				// chained line plays in the same run and CheneyVoiceFinished is not raised between
				// the two lines. A game-over taunt therefore raises it only after its emote.
				AddToQueue(SelectRandomLine(CurrentLine.ChainLine));
			}

			// Runs only when no more lines wait: CheneyTalking goes false, then
			// CheneyVoiceFinished and CheneyVoiceQueueFinished are raised in that order.
			if( bVoiceActive && Queue.Count == 0 )
			{
				GameFSM.Singleton.GameData.CheneyTalking = false;
				gxEventSystem.Event( new gxEvent("CheneyVoiceFinished"));
				bVoiceActive = false;

				gxEventSystem.Event( new gxEvent("CheneyVoiceQueueFinished"));
			}

			if( CurrentCue != null )
			{
				// Only a live, playing cue is stopped, and it stops immediately, which cuts off a
				// preempted line mid-sentence. A cue that ended on its own is simply dropped.
				if( CurrentCue.IsDisposed == false && CurrentCue.IsPlaying == true )
				{
					CurrentCue.Stop(AudioStopOptions.Immediate);
				}

				CurrentCue = null;
			}

			// Blank text ends this line's subtitle.
			Text.SetText("");
		}

		/// <summary>
		/// CurrentLine is cleared before FinishVoice so no chained line is queued, and the queue is
		/// emptied first so FinishVoice raises the finished events if a voice was active. Resetting
		/// CueTimer to 0 lets a line queued later start without waiting out an old override time.
		/// </summary>
		public void ForceStopVoices()
		{
			CurrentLine = null;
			Queue.Clear();

			FinishVoice();

			CueTimer.Reset(0);
		}

		/// <summary>
		/// Draws the subtitle in its own AlphaBlend SpriteBatch pass each frame.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			var elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

			spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

			// Empty subtitle text is not drawn, so the FENTARO lines and idle frames draw nothing.
			if( Text.Text != "" )
			{
				Text.OnDraw(elapsed, new UIDrawContext(UIDrawContext.CalledFromType.FreeDraw, spriteBatch));
			}

			spriteBatch.End();
		}

		/// <summary>
		/// Enqueues the line through EnqueuePurgeLowerPriority. If that throws, the line is dropped
		/// silently and the subtitle is not moved. On success the subtitle rectangle moves to 480
		/// down from the safe area's top, above the 600 that LoadContent uses, and it stays there
		/// until the next LoadContent.
		/// </summary>
		protected void AddToQueue( CheneyLine line)
		{
			try
			{
				Queue.EnqueuePurgeLowerPriority(line);
			}
			catch
			{
				return;
			}

			// Update Drawing Rect (Y) to below Cheney
			Rectangle r = UIComponent.ScreenSafeArea;
			r.X += UIComponent.ScreenCenter.X;
			r.Y += 480; // Below Cheney
			Text.Rectangle = r;
		}

		/// <summary>
		/// Looks up the category by its int key, so a category with no list throws
		/// KeyNotFoundException. An empty list would make GetRandomLine return null, which is then
		/// passed on to AddToQueue.
		/// </summary>
		protected CheneyLine SelectRandomLine( ECheneyLines lineType )
		{
			CheneyLineList list = Lines[(int)lineType];
			return list.GetRandomLine(Random);
		}

		/// <summary>
		/// Clamps the index into range instead of failing: with the 26-entry Taunt list, -3 gives 0
		/// and 40 gives 25. An empty list makes the upper bound -1, so the index becomes -1 and the
		/// List indexer throws.
		/// </summary>
		protected CheneyLine SelectLine( ECheneyLines lineType, int line )
		{
			CheneyLineList list = Lines[(int)lineType];

			int safeLine = Math.Min( Math.Max( line, 0), list.Count-1);

			return list[safeLine];
		}

        // ===================================================================
        // OnForceStopVoices() : Responds to "ForceStopVoices"
        // ===================================================================
        public void OnForceStopVoices( gxEvent e )
        {
			ForceStopVoices();
        }

        // ===================================================================
        // OnCheneyCustomLine() : Responds to custom line from other classes
        // ===================================================================
        protected void OnCheneyCustomLine( gxEvent e )
        {
			// Lets other code queue a CheneyLine it built itself, with any priority, delay or
			// chain. Events that are not a gxParamEvent carrying a CheneyLine are ignored.
			if( e is gxParamEvent )
			{
				gxParamEvent pe = e as gxParamEvent;

				if( pe.Parameter is CheneyLine )
				{
					AddToQueue(pe.Parameter as CheneyLine);
				}
			}
        }
		// ================================================================
		// OnCheneyAwaken() : Responds to "CheneyAwaken" 
		// ================================================================	
        protected void OnCheneyAwaken( gxEvent e )
        {
				AddToQueue(SelectRandomLine(ECheneyLines.Awaken));
        }

		// ================================================================
		// OnCheneyTaunt() : Responds to "CheneyTaunt" 
		// ================================================================	
        protected void OnCheneyTaunt( gxEvent e )
        {
				AddToQueue(SelectRandomLine(ECheneyLines.Taunt));
        }

		// ================================================================
		// OnCheneyTauntFrontend() : Responds to "CheneyTauntFrontend" 
		// ================================================================
        protected void OnCheneyTauntFrontend(gxEvent e)
        {
			// Queues up to three lines in order: a rare CheneyConnection line first when
			// RandomInt(0, 200) returns 0, then a frontend taunt every time, then a rare emote
			// decided by a separate draw. All three use Taunt priority.
			if (Random.RandomInt(0, 200) == 0)
				AddToQueue(SelectRandomLine(ECheneyLines.CheneyConnection));		
				
			AddToQueue(SelectRandomLine(ECheneyLines.TauntFrontend));

			if (Random.RandomInt(0, 200) == 0)
				AddToQueue(SelectRandomLine(ECheneyLines.CheneyEmote));
        }

		// ================================================================
		// OnCheneyTauntEaten() : Responds to "CheneyTauntEaten" 
		// ================================================================	
		protected void OnCheneyTauntEaten(gxEvent e)
		{
			AddToQueue(SelectRandomLine(ECheneyLines.TauntEaten));
		}

		// ================================================================
		// OnCheneyTauntSmall() : Responds to "CheneyTauntSmall" 
		// ================================================================	
		protected void OnCheneyTauntSmall(gxEvent e)
		{
			AddToQueue(SelectRandomLine(ECheneyLines.TauntSmall));
		}

		// ================================================================
		// OnCheneyTauntOpening() : Responds to "CheneyTauntOpening" 
		// ================================================================		
		protected void OnCheneyTauntOpening(gxEvent e)
		{
			AddToQueue(SelectRandomLine(ECheneyLines.TauntOpening));
		}

		// ================================================================
		// OnCheneyShotgun() : Responds to "CheneyShotgun" 
		// ================================================================
		protected void OnCheneyShotgun(gxEvent e)
		{
			AddToQueue(SelectRandomLine(ECheneyLines.TauntShotgun));
		}

		// ================================================================
		// OnCheneyBlackhole() : Responds to "CheneyBlackholeStart" 
		// ================================================================
		protected void OnCheneyBlackhole(gxEvent e)
		{
			AddToQueue(SelectRandomLine(ECheneyLines.TauntBlackhole));
		}

		// ================================================================
		// OnCheneyBitePlayer() : Responds to "CheneyBitePlayer" 
		// ================================================================	
		protected void OnCheneyBitePlayer(gxEvent e)
		{
			// Draws from the same TauntEaten list as OnCheneyTauntEaten, so both events advance
			// one shared shuffle.
			AddToQueue(SelectRandomLine(ECheneyLines.TauntEaten));
		}

		// ================================================================
		// OnCheneyDying() : Responds to "CheneyDying" 
		// ================================================================
		protected void OnCheneyDying(gxEvent e)
		{
			AddToQueue(SelectRandomLine(ECheneyLines.CheneyDeath));
		}

		/// <summary>
		/// Registered for CheneyDeath but queues nothing; the death lines are queued by
		/// OnCheneyDying.
		/// </summary>
		protected void OnCheneyDeath(gxEvent e)
		{
		}

		protected void OnCheneyDead(gxEvent e)
		{
			AddToQueue(SelectRandomLine(ECheneyLines.CheneyDead));
		}

		/// <summary>
		/// Pain lines have GameEvent priority, a lower value than Taunt, so once one reaches the
		/// head of the queue it cuts off a playing taunt.
		/// </summary>
		protected void OnCheneyPain(gxEvent e)
		{
			AddToQueue(SelectRandomLine(ECheneyLines.CheneyPain));
		}

		// ================================================================
		// OnCheneyHax() : Responds to "HaxHitPlayer" 
		// ================================================================	
		protected void OnCheneyHax(gxEvent e)
		{
			AddToQueue(SelectRandomLine(ECheneyLines.CheneyHax));
		}
		// ================================================================
		// OnCheneyPlayerDeath() : Responds to "CheneyPlayerDeath" 
		// ================================================================	
		protected void OnCheneyPlayerDeath(gxEvent e)
		{
			// A player death is answered from the victory list.
			AddToQueue(SelectRandomLine(ECheneyLines.TauntVictory));
		}

		// ================================================================
		// OnCheneyRoar() : Responds to "CheneyRoar" 
		// ================================================================	
		protected void OnCheneyRoar(gxEvent e)
		{
			AddToQueue(SelectRandomLine(ECheneyLines.CheneyRoar));
		}

		// ================================================================
		// OnCheneyFENTARO() : Responds to "CheneyFENTARO" 
		// ================================================================	
		protected void OnCheneyFENTARO(gxEvent e)
		{
			AddToQueue(SelectRandomLine(ECheneyLines.CheneyFENTARO));
		}

		// ================================================================
		// OnGameOverTaunt() : Responds to "GameOverTaunt" 
		// ================================================================		
		protected void OnGameOverTaunt(gxEvent e)
		{
			// Every game-over line chains an emote, so this one event produces two lines in a row.
			AddToQueue(SelectRandomLine(ECheneyLines.TauntGameOver));
		}

		// ================================================================
		// OnChallengeCheney() : Responds to "ChallengeCheney" 
		// ================================================================		
		protected void OnChallengeCheney(gxEvent e)
		{
			// Queues entry 7 of the Taunt list every time, clamped by SelectLine, rather than a
			// random line; its position in Initialize fixes which line this is.
			AddToQueue(SelectLine( ECheneyLines.Taunt, 7));
		}

		// ================================================================
		// OnCheneyTauntQuit() : Responds to "CheneyTauntQuit" 
		// ================================================================	
		protected void OnCheneyTauntQuit(gxEvent e)
		{
			// Draws a random line from the quit list.
			AddToQueue(SelectRandomLine(ECheneyLines.TauntQuit));
		}

		// ================================================================
		// OnCheneyTauntDefense() : Responds to "CheneyTauntDefense" 
		// ================================================================	
		protected void OnCheneyTauntDefense(gxEvent e)
		{
			// Draws a random line from the defense list.
			AddToQueue(SelectRandomLine(ECheneyLines.CheneyDefense));
		}		
	}
}
