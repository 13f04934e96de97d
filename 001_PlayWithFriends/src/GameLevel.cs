/*
 * Groups attack waves into a level, resets them together, and passes missile and ship checks to
 * each wave in the order the waves were added. Each static Level method builds one level from
 * fixed wave factories, sprite counts, scores, gaps and indexes into spriteBitmaps.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

namespace PlayWithFriends
{
	public class GameLevel
	{
		/// <summary>
		/// Waves are checked in this order; an earlier wave is always tested first on every hit and
		/// collision.
		/// </summary>
		public ArrayList Waves = new ArrayList();

		public GameLevel()
		{
		}

		public void ResetLevel()
		{
			foreach (AttackWave wave in Waves)
			{
				wave.ResetWave();
			}
		}

		/// <summary>
		/// The level is complete when every wave is destroyed; an empty level counts as complete at
		/// once.
		/// </summary>
		public bool LevelComplete()
		{
			foreach (AttackWave wave in Waves)
			{
				if (!wave.WaveDestroyed())
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns the first non-zero wave score. A hit that does not kill also gives 0, so later
		/// waves are still tested against the same missile.
		/// </summary>
		public int CheckForHitScore(MissileSprite missile)
		{
			int hitScore = 0;
			foreach (AttackWave wave in Waves)
			{
				hitScore = wave.CheckForHitScore(missile);
				if (hitScore != 0)
				{
					return hitScore;
				}
			}
			return hitScore;
		}

		/// <summary>
		/// Stops at the first wave that reports a collision, so one call damages the ship at most
		/// once.
		/// </summary>
		public bool CheckForShipCollide(ShipSprite ship)
		{
			foreach (AttackWave wave in Waves)
			{
				if (wave.CheckForShipCollide(ship))
				{
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Two sprites worth 10 each, with a pause of 20 per sprite; spriteBitmaps needs at least
		/// one entry.
		/// </summary>
		public static GameLevel Level01(ArrayList spriteBitmaps, Bitmap explodeBitmap, Sound hitSound, Sound explodeSound, Rectangle boundingRectangle)
		{
			GameLevel attackLevel = new GameLevel();

			attackLevel.Waves.Add(AttackWave.ClockSquareDance(2, 10, 20, spriteBitmaps[0] as Bitmap, explodeBitmap, hitSound, explodeSound, boundingRectangle));

			return attackLevel;
		}

		/// <summary>
		/// Unlike the other levels, this takes a single bitmap; the boss is worth 1000.
		/// </summary>
		public static GameLevel LevelNastyBoss(Bitmap spriteBitmap, Bitmap explodeBitmap, Sound hitSound, Sound explodeSound, Rectangle boundingRectangle)
		{
			GameLevel attackLevel = new GameLevel();

			attackLevel.Waves.Add(AttackWave.NastyBoss(1000, spriteBitmap, explodeBitmap, hitSound, explodeSound, boundingRectangle));

			return attackLevel;
		}

		public static GameLevel Level02(ArrayList spriteBitmaps, Bitmap explodeBitmap, Sound hitSound, Sound explodeSound, Rectangle boundingRectangle)
		{
			GameLevel attackLevel = new GameLevel();

			attackLevel.Waves.Add(AttackWave.AntiClockSquareDance(3, 10, 20, spriteBitmaps[0] as Bitmap, explodeBitmap, hitSound, explodeSound, boundingRectangle));

			return attackLevel;
		}

		
		/// <summary>
		/// Two waves at once, so spriteBitmaps must hold at least three bitmaps; the homers use
		/// entry 2 and a longer gap of 40.
		/// </summary>
		public static GameLevel Level03(ArrayList spriteBitmaps, Bitmap explodeBitmap, Sound hitSound, Sound explodeSound, Rectangle boundingRectangle)
		{
			GameLevel attackLevel = new GameLevel();

			attackLevel.Waves.Add(AttackWave.AntiClockSquareDanceMobAttack(4, 10, 20, spriteBitmaps[0] as Bitmap, explodeBitmap, hitSound, explodeSound, boundingRectangle));
			attackLevel.Waves.Add(AttackWave.NastyHomers(3, 10, 40, spriteBitmaps[2] as Bitmap, explodeBitmap, hitSound, explodeSound, boundingRectangle));

			return attackLevel;
		}

		/// <summary>
		/// Levels 04 to 06 all use bitmap 1, for dive bombers with 3, 4 and 5 sprites.
		/// </summary>
		public static GameLevel Level04(ArrayList spriteBitmaps, Bitmap explodeBitmap, Sound hitSound, Sound explodeSound, Rectangle boundingRectangle)
		{
			GameLevel attackLevel = new GameLevel();

			attackLevel.Waves.Add(AttackWave.DiveBombLeftLow(3, 10, 20, spriteBitmaps[1] as Bitmap, explodeBitmap, hitSound, explodeSound, boundingRectangle));

			return attackLevel;
		}

		public static GameLevel Level05(ArrayList spriteBitmaps, Bitmap explodeBitmap, Sound hitSound, Sound explodeSound, Rectangle boundingRectangle)
		{
			GameLevel attackLevel = new GameLevel();

			attackLevel.Waves.Add(AttackWave.DiveBombRightLow(4, 10, 20, spriteBitmaps[1] as Bitmap, explodeBitmap, hitSound, explodeSound, boundingRectangle));

			return attackLevel;
		}

		public static GameLevel Level06(ArrayList spriteBitmaps, Bitmap explodeBitmap, Sound hitSound, Sound explodeSound, Rectangle boundingRectangle)
		{
			GameLevel attackLevel = new GameLevel();

			attackLevel.Waves.Add(AttackWave.DiveBombFlat(5, 10, 20, spriteBitmaps[1] as Bitmap, explodeBitmap, hitSound, explodeSound, boundingRectangle));

			return attackLevel;
		}

	}
}
