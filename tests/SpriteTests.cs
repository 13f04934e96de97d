/*
 * Checks the sprites, waves, script steps and play field without a form, on bitmaps drawn in
 * memory where every frame has a colour of its own, so a drawn pixel tells which frame and row
 * were used. Sprites are stepped by calling Update or Draw by hand, and waves are built either
 * from the ClockSquareDance helper or from script steps listed in the test. ScriptedSprite.ship is
 * static, so the tests that chase set it before building their waves.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using PlayWithFriends;
using Xunit;

namespace Games.Tests
{
	/// <summary>
	/// The shooter's sprites, waves, scripts and play field, on small sheets made here.
	/// </summary>
	public class SpriteTests
	{
		/// <summary>
		/// The same size as the game form's client area, so positions match the game's.
		/// </summary>
		static readonly Rectangle Screen = new Rectangle(0, 0, 240, 320);
		/// <summary>
		/// One loaded wave shared by every sprite here; each play gets a player of its own.
		/// </summary>
		static readonly Sound Silent = new Sound(Settings.ShotSound);

		/// <summary>
		/// A sheet laid out by AnimatedBitmap's frame rule, each frame a colour of its own: red is
		/// the frame number and green the row.
		/// </summary>
		static Bitmap Sheet(int frameSize, int rows)
		{
			// Eight frames wide and one frame high per row, so AnimatedBitmap works out frameSize
			// as the frame size.
			Bitmap sheet = new Bitmap(frameSize * AnimatedBitmap.FramesPerRow, frameSize * rows);
			using (Graphics g = Graphics.FromImage(sheet))
			{
				for (int row = 0; row < rows; row++)
				{
					for (int frame = 0; frame < AnimatedBitmap.FramesPerRow; frame++)
					{
						g.FillRectangle(new SolidBrush(FrameColor(frame, row)), frame * frameSize, row * frameSize, frameSize, frameSize);
					}
				}
			}
			return sheet;
		}

		static Color FrameColor(int frame, int row)
		{
			// Frame 3 of row 1 is red 13, green 11.
			return Color.FromArgb(10 + frame, 10 + row, 0);
		}

		static AttackWave Wave(int noOfSprites)
		{
			// 24 pixel aliens with two rows and 16 pixel explosions; the hit test expects 10 to be
			// the score of a kill.
			return AttackWave.ClockSquareDance(noOfSprites, 10, 20, Sheet(24, 2), Sheet(16, 1), Silent, Silent, Screen);
		}

		static void DrawUntilExploded(BaseSprite sprite)
		{
			using (Graphics g = Graphics.FromImage(new Bitmap(240, 320)))
			{
				// FramesPerRow draws take the explosion row round once, until FrameNo wraps to 0.
				for (int frame = 0; frame < AnimatedBitmap.FramesPerRow; frame++)
				{
					sprite.Draw(g);
				}
			}
		}

		[Fact]
		public void AnimatedBitmapDrawsTheCurrentFrameAndRowAndWrapsToTheFirstFrame()
		{
			Bitmap sheet = Sheet(4, 2);
			// The sheet is 32 x 8, and frame 3 of row 1 spans x 12 to 15 and y 4 to 7, so pixel
			// 13,5 is point 1,1 inside it.
			sheet.SetPixel(4 * 3 + 1, 4 + 1, Settings.TransparentColor);
			AnimatedBitmap animated = new AnimatedBitmap(sheet);
			Assert.Equal(4, animated.FrameWidth);
			Assert.Equal(4, animated.FrameHeight);

			Bitmap target = new Bitmap(4, 4);
			using (Graphics g = Graphics.FromImage(target))
			{
				g.Clear(Color.Black);
				animated.FrameNo = 3;
				animated.RowNo = 1;
				animated.Draw(g, new Rectangle(0, 0, 4, 4));
			}
			// Drawn one to one, pixel 2,2 of the target comes from the same point of that frame.
			Assert.Equal(FrameColor(3, 1).ToArgb(), target.GetPixel(2, 2).ToArgb());
			// The transparent colour is left out.
			Assert.Equal(Color.Black.ToArgb(), target.GetPixel(1, 1).ToArgb());

			animated.FrameNo = AnimatedBitmap.FramesPerRow - 1;
			// 8 is past the last frame, so the setter makes it 0.
			animated.FrameNo++;
			Assert.Equal(0, animated.FrameNo);
		}

		[Fact]
		public void ShipMovesByItsNudgesStaysInBoundsAndExplodesOnTheThirdHit()
		{
			ShipSprite ship = new ShipSprite(Sheet(16, 3), Sheet(16, 1), Silent, Silent, Screen);
			ship.XUpdateValue = -3;
			ship.YUpdateValue = -4;
			// From 112,304, nudges of -3 and -4 give 109,300.
			ship.Update();
			Assert.Equal(109, ship.X);
			Assert.Equal(300, ship.Y);
			// The nudge lasts one frame.
			ship.Update();
			Assert.Equal(109, ship.X);
			ship.XUpdateValue = -500;
			ship.YUpdateValue = 500;
			ship.Update();
			// The edges clamp it: 0 and 304 here, and 224 and 0 next, which are 240 and 320 less
			// the 16 pixel frame.
			Assert.Equal(0, ship.X);
			Assert.Equal(304, ship.Y);
			ship.XUpdateValue = 500;
			ship.YUpdateValue = -500;
			ship.Update();
			Assert.Equal(224, ship.X);
			Assert.Equal(0, ship.Y);

			// The three rows are the whole ship and two damage rows: each hit steps down a row,
			// and the third kills.
			Assert.False(ship.HitHasKilled(1));
			Assert.Equal(ShipSpriteStates.hit, ship.State);
			Assert.Equal(1, ship.SpriteAnimatedBitmap.RowNo);
			Assert.False(ship.HitHasKilled(1));
			Assert.Equal(2, ship.SpriteAnimatedBitmap.RowNo);
			Assert.True(ship.HitHasKilled(1));
			Assert.Equal(ShipSpriteStates.exploding, ship.State);
			DrawUntilExploded(ship);
			Assert.Equal(ShipSpriteStates.invisible, ship.State);
		}

		[Fact]
		public void MissileFiresOnlyWhenLoadedAndReloadsPastTheTop()
		{
			MissileSprite missile = new MissileSprite(Brushes.White, Silent, new Rectangle(0, 0, 2, 6), Screen);
			missile.Fire(100, 12);
			Assert.Equal(MissileSpriteStates.flying, missile.State);
			// A second Fire while flying changes nothing.
			missile.Fire(50, 200);
			Assert.Equal(100, missile.X);
			Assert.Equal(12, missile.Y);
			missile.Update();
			missile.Update();
			Assert.Equal(MissileSpriteStates.flying, missile.State);
			// At the 5 pixels a frame seen in the play field test, Y goes from 12 to 7, then 2,
			// then -3, past the top, and the missile reloads.
			missile.Update();
			Assert.Equal(MissileSpriteStates.loaded, missile.State);
		}

		[Fact]
		public void MissileHitsScoreTheWaveValueOnlyOnAKill()
		{
			AttackWave wave = Wave(2);
			AlienSprite alien = wave.Sprites[1] as AlienSprite;
			alien.Visible = true;
			alien.SpriteRectangle.Location = new Point(100, 100);
			// The missile's rectangle at 110,110 lies inside the alien's frame at 100,100.
			MissileSprite missile = new MissileSprite(Brushes.White, Silent, new Rectangle(110, 110, 2, 6), Screen);

			// The state is set by hand, so the missile stays where it is.
			missile.State = MissileSpriteStates.flying;
			Assert.Equal(0, wave.CheckForHitScore(missile));
			Assert.Equal(MissileSpriteStates.loaded, missile.State);
			Assert.Equal(AlienSpriteStates.hit, alien.State);

			alien.Visible = true;
			missile.State = MissileSpriteStates.flying;
			Assert.Equal(10, wave.CheckForHitScore(missile));
			Assert.Equal(AlienSpriteStates.exploding, alien.State);
			// An exploding alien is not hit again.
			Assert.Equal(0, wave.CheckForHitScore(missile));
		}

		[Fact]
		public void CollisionDamagesTheShipAndWaveIsDestroyedOnceEverySpriteIsDead()
		{
			AttackWave wave = Wave(2);
			ShipSprite ship = new ShipSprite(Sheet(16, 3), Sheet(16, 1), Silent, Silent, Screen);
			ship.SpriteRectangle.Location = new Point(50, 50);
			AlienSprite alien = wave.Sprites[0] as AlienSprite;
			// An alien that is not yet visible does not collide.
			Assert.False(wave.CheckForShipCollide(ship));
			alien.Visible = true;
			alien.SpriteRectangle.Location = new Point(40, 40);
			Assert.True(wave.CheckForShipCollide(ship));
			Assert.Equal(ShipSpriteStates.hit, ship.State);
			Assert.Equal(AlienSpriteStates.exploding, alien.State);

			DrawUntilExploded(alien);
			Assert.False(alien.IsAlive);
			Assert.False(wave.WaveDestroyed());
			// The stop step kills the second sprite, which was never shown; only then is every
			// sprite dead.
			new SppriteScriptStepStop().Command(wave.Sprites[1] as ScriptedSprite);
			Assert.True(wave.WaveDestroyed());
			wave.ResetWave();
			Assert.False(wave.WaveDestroyed());
		}

		[Fact]
		public void ScriptStepsPauseMoveLoopAndStop()
		{
			AttackWave wave = new AttackWave(2, 10, Sheet(24, 2), Sheet(16, 1), Silent, Silent, Screen);
			wave.ScriptItems.Add(new SpriteScriptStepPause(2));
			wave.ScriptItems.Add(new SpriteScriptStepSetVisible(true));
			wave.ScriptItems.Add(new SpriteScriptStepLabel("loop"));
			wave.ScriptItems.Add(new SpriteScriptStepMove(2.5f, 0, 3));
			wave.ScriptItems.Add(new SpriteScriptStepGoto("loop"));
			wave.ScriptItems.Add(new SpriteScriptStepGoto("nowhere"));
			wave.ScriptItems.Add(new SppriteScriptStepStop());
			ScriptedSprite sprite = wave.Sprites[0] as ScriptedSprite;
			sprite.ResetSpriteScriptStep = wave.ScriptItems[0] as SpriteScriptStep;
			sprite.ResetSpritePositionX = 10;
			// ResetWave puts each sprite on its reset step at its reset X.
			wave.ResetWave();

			// A pause of 2 holds the sprite on its step for three updates.
			for (int frame = 0; frame < 3; frame++)
			{
				Assert.Same(wave.ScriptItems[0], sprite.CurrentSpriteSciptStep);
				sprite.Update();
			}
			sprite.Update();
			Assert.True(sprite.Visible);
			sprite.Update();
			Assert.Same(wave.ScriptItems[3], sprite.CurrentSpriteSciptStep);
			// Moves of 2.5 from 10 give 12.5, 15 and 17.5, kept as whole pixels 12, 15 and 17; the
			// fourth update does not move and passes on to the goto.
			int[] xs = { 12, 15, 17, 17 };
			foreach (int x in xs)
			{
				sprite.Update();
				Assert.Equal(x, sprite.X);
			}
			Assert.Same(wave.ScriptItems[4], sprite.CurrentSpriteSciptStep);
			sprite.Update();
			// The goto lands on the label, so the next update runs the move again.
			Assert.Same(wave.ScriptItems[2], sprite.CurrentSpriteSciptStep);

			// A goto with no label goes on to the next step, and the stop step kills the sprite.
			sprite.CurrentSpriteSciptStep = wave.ScriptItems[5] as SpriteScriptStep;
			sprite.Update();
			sprite.Update();
			Assert.False(sprite.IsAlive);
			Assert.Same(wave.ScriptItems[6], sprite.CurrentSpriteSciptStep);

			// Sprites that share a move-to step from different places each reach its destination.
			wave.ScriptItems.Clear();
			wave.ScriptItems.Add(new SpriteScriptStepMoveTo(100, 40, 4));
			ScriptedSprite other = wave.Sprites[1] as ScriptedSprite;
			// The sprites share one step object but start from X 10 and 50.
			other.ResetSpriteScriptStep = sprite.ResetSpriteScriptStep = wave.ScriptItems[0] as SpriteScriptStep;
			other.ResetSpritePositionX = 50;
			wave.ResetWave();
			foreach (ScriptedSprite s in wave.Sprites)
			{
				s.Visible = true;
			}
			for (int frame = 0; frame < 4; frame++)
			{
				sprite.Update();
				other.Update();
			}
			Assert.Equal(new Point(100, 40), new Point(sprite.X, sprite.Y));
			Assert.Equal(new Point(100, 40), new Point(other.X, other.Y));
		}

		[Fact]
		public void ChaseStepsHeadForTheShipAndEveryoneHereMovesTheWholeWave()
		{
			ScriptedSprite.ship = new ShipSprite(Sheet(16, 3), Sheet(16, 1), Silent, Silent, Screen);
			AttackWave wave = new AttackWave(2, 10, Sheet(24, 2), Sheet(16, 1), Silent, Silent, Screen);
			wave.ScriptItems.Add(new SppriteScriptStepEveryoneHere());
			wave.ScriptItems.Add(new SpriteScriptStepChase(2, 5));
			foreach (ScriptedSprite s in wave.Sprites)
			{
				s.ResetSpriteScriptStep = wave.ScriptItems[0] as SpriteScriptStep;
				s.ResetSpritePositionX = 200;
			}
			wave.ResetWave();
			ScriptedSprite first = wave.Sprites[0] as ScriptedSprite;
			ScriptedSprite second = wave.Sprites[1] as ScriptedSprite;
			first.Update();
			// One sprite reaching the sync step moves every sprite in the wave past it.
			Assert.Same(wave.ScriptItems[1], second.CurrentSpriteSciptStep);

			// Chasing waits for the sprite to be visible.
			first.Update();
			Assert.Equal(200, first.X);
			first.Visible = true;
			first.Update();
			// The ship at 112,304 is left of and below the sprite, so one chase step moves it 2
			// pixels on each axis.
			Assert.Equal(198, first.X);
			Assert.Equal(2, first.Y);
		}

		[Fact]
		public void AMobLeftAloneChasesTheShipTogetherThenLeavesAndItsWaveEnds()
		{
			ScriptedSprite.ship = new ShipSprite(Sheet(16, 3), Sheet(16, 1), Silent, Silent, Screen);
			AttackWave wave = AttackWave.AntiClockSquareDanceMobAttack(4, 10, 20, Sheet(24, 2), Sheet(16, 1), Silent, Silent, Screen);
			// The sprites still part way through a move when the first reaches the sync step
			// start the chase afresh, so every chase ends.
			for (int frame = 0; frame < 1000 && !wave.WaveDestroyed(); frame++)
			{
				foreach (ScriptedSprite sprite in wave.Sprites)
				{
					sprite.Update();
				}
			}
			// The cap of 1000 frames turns a chase that never ends into a failure rather than a
			// hung test.
			Assert.True(wave.WaveDestroyed());
		}

		[Fact]
		public void PlayFieldDrawsSpritesAtTheirPositionPlusTheOffsetAndWrapsToTheBottom()
		{
			Bitmap background = new Bitmap(240, 640);
			using (Graphics g = Graphics.FromImage(background))
			{
				g.Clear(Color.Black);
			}
			PlayField field = new PlayField(background, Screen);
			// The view starts at the bottom of the 640 row background: 640 - 320.
			Assert.Equal(320, field.YOffset);
			MissileSprite missile = new MissileSprite(Brushes.White, Silent, new Rectangle(0, 0, 2, 6), Screen);
			missile.Fire(100, 200);
			ArrayList sprites = new ArrayList();
			sprites.Add(missile);
			field.GameSpriteLists.Add(sprites);

			field.UpdateGame();
			Assert.Equal(319, field.YOffset);
			// The missile moves from 200 to 195 and is drawn at that Y plus the new offset of 319.
			Assert.Equal(new Rectangle(100, 195 + 319, 2, 6), missile.SpriteRectangle);
			Assert.Equal(Color.White.ToArgb(), field.BackgroundBitmap.GetPixel(100, 195 + 319).ToArgb());
			field.UpdateGame();
			// The old place is cleaned before the sprite is drawn at its new one.
			Assert.Equal(Color.Black.ToArgb(), field.BackgroundBitmap.GetPixel(100, 200 + 318).ToArgb());
			Assert.Equal(Color.White.ToArgb(), field.BackgroundBitmap.GetPixel(100, 190 + 318).ToArgb());

			for (int frame = 0; frame < 317; frame++)
			{
				field.UpdateGame();
			}
			// The offset falls by one each frame, and these 317 frames take it to 1.
			Assert.Equal(1, field.YOffset);
			field.UpdateGame();
			// From 1 the next frame goes back to 320 rather than 0, and the source rectangle
			// follows.
			Assert.Equal(320, field.YOffset);
			Assert.Equal(320, field.SourceRectangle.Y);
		}

		[Fact]
		public void OneSoundPlayedManyTimesAtOnceLeavesNoThreadPlaying()
		{
			for (int play = 0; play < 1000; play++)
			{
				// Each play makes a new SoundPlayer, so all of them can be running at once.
				Silent.Play();
			}
			// A sound that never ends keeps its thread spinning, and the test host's cores busy.
			TimeSpan used = Process.GetCurrentProcess().TotalProcessorTime;
			Thread.Sleep(1000);
			// Less than half a second of processor time in one second of waiting.
			Assert.True(Process.GetCurrentProcess().TotalProcessorTime - used < TimeSpan.FromMilliseconds(500));
		}
	}
}
