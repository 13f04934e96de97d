/*
 * Drives a real GameForm through reflection: keys go in through the protected Control key methods,
 * which raise the KeyDown and KeyUp events the form handles, and each frame is a direct call to
 * the private timer handler, so no timer or message loop has to run. Each test builds its own
 * form, which points ScriptedSprite's static ship and missile at its own. The expected positions
 * follow the form's arithmetic: the ship starts at 112,304, and the missile's offset of 7 shows
 * the ship's sprite is 16 pixels wide.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using PlayWithFriends;
using Xunit;

namespace Games.Tests
{
	/// <summary>
	/// The shooter as the player has it: keys go in through the form, and each tick is a frame.
	/// </summary>
	public class GameFormTests
	{
		/// <summary>
		/// NonPublic is needed because GameTimer_Tick is private and OnKeyDown and OnKeyUp are
		/// protected.
		/// </summary>
		const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		static void Tick(GameForm form, int frames)
		{
			for (int frame = 0; frame < frames; frame++)
			{
				// The handler reads neither argument, so the form itself serves as the sender.
				form.GetType().GetMethod("GameTimer_Tick", Members).Invoke(form, new object[] { form, EventArgs.Empty });
			}
		}

		static void Key(GameForm form, string handler, Keys key)
		{
			// Looked up on Control, which declares OnKeyDown and OnKeyUp.
			typeof(Control).GetMethod(handler, Members).Invoke(form, new object[] { new KeyEventArgs(key) });
		}

		/// <summary>
		/// Puts a live alien of the level being played in front of the ship, as the play field
		/// will place it on the next frame.
		/// </summary>
		static AlienSprite AlienAt(GameForm form, int wave, int sprite, int x, int y)
		{
			AlienSprite alien = (form.CurrentLevel.Waves[wave] as AttackWave).Sprites[sprite] as AlienSprite;
			alien.Visible = true;
			// The tests count on the alien staying at these X and Y, so its script step is
			// cleared.
			alien.CurrentSpriteSciptStep = null;
			alien.X = x;
			alien.Y = y;
			return alien;
		}

		[Fact]
		public void TheGameStartsAtOnceWithTheShipAtTheBottomAndTheFirstLevelFlying()
		{
			using (GameForm form = new GameForm())
			{
				Assert.Equal(240, form.ClientSize.Width);
				Assert.Equal(320, form.ClientSize.Height);
				Assert.True(form.GameTimer.Enabled);
				// 112 and 304 centre a 16 pixel ship on the bottom of the 240 x 320 screen: (240 -
				// 16) / 2 and 320 - 16.
				Assert.Equal(112, form.Ship.X);
				Assert.Equal(304, form.Ship.Y);
				Assert.Same(form.Levels[0], form.CurrentLevel);
				Assert.Equal(7, form.Levels.Count);
				// The ship and missile list plus one list per wave, so the first level has one
				// wave.
				Assert.Equal(2, form.GamePlayField.GameSpriteLists.Count);

				int yOffset = form.GamePlayField.YOffset;
				ScriptedSprite alien = (form.CurrentLevel.Waves[0] as AttackWave).Sprites[0] as ScriptedSprite;
				Tick(form, 50);
				// The play field scrolls one row per frame.
				Assert.Equal(yOffset - 50, form.GamePlayField.YOffset);
				Assert.True(alien.Visible);
				Assert.True(alien.X > -100);
				Assert.Equal("Score 0", form.Text);
			}
		}

		[Fact]
		public void HeldArrowKeysMoveTheShipWhichStaysOnScreen()
		{
			using (GameForm form = new GameForm())
			{
				Key(form, "OnKeyDown", Keys.Left);
				Key(form, "OnKeyDown", Keys.Up);
				Tick(form, 2);
				// Each tick copies xMove and yMove into the ship, so two frames at ShipSpeed 3
				// move it 6 pixels each way.
				Assert.Equal(112 - 2 * form.ShipSpeed, form.Ship.X);
				Assert.Equal(304 - 2 * form.ShipSpeed, form.Ship.Y);
				Key(form, "OnKeyUp", Keys.Left);
				Key(form, "OnKeyUp", Keys.Up);
				// Letting go zeroes the move, so this frame leaves the ship where it was.
				Tick(form, 1);
				Assert.Equal(112 - 2 * form.ShipSpeed, form.Ship.X);

				Key(form, "OnKeyDown", Keys.Right);
				Key(form, "OnKeyDown", Keys.Down);
				Tick(form, 100);
				// The ship stops at 224, which is 240 less its width, and is back on the bottom
				// row.
				Assert.Equal(224, form.Ship.X);
				Assert.Equal(304, form.Ship.Y);
			}
		}

		[Fact]
		public void EnterFiresOneMissileFromTheShipsNose()
		{
			using (GameForm form = new GameForm())
			{
				// Enter calls Fire straight from the key handler, so the missile is flying before
				// any frame.
				Key(form, "OnKeyDown", Keys.Enter);
				Assert.Equal(MissileSpriteStates.flying, form.Missile.State);
				// The nose is 112 + (16 - 2) / 2 for the 2 pixel missile, and 304 less its 6 pixel
				// height.
				Assert.Equal(112 + 7, form.Missile.X);
				Assert.Equal(304 - 6, form.Missile.Y);
				Tick(form, 1);
				Key(form, "OnKeyDown", Keys.Enter);
				// The second Enter does not fire again while the first missile flies, so Y has
				// moved just one step.
				Assert.Equal(304 - 6 - form.Missile.MissileSpeed, form.Missile.Y);
			}
		}

		[Fact]
		public void AMissileKillScoresInTheTitleAndAHitFlashes()
		{
			using (GameForm form = new GameForm())
			{
				AlienSprite alien = AlienAt(form, 0, 0, 108, 275);
				Key(form, "OnKeyDown", Keys.Enter);
				Tick(form, 1);
				Assert.Equal(AlienSpriteStates.hit, alien.State);
				// The first hit does not kill: the missile reloads and nothing is scored.
				Assert.Equal(MissileSpriteStates.loaded, form.Missile.State);
				Tick(form, 1);
				Assert.Equal(AlienSpriteStates.visible, alien.State);

				Key(form, "OnKeyDown", Keys.Enter);
				Tick(form, 1);
				Assert.Equal(AlienSpriteStates.exploding, alien.State);
				Assert.Equal(10, form.Score);
				Assert.Equal("Score 10", form.Text);
			}
		}

		[Fact]
		public void AnAlienTouchingTheShipDamagesItOnlyWhileItIsVisible()
		{
			using (GameForm form = new GameForm())
			{
				AlienSprite first = AlienAt(form, 0, 0, 108, 296);
				Tick(form, 1);
				// At 108,296 the alien overlaps the ship; the ship shows its first damage row and
				// the alien blows up.
				Assert.Equal(ShipSpriteStates.hit, form.Ship.State);
				Assert.Equal(1, form.Ship.SpriteAnimatedBitmap.RowNo);
				Assert.Equal(AlienSpriteStates.exploding, first.State);

				AlienSprite second = AlienAt(form, 0, 1, 108, 296);
				// While the ship's state is hit the tick skips CheckForShipCollide, so the second
				// alien does no damage.
				Tick(form, 1);
				Assert.Equal(1, form.Ship.SpriteAnimatedBitmap.RowNo);
				Assert.Equal(AlienSpriteStates.visible, second.State);
			}
		}

		[Fact]
		public void ACompleteLevelClearsTheFieldAndTheNextStartsAndTheBossLeadsBackToTheFirst()
		{
			using (GameForm form = new GameForm())
			{
				for (int level = 1; level <= 7; level++)
				{
					foreach (AttackWave wave in form.CurrentLevel.Waves)
					{
						foreach (ScriptedSprite sprite in wave.Sprites)
						{
							sprite.IsAlive = false;
							sprite.CurrentSpriteSciptStep = null;
						}
					}
					Tick(form, 1);
					// startLevel takes the number modulo Levels.Count, so the pass after the boss
					// brings back Levels[0].
					Assert.Same(form.Levels[level % 7], form.CurrentLevel);
					Assert.Equal(1 + form.CurrentLevel.Waves.Count, form.GamePlayField.GameSpriteLists.Count);
				}
				// startLevel adds each wave's own Sprites list after the ship list at index 0.
				Assert.Same((form.CurrentLevel.Waves[0] as AttackWave).Sprites, form.GamePlayField.GameSpriteLists[1]);
			}
		}

		[Fact]
		public void TheGameStopsOnceTheShipHasExplodedAndEnterStartsANewOne()
		{
			using (GameForm form = new GameForm())
			{
				AlienAt(form, 0, 0, 108, 275);
				Key(form, "OnKeyDown", Keys.Enter);
				Tick(form, 1);
				Key(form, "OnKeyDown", Keys.Enter);
				Tick(form, 1);
				// Two shots have scored 10 before the ship is destroyed in one call.
				form.Ship.HitHasKilled(form.Ship.HitLimit);
				// Eight frames play the explosion row through once.
				Tick(form, AnimatedBitmap.FramesPerRow);
				Assert.Equal(ShipSpriteStates.invisible, form.Ship.State);
				Assert.False(form.GameTimer.Enabled);
				Assert.Equal("Game Over - Score 10", form.Text);

				// With the timer off, Enter calls startGame instead of firing.
				Key(form, "OnKeyDown", Keys.Enter);
				Assert.True(form.GameTimer.Enabled);
				Assert.Equal(0, form.Score);
				Assert.Same(form.Levels[0], form.CurrentLevel);
				Assert.Equal(ShipSpriteStates.visible, form.Ship.State);
				Assert.Equal(112, form.Ship.X);
			}
		}
	}
}
