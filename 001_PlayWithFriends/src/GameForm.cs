using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using ImageProcess;

namespace PlayWithFriends
{
	/// <summary>
	/// The game window. Every frame is drawn onto the play field's bitmap, and painting only copies
	/// the visible part of it to the screen, so nothing flickers.
	/// </summary>
	public class GameForm : Form
	{
		public PlayField GamePlayField;
		public ShipSprite Ship;
		public MissileSprite Missile;
		public ArrayList Levels = new ArrayList();
		public GameLevel CurrentLevel;
		private int levelNo;
		public int Score;
		public int ShipSpeed = 3;
		public Timer GameTimer = new Timer();
		private ArrayList shipSprites = new ArrayList();
		private int xMove;
		private int yMove;

		public GameForm()
		{
			ClientSize = new Size(240, 320);	// the Pocket PC screen
			BackColor = Settings.BackgroundColor;
			KeyDown += new KeyEventHandler(GameForm_KeyDown);
			KeyUp += new KeyEventHandler(GameForm_KeyUp);

			Bitmap backgroundBitmap = ImageLoader.LoadBitmap(Settings.BackgroundImageFilename);
			scatterStars(backgroundBitmap);
			GamePlayField = new PlayField(backgroundBitmap, ClientRectangle);

			Bitmap explosionBitmap = ImageLoader.LoadBitmap(Settings.ExplosionImageFilename);
			Sound damageSound = new Sound(Settings.DamageSound);
			Sound destroyedSound = new Sound(Settings.DestroyedSound);
			Ship = new ShipSprite(ImageLoader.LoadBitmap(Settings.ShipImageFilename), explosionBitmap, damageSound, destroyedSound, ClientRectangle);
			Missile = new MissileSprite(new SolidBrush(Color.White), new Sound(Settings.ShotSound), new Rectangle(0, 0, 2, 6), ClientRectangle);
			// The chase steps of every wave steer toward this ship.
			ScriptedSprite.ship = Ship;
			ScriptedSprite.missile = Missile;
			shipSprites.Add(Ship);
			shipSprites.Add(Missile);

			ArrayList alienBitmaps = new ArrayList();
			foreach (string filename in Settings.AlienImageFilenames)
			{
				alienBitmaps.Add(ImageLoader.LoadBitmap(filename));
			}
			Levels.Add(GameLevel.Level01(alienBitmaps, explosionBitmap, damageSound, destroyedSound, ClientRectangle));
			Levels.Add(GameLevel.Level02(alienBitmaps, explosionBitmap, damageSound, destroyedSound, ClientRectangle));
			Levels.Add(GameLevel.Level03(alienBitmaps, explosionBitmap, damageSound, destroyedSound, ClientRectangle));
			Levels.Add(GameLevel.Level04(alienBitmaps, explosionBitmap, damageSound, destroyedSound, ClientRectangle));
			Levels.Add(GameLevel.Level05(alienBitmaps, explosionBitmap, damageSound, destroyedSound, ClientRectangle));
			Levels.Add(GameLevel.Level06(alienBitmaps, explosionBitmap, damageSound, destroyedSound, ClientRectangle));
			Levels.Add(GameLevel.LevelNastyBoss(ImageLoader.LoadBitmap(Settings.BossImageFilename), explosionBitmap, damageSound, destroyedSound, ClientRectangle));

			GameTimer.Interval = 40;
			GameTimer.Tick += new EventHandler(GameTimer_Tick);
			startGame();
		}

		/// <summary>
		/// The stars are drawn onto the background before the play field keeps it as its clean copy.
		/// </summary>
		void scatterStars(Bitmap backgroundBitmap)
		{
			Random random = new Random();
			using (Graphics g = Graphics.FromImage(backgroundBitmap))
			{
				for (int i = 0; i < Settings.NoOfBackgroundStars + Settings.NoOfColoredBackgroundStars; i++)
				{
					Color starColor = Color.White;
					if (i >= Settings.NoOfBackgroundStars)
					{
						starColor = Color.FromArgb(random.Next(256), random.Next(256), random.Next(256));
					}
					g.FillRectangle(new SolidBrush(starColor), random.Next(backgroundBitmap.Width), random.Next(backgroundBitmap.Height), 2, 2);
				}
			}
		}

		void startGame()
		{
			Score = 0;
			Ship.Reset();
			Missile.Reset();
			startLevel(0);
			GameTimer.Enabled = true;
		}

		/// <summary>
		/// After the last level the numbering goes round to the first again.
		/// </summary>
		void startLevel(int inLevelNo)
		{
			levelNo = inLevelNo % Levels.Count;
			CurrentLevel = Levels[levelNo] as GameLevel;
			CurrentLevel.ResetLevel();
			GamePlayField.Clear();
			GamePlayField.GameSpriteLists.Clear();
			GamePlayField.GameSpriteLists.Add(shipSprites);
			foreach (AttackWave wave in CurrentLevel.Waves)
			{
				GamePlayField.GameSpriteLists.Add(wave.Sprites);
			}
		}

		/// <summary>
		/// One frame. Hits are tested after the play field has moved and drawn the sprites, so
		/// every SpriteRectangle is in the same place on the background bitmap.
		/// </summary>
		void GameTimer_Tick(object sender, EventArgs e)
		{
			Ship.XUpdateValue = xMove;
			Ship.YUpdateValue = yMove;
			GamePlayField.UpdateGame();
			if (Missile.State == MissileSpriteStates.flying)
			{
				Score += CurrentLevel.CheckForHitScore(Missile);
			}
			// While hit the ship glows and cannot be hit again.
			if (Ship.State == ShipSpriteStates.visible)
			{
				CurrentLevel.CheckForShipCollide(Ship);
			}
			if (CurrentLevel.LevelComplete())
			{
				startLevel(levelNo + 1);
			}
			Text = "Score " + Score;
			if (Ship.State == ShipSpriteStates.invisible)
			{
				GameTimer.Enabled = false;
				Text = "Game Over - Score " + Score;
			}
			Invalidate();
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Do Nothing to prevent base.OnPaintBackground from being called
			// so to remove background flicker on paint
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			GamePlayField.Paint(e.Graphics);
		}

		/// <summary>
		/// The arrow keys move the ship until they are let go. Enter fires from the ship's nose, or
		/// starts a new game once the game is over.
		/// </summary>
		private void GameForm_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Left:
					xMove = -ShipSpeed;
					break;
				case Keys.Right:
					xMove = ShipSpeed;
					break;
				case Keys.Up:
					yMove = -ShipSpeed;
					break;
				case Keys.Down:
					yMove = ShipSpeed;
					break;
				case Keys.Enter:
					if (GameTimer.Enabled)
					{
						Missile.Fire(Ship.X + (Ship.SpriteRectangle.Width - Missile.SpriteRectangle.Width) / 2, Ship.Y - Missile.SpriteRectangle.Height);
					}
					else
					{
						startGame();
					}
					break;
			}
		}

		private void GameForm_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
			{
				xMove = 0;
			}
			if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
			{
				yMove = 0;
			}
		}
	}
}
