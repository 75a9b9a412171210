/*
 * Declares the shared enumerations the game uses to classify actors, factions, upgrades, game
 * modes, CheneyStar attack sets, Doom weapon behaviour, boss pieces, fonts and button hints.
 */
namespace CheneyStar
{
    public enum ActorType
    {
        Weapon,
        Ship,
        Item,
        Other,
    };

    public enum Faction
    {
        Nuetral,
        /// <summary>
        /// None is an alias for Nuetral, not a separate value, so both names compare equal and both
        /// equal the default zero value.
        /// </summary>
        None = Nuetral,
        Evil,
        Player01,
        Player02,
        Player03,
        Player04,
        Player05,
        Player06,
        Player07,
        Player08,
    }

    public enum UpgradeType
	{
		None,
		TriShot,
		Shield,
		Homing,
		Spread,
		Sonic,
		Fireball,
		ExtraEnergy,
		Bonus,
		/// <summary>
		/// Follows the last real upgrade, so its value (9) equals the count of entries before it.
		/// </summary>
		Upgrade_Max,
	};

    public enum GameMode
	{
		Normal,
		Doom,
	};

    /// <summary>
    /// Attack set CheneyStar uses while chasing; GameData.CheneyAIMode holds it as an int (-1 = all).
    /// </summary>
    public enum CheneyAIMode
	{
		None = -1,
		Midnight = 0,
		Supernova = 1,
		Hyper = 2,
		Quantum = 3,
	};

    public enum DoomWeaponType
    {
	    PlasmaTurret,
	    TriTurret,
	    SpreadTurret,
	    Cannon,
	    FireMissile,
	    FireRing,
	    Wall,
        /// <summary>
        /// Value 7, one past Wall, so it equals the number of turret and weapon kinds.
        /// </summary>
        Max_Type,
    };

	public enum DoomWeaponPhase
	{
		Invalid,
		Idle,
		Target,
		Fire,
		/// <summary>
		/// Value 4, one past Fire.
		/// </summary>
		Max_Type,
	};

	public enum DoomWeaponConnection
	{
		Rigid,
		Loose,
		Free,
		WaveX,
		WaveY,
        Max_Type,
    };

	public enum CheneyPieces
	{
	    Base,
	    Heart,
	    Outer1,
	    Outer2,
	    Outer3,
	    Outer4,
	    Outer5,
	    Outer6,
	    Outer7,
	    Outer8,
	    Outer9,
	    Outer10,
	    Outer11,
	    Outer12,
	    Face,
	    Mouth,
	    /// <summary>
	    /// Value 16, one past Mouth, so it equals the number of pieces listed before it.
	    /// </summary>
	    NumPieces
    };

	public enum CheneyFont
	{
		Default,
		Symbols,
	};

	public enum HintType
	{
		AButton,
		BButton,
		XButton,
		YButton,
		StartButton,
		SelectButton,
	}
}
