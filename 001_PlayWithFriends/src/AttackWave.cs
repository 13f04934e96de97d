/*
 * Builds groups of alien sprites that share one score value and one list of script steps, and
 * reports whether a missile or the ship has struck any of them. Each static factory creates the
 * sprites and calls setStatics to scale the playfield from the first sprite and the bounding
 * rectangle. It then gives every sprite a start step and start position, appends the shared
 * movement script, and calls ResetWave last so each sprite starts fresh and points back at its
 * wave. Xf, Yf and the sprite size are static, so they hold whatever the most recent setStatics
 * call stored.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using ImageProcess;

namespace PlayWithFriends
{
	public class AttackWave
	{
		/// <summary>
		/// Every sprite in the wave walks this one list, each starting from its own
		/// ResetSpriteScriptStep, so the order of insertion is the order of play.
		/// </summary>
		public ArrayList ScriptItems = new ArrayList();
		public ArrayList Sprites = new ArrayList();
		/// <summary>
		/// The constructors set this to the number of sprites they add; ResetWave loops up to it
		/// rather than over Sprites.
		/// </summary>
		public int NoOfSprites;
		/// <summary>
		/// Points CheckForHitScore returns for each kill, the same for every sprite in the wave.
		/// </summary>
		public int SpriteValue;

		/// <summary>
		/// Xf and Yf are one hundredth of the free width and height (bounding size minus sprite
		/// size), so scripts can give distances as hundredths of the playfield; being static, they
		/// are shared by all waves.
		/// </summary>
		static float Xf;
		static float Yf;
		static int spriteWidth;
		static int spriteHeight;

		/// <summary>
		/// Adds one pause of spriteGap per sprite at the head of the script. Factories call this
		/// before appending anything else, so that pause i sits at ScriptItems[i] and sprite i
		/// starting there has N - i pause steps before the first shared step.
		/// </summary>
		public static void BuildIntroList(AttackWave moves, int noOfSprites, int spriteGap)
		{
			for (int i = 0; i < noOfSprites; i++)
			{
				moves.ScriptItems.Add(new SpriteScriptStepPause(spriteGap));
			}
		}

		/// <summary>
		/// Builds a wave of inNoOfSprites animated aliens that all share the same bitmaps, sounds
		/// and bounds; the script stays empty until a factory fills it.
		/// </summary>
		public AttackWave(int inNoOfSprites, int inSpriteValue, Bitmap bitmap, Bitmap explodeBitmap, Sound hitSound, Sound explodeSound, Rectangle boundingRectangle)
		{
			NoOfSprites = inNoOfSprites;
			SpriteValue = inSpriteValue;

			for (int i = 0; i < NoOfSprites; i++)
			{
				Sprites.Add(new AnimatedAlienSprite(bitmap, explodeBitmap, hitSound, explodeSound, boundingRectangle));
			}
		}

		/// <summary>
		/// Builds a one-sprite wave around a single still image; NastyBoss uses it.
		/// </summary>
		public AttackWave(int inSpriteValue, Bitmap bitmap, Bitmap explodeBitmap, Sound hitSound, Sound explodeSound, Rectangle boundingRectangle)
		{
			NoOfSprites = 1;
			SpriteValue = inSpriteValue;

			Sprites.Add(new ImageAlienSprite(bitmap, explodeBitmap, hitSound, explodeSound, boundingRectangle));
		}

		/// <summary>
		/// Tests the missile against visible aliens in list order and acts on the first overlap
		/// only. If HitHasKilled(MissilePower) reports a kill, it returns the wave's SpriteValue
		/// and leaves the missile state alone. If the alien survives, it puts the missile back to
		/// loaded and returns 0, so 0 means either a miss or a hit that did not kill.
		/// </summary>
		public int CheckForHitScore(MissileSprite missile)
		{
			foreach (AlienSprite sprite in Sprites)
			{
				if (sprite.State == AlienSpriteStates.visible)
				{
					if (missile.SpriteRectangle.IntersectsWith(sprite.SpriteRectangle))
					{
						if (sprite.HitHasKilled(missile.MissilePower))
						{
							return SpriteValue;
						}
						else
						{
							missile.State = MissileSpriteStates.loaded;
							return 0;
						}
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// On the first visible alien that overlaps the ship, deals 1 damage to the ship and 50 to
		/// the alien and returns true; the HitHasKilled results are not used here.
		/// </summary>
		public bool CheckForShipCollide(ShipSprite ship)
		{
			foreach (AlienSprite sprite in Sprites)
			{
				if (sprite.State == AlienSpriteStates.visible)
				{
					if (ship.SpriteRectangle.IntersectsWith(sprite.SpriteRectangle))
					{
						ship.HitHasKilled(1);
						sprite.HitHasKilled(50);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Factories call this last, once the script and every sprite's reset step and position are
		/// in place; it also links each sprite back to this wave through CurrentAttackWave.
		/// </summary>
		public void ResetWave()
		{
			for (int i = 0; i < NoOfSprites; i++)
			{
				ScriptedSprite sprite = Sprites[i] as ScriptedSprite;
				sprite.Reset();
				sprite.CurrentAttackWave = this;
			}
		}
	  
		/// <summary>
		/// Returns true once no sprite reports IsAlive; a wave with no sprites counts as destroyed.
		/// </summary>
		public bool WaveDestroyed()
		{
			foreach (ScriptedSprite sprite in Sprites)
			{
				if (sprite.IsAlive)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Must run before any script step that uses Xf, Yf, spriteWidth or spriteHeight is built.
		/// Example: a 640 by 480 rectangle and a 40 by 40 sprite give Xf = 600 / 100 = 6 and Yf =
		/// 440 / 100 = 4.4. The float cast keeps the fraction that integer division would drop.
		/// </summary>
		public static void setStatics(Rectangle rect, ScriptedSprite sprite)
		{
			spriteWidth = sprite.SpriteRectangle.Width;
			spriteHeight = sprite.SpriteRectangle.Height;

			Xf = (float)(rect.Width - spriteWidth) /  100;
			Yf = (float)(rect.Height - spriteHeight) /  100;
			
		}

		
		/// <summary>
		/// Sprites start from staggered intro pauses at (-100, -100) and make one short diagonal
		/// move. They then circle right, down, left and up endlessly through the restart label and
		/// goto. Each side uses a multiplier of 2 with a count of 50, and 2 × 50 = 100 hundredths,
		/// the full free width or height.
		/// </summary>
		public static AttackWave ClockSquareDance(int noOfSprites, int spriteValue, int spriteGap, Bitmap bitmap, Bitmap explodeBitmap, Sound hitSound, Sound explodeSound, Rectangle boundingRectangle)
		{
			AttackWave attackWave = new AttackWave(noOfSprites, spriteValue, bitmap, explodeBitmap, hitSound, explodeSound, boundingRectangle);
			// Sprites[0] supplies the size, so the wave needs at least one sprite; on an empty
			// ArrayList the indexer throws here.
			setStatics(boundingRectangle, attackWave.Sprites[0] as ScriptedSprite);

			BuildIntroList(attackWave, attackWave.NoOfSprites, spriteGap);			  
			int index = 0;
			foreach (ScriptedSprite sprite in attackWave.Sprites)
			{
				// Sprite i restarts at the i-th intro pause; this indexing works only because
				// BuildIntroList has just filled items 0 to N - 1.
				sprite.ResetSpriteScriptStep = attackWave.ScriptItems[index] as SpriteScriptStep;
				sprite.ResetSpritePositionX = -100;
				sprite.ResetSpritePositionY = -100;
				index++;
			}

			// The shared script starts here, after all the intro pauses.
			attackWave.ScriptItems.Add(new SpriteScriptStepSetVisible(true));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(2 , 2, 50));
			attackWave.ScriptItems.Add(new SpriteScriptStepLabel ("restart") );
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(2 * Xf, 0, 50));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(0, 2 * Yf, 50));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(-2 * Xf, 0, 50));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(0, -2 * Yf, 50));
			attackWave.ScriptItems.Add(new SpriteScriptStepGoto("restart"));
			
			attackWave.ResetWave();
			return attackWave;
		}

		
		/// <summary>
		/// Uses the same entry and square as ClockSquareDance, but flies only one lap with no loop.
		/// It then runs a chase step, a diagonal move back by the full free width and height, and a
		/// stop.
		/// </summary>
		public static AttackWave ClockSquareDanceAttack(int noOfSprites, int spriteValue, int spriteGap, Bitmap bitmap, Bitmap explodeBitmap, Sound hitSound, Sound explodeSound, Rectangle boundingRectangle)
		{
			AttackWave attackWave = new AttackWave(noOfSprites, spriteValue, bitmap, explodeBitmap, hitSound, explodeSound, boundingRectangle);
			setStatics(boundingRectangle, attackWave.Sprites[0] as ScriptedSprite);

			BuildIntroList(attackWave, attackWave.NoOfSprites, spriteGap);			  
			int index = 0;
			foreach (ScriptedSprite sprite in attackWave.Sprites)
			{
				sprite.ResetSpriteScriptStep = attackWave.ScriptItems[index] as SpriteScriptStep;
				sprite.ResetSpritePositionX = -100;
				sprite.ResetSpritePositionY = -100;
				index++;
			}

			attackWave.ScriptItems.Add(new SpriteScriptStepSetVisible(true));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(2 , 2, 50));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(2 * Xf, 0, 50));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(0, 2 * Yf, 50));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(-2 * Xf, 0, 50));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(0, -2 * Yf, 50));
			attackWave.ScriptItems.Add(new SpriteScriptStepChase (2, 150));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(-2 * Xf, -2 * Yf, 50));
			attackWave.ScriptItems.Add(new SppriteScriptStepStop());
			
			attackWave.ResetWave();
			return attackWave;
		}



		/// <summary>
		/// Mirror of ClockSquareDance: sprites start two free widths right and one free height up,
		/// dive diagonally, then circle left, down, right and up endlessly. With Xf = 6 and Yf =
		/// 4.4 the start is (1200, -440).
		/// </summary>
		public static AttackWave AntiClockSquareDance(int noOfSprites, int spriteValue, int spriteGap, Bitmap bitmap, Bitmap explodeBitmap, Sound hitSound, Sound explodeSound, Rectangle boundingRectangle)
		{
			AttackWave attackWave = new AttackWave(noOfSprites, spriteValue, bitmap, explodeBitmap, hitSound, explodeSound, boundingRectangle);
			setStatics(boundingRectangle, attackWave.Sprites[0] as ScriptedSprite);

			BuildIntroList(attackWave, attackWave.NoOfSprites, spriteGap);			  
			int index = 0;
			foreach (ScriptedSprite sprite in attackWave.Sprites)
			{
				sprite.ResetSpriteScriptStep = attackWave.ScriptItems[index] as SpriteScriptStep;
				sprite.ResetSpritePositionX = (int)(200 * Xf);
				sprite.ResetSpritePositionY = (int)(-100 * Yf);
				index++;
			}

			attackWave.ScriptItems.Add(new SpriteScriptStepSetVisible(true));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(-2 *  Xf, 2 * Yf, 50));
			attackWave.ScriptItems.Add(new SpriteScriptStepLabel ("restart") );
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(-2 *  Xf, 0, 50));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(0, 2 * Yf, 50));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(2 * Xf, 0, 50));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(0, -2 * Yf, 50));
			attackWave.ScriptItems.Add(new SpriteScriptStepGoto("restart"));
			
			attackWave.ResetWave();
			return attackWave;
		}
		
		/// <summary>
		/// Flies one lap the ClockSquareDance way round, with the last side shortened to a count of
		/// 20. It then runs an everyone-here step, four chase steps, the diagonal exit and a stop.
		/// </summary>
		public static AttackWave AntiClockSquareDanceMobAttack(int noOfSprites, int spriteValue, int spriteGap, Bitmap bitmap, Bitmap explodeBitmap, Sound hitSound, Sound explodeSound, Rectangle boundingRectangle)
		{
			AttackWave attackWave = new AttackWave(noOfSprites, spriteValue, bitmap, explodeBitmap, hitSound, explodeSound, boundingRectangle);
			setStatics(boundingRectangle, attackWave.Sprites[0] as ScriptedSprite);

			BuildIntroList(attackWave, attackWave.NoOfSprites, spriteGap);			  
			int index = 0;
			foreach (ScriptedSprite sprite in attackWave.Sprites)
			{
				sprite.ResetSpriteScriptStep = attackWave.ScriptItems[index] as SpriteScriptStep;
				sprite.ResetSpritePositionX = (int)(200 * Xf);
				sprite.ResetSpritePositionY = (int)(-100 * Yf);
				index++;
			}

			attackWave.ScriptItems.Add(new SpriteScriptStepSetVisible(true));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(-2 *  Xf, 2 * Yf, 50));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(-2 *  Xf, 0, 50));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(0, 2 * Yf, 50));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(2 * Xf, 0, 50));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(0, -2 * Yf, 20));
			attackWave.ScriptItems.Add(new SppriteScriptStepEveryoneHere ());
			attackWave.ScriptItems.Add(new SpriteScriptStepChase (1, 10));
			attackWave.ScriptItems.Add(new SpriteScriptStepChase (2, 20));
			attackWave.ScriptItems.Add(new SpriteScriptStepChase (3, 20));
			attackWave.ScriptItems.Add(new SpriteScriptStepChase (4, 30));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(-2 *  Xf, -2 * Yf, 50));
			attackWave.ScriptItems.Add(new SppriteScriptStepStop() );
			
			attackWave.ResetWave();
			return attackWave;
		}
		
		/// <summary>
		/// All sprites start together at the SetVisible step with no intro pauses, in a row at y =
		/// -spriteHeight spaced across the free width. They then drop 4 Yf × 25 = 100 Yf and stop.
		/// </summary>
		public static AttackWave DiveBombFlat(int noOfSprites, int spriteValue, int spriteGap, Bitmap bitmap, Bitmap explodeBitmap, Sound hitSound, Sound explodeSound, Rectangle boundingRectangle)
		{
			AttackWave attackWave = new AttackWave(noOfSprites, spriteValue, bitmap, explodeBitmap, hitSound, explodeSound, boundingRectangle);
			setStatics(boundingRectangle, attackWave.Sprites[0] as ScriptedSprite);
			int index = 0;
			// (float)100 / N gives each sprite's share of 100 hundredths, which Xf scales to
			// pixels. Example: 5 sprites, Xf = 6 and a 40-wide sprite give spriteSpace = 120 and
			// start x of 20, 140, 260, 380 and 500; spriteWidth / 2 is integer division.
			float spriteSpace = (float)100 / attackWave.NoOfSprites * Xf;

			// The script is built before the sprite loop here because every sprite's reset step is
			// ScriptItems[0].
			attackWave.ScriptItems.Add(new SpriteScriptStepSetVisible(true));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(0, 4 * Yf, 25));
			attackWave.ScriptItems.Add(new SppriteScriptStepStop() );

			foreach (ScriptedSprite sprite in attackWave.Sprites)
			{
				sprite.ResetSpriteScriptStep = attackWave.ScriptItems[0] as SpriteScriptStep;
				sprite.ResetSpritePositionX = (int)(index * spriteSpace + spriteWidth / 2);
				sprite.ResetSpritePositionY = -spriteHeight;
				index++;
			}
						
			attackWave.ResetWave();
			return attackWave;
		}
		
		/// <summary>
		/// Works like DiveBombFlat, but the drop lasts 50 counts, 200 Yf in all, and the start
		/// heights step down from left to right.
		/// </summary>
		public static AttackWave DiveBombLeftLow(int noOfSprites, int spriteValue, int spriteGap, Bitmap bitmap, Bitmap explodeBitmap, Sound hitSound, Sound explodeSound, Rectangle boundingRectangle)
		{
			AttackWave attackWave = new AttackWave(noOfSprites, spriteValue, bitmap, explodeBitmap, hitSound, explodeSound, boundingRectangle);
			setStatics(boundingRectangle, attackWave.Sprites[0] as ScriptedSprite);
			int index = 0;
			float spriteSpace = (float)100 / attackWave.NoOfSprites * Xf;

			attackWave.ScriptItems.Add(new SpriteScriptStepSetVisible(true));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(0, 4 * Yf, 50));
			attackWave.ScriptItems.Add(new SppriteScriptStepStop() );

			foreach (ScriptedSprite sprite in attackWave.Sprites)
			{
				sprite.ResetSpriteScriptStep = attackWave.ScriptItems[0] as SpriteScriptStep;
				sprite.ResetSpritePositionX = (int)(index * spriteSpace + spriteWidth / 2);
				// Sprite 0 starts highest. Example: 3 sprites 40 high give y = -170, -130 and -90.
				sprite.ResetSpritePositionY = -50 - (attackWave.NoOfSprites - index) * spriteHeight ;
				index++;
			}
						
			attackWave.ResetWave();
			return attackWave;
		}

		/// <summary>
		/// Works like DiveBombLeftLow with the stagger reversed, so the rightmost sprite starts
		/// highest.
		/// </summary>
		public static AttackWave DiveBombRightLow(int noOfSprites, int spriteValue, int spriteGap, Bitmap bitmap, Bitmap explodeBitmap, Sound hitSound, Sound explodeSound, Rectangle boundingRectangle)
		{
			AttackWave attackWave = new AttackWave(noOfSprites, spriteValue, bitmap, explodeBitmap, hitSound, explodeSound, boundingRectangle);
			setStatics(boundingRectangle, attackWave.Sprites[0] as ScriptedSprite);
			int index = 0;
			float spriteSpace = (float)100 / attackWave.NoOfSprites * Xf;

			attackWave.ScriptItems.Add(new SpriteScriptStepSetVisible(true));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(0, 4 * Yf, 50));
			attackWave.ScriptItems.Add(new SppriteScriptStepStop() );

			foreach (ScriptedSprite sprite in attackWave.Sprites)
			{
				sprite.ResetSpriteScriptStep = attackWave.ScriptItems[0] as SpriteScriptStep;
				sprite.ResetSpritePositionX = (int)(index * spriteSpace + spriteWidth / 2);
				// Example: 4 sprites 40 high give y = -50, -90, -130 and -170.
				sprite.ResetSpritePositionY = -50 - index * spriteHeight ;
				index++;
			}
						
			attackWave.ResetWave();
			return attackWave;
		}

		/// <summary>
		/// Sprites start from staggered intro pauses at (50, -50) and drift down briefly. They then
		/// run four chase steps before the diagonal exit and a stop.
		/// </summary>
		public static AttackWave NastyHomers(int noOfSprites, int spriteValue, int spriteGap, Bitmap bitmap, Bitmap explodeBitmap, Sound hitSound, Sound explodeSound, Rectangle boundingRectangle)
		{
			AttackWave attackWave = new AttackWave(noOfSprites, spriteValue, bitmap, explodeBitmap, hitSound, explodeSound, boundingRectangle);
			setStatics(boundingRectangle, attackWave.Sprites[0] as ScriptedSprite);

			BuildIntroList(attackWave, attackWave.NoOfSprites, spriteGap);			  
			int index = 0;
			foreach (ScriptedSprite sprite in attackWave.Sprites)
			{
				sprite.ResetSpriteScriptStep = attackWave.ScriptItems[index] as SpriteScriptStep;
				sprite.ResetSpritePositionX = 50;
				sprite.ResetSpritePositionY = -50;
				index++;
			}

			attackWave.ScriptItems.Add(new SpriteScriptStepSetVisible(true));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(0 , 2, 25));
			attackWave.ScriptItems.Add(new SpriteScriptStepChase (1, 10));
			attackWave.ScriptItems.Add(new SpriteScriptStepChase (2, 20));
			attackWave.ScriptItems.Add(new SpriteScriptStepChase (3, 20));
			attackWave.ScriptItems.Add(new SpriteScriptStepChase (4, 30));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(-2 *  Xf, -2 * Yf, 50));
			attackWave.ScriptItems.Add(new SppriteScriptStepStop() );

			attackWave.ResetWave();
			return attackWave;
		}

		/// <summary>
		/// The boss script places it at (0, -height), shows it, and runs four chase steps with
		/// counts 10, 20, 200 and 10 before the exit. There is no intro pause, so a reset restarts
		/// at the placement step.
		/// </summary>
		public static AttackWave NastyBoss(int spriteValue, Bitmap bitmap, Bitmap explodeBitmap, Sound hitSound, Sound explodeSound, Rectangle boundingRectangle)
		{
			AttackWave attackWave = new AttackWave(spriteValue, bitmap, explodeBitmap, hitSound, explodeSound, boundingRectangle);
			setStatics(boundingRectangle, attackWave.Sprites[0] as ScriptedSprite);
			ScriptedSprite boss = attackWave.Sprites[0] as ScriptedSprite;

			attackWave.ScriptItems.Add(new SpriteScriptStepPlaceSprite(0, -boss.SpriteRectangle.Height));
			attackWave.ScriptItems.Add(new SpriteScriptStepSetVisible(true));
			attackWave.ScriptItems.Add(new SpriteScriptStepChase (1, 10));
			attackWave.ScriptItems.Add(new SpriteScriptStepChase (2, 20));
			attackWave.ScriptItems.Add(new SpriteScriptStepChase (3, 200));
			attackWave.ScriptItems.Add(new SpriteScriptStepChase (4, 10));
			attackWave.ScriptItems.Add(new SpriteScriptStepMove(-2 *  Xf, -2 * Yf, 50));
			attackWave.ScriptItems.Add(new SppriteScriptStepStop() );

			boss.ResetSpriteScriptStep = attackWave.ScriptItems[0] as SpriteScriptStep;
			attackWave.ResetWave();
			return attackWave;
		}

	}
}
