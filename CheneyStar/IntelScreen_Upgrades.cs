/*
 * Supplies the fixed text of the ship-upgrades report: the OnAddText override passes a heading and
 * one line per pickup effect to AddScrollText, in the order written.
 */
using LanraZo;
using LanraZo.UI;

namespace CheneyStar
{
	/// <summary>
	/// Report on the ship upgrades that pickups give (UpgradeType); X fires the upgrade weapon.
	/// </summary>
	public class IntelScreen_Upgrades : IntelScreen
	{
		public override void OnAddText()
		{
			AddScrollText("  REPORT: SHIP ENHANCEMENTS");
			AddScrollText("- Destroyed enemies drop pickups; fly over one to collect it");
			// X is the pad button; on the keyboard, gxKeyboardSettings maps player 1's X to the A
			// key.
			AddScrollText("- X - fires the super weapon while it has energy");
			AddScrollText("- TRI SHOT - three bolts at once");
			AddScrollText("- SHIELD - absorbs hits while its energy lasts");
			AddScrollText("- HOMING - bolts seek the nearest enemy");
			AddScrollText("- SPREAD - a wide fan of bolts");
			AddScrollText("- SONIC - a sonic wave");
			AddScrollText("- FIREBALL - a heavy fireball");
			AddScrollText("- EXTRA ENERGY - more energy for every super weapon");
			AddScrollText("- MYSTERY BONUS - a bonus encounter after the level");
		}
	}
}
