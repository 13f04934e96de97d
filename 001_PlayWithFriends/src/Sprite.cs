/*
 * Covers the player ship, its single missile and the scripted alien sprites, each driven by a
 * state that Draw switches on. A hit goes through HitHasKilled, which adds power to a hit count.
 * At the limit the sprite turns exploding, and Draw then plays explosion frames until FrameNo
 * reads 0 after an increment, when the sprite turns invisible. Aliens do not move by themselves.
 * Update runs the current script step from their wave, and the static ship and missile fields let
 * those steps see the player.
 */
using System.Drawing;

namespace PlayWithFriends
{
	public class ShipSprite : BaseSprite
	{
		public AnimatedBitmap SpriteAnimatedBitmap;
		public AnimatedBitmap ExplosionAnimatedBimap;
		private ShipSpriteStates state;
		private Sound hitSound;
		private Sound explodeSound;
		private int hitCount;
		public int XUpdateValue=0;
		public int YUpdateValue=0;

		public ShipSpriteStates State
		{
			get{return state;}
			set
			{
				switch(value)
				{
					case ShipSpriteStates.exploding:
						break;
					case ShipSpriteStates.hit:
						break;
					case ShipSpriteStates.invisible:
						break;
					case ShipSpriteStates.visible:
						break;
				}
				state = value;
			}
		}

		Brush hitBrush = new SolidBrush(Color.Yellow);

		/// <summary>
		/// Applies the movement requested for this frame and clamps the ship inside
		/// BoundingRectangle. For example, with width 240 and frame width 20, X=235 becomes 220.
		/// The request values are then zeroed, so a move lasts only one frame unless it is set
		/// again.
		/// </summary>
		public override void Update()
		{
			X += XUpdateValue;
			if(X<0)
				X=0;
			if(X+SpriteAnimatedBitmap.FrameWidth>BoundingRectangle.Width)
				X = BoundingRectangle.Width-SpriteAnimatedBitmap.FrameWidth;

			Y += YUpdateValue;
			if(Y<0)
				Y=0;
			if(Y+SpriteAnimatedBitmap.FrameHeight>BoundingRectangle.Height)
				Y= BoundingRectangle.Height-SpriteAnimatedBitmap.FrameHeight;

			XUpdateValue = 0;
			YUpdateValue = 0;
		}

		int invulnerableCount = 0;
		int invulnerableLimit = 30;

		public override void Draw(Graphics g)
		{
			switch(State)
			{
				case ShipSpriteStates.visible:
					SpriteAnimatedBitmap.Draw(g, SpriteRectangle);
					SpriteAnimatedBitmap.FrameNo++;
					break;
				// While hit, a yellow ellipse is drawn behind the ship for invulnerableLimit draws
				// (30). After that the field, not the setter, returns the state to visible.
				case ShipSpriteStates.hit:
					g.FillEllipse(hitBrush, SpriteRectangle.X+2, SpriteRectangle.Y+2, SpriteRectangle.Width-4, SpriteRectangle.Height-4);
					SpriteAnimatedBitmap.Draw(g, SpriteRectangle);
					SpriteAnimatedBitmap.FrameNo++;
					invulnerableCount++;
					if(invulnerableCount >= invulnerableLimit)
					{
						invulnerableCount = 0;
						state = ShipSpriteStates.visible;
					}
					break;
				case ShipSpriteStates.exploding:
					ExplosionAnimatedBimap.Draw(g, SpriteRectangle);
					ExplosionAnimatedBimap.FrameNo++;
					if(ExplosionAnimatedBimap.FrameNo==0)
						State = ShipSpriteStates.invisible;
					break;
				case ShipSpriteStates.invisible:
					break;
			}
		}

		/// <summary>
		/// Places the ship centred at the bottom. For example, with width 240 and sprite width 20,
		/// X is 110.
		/// </summary>
		public override void Reset()
		{
			base.Reset ();
			hitCount = 0;
			invulnerableCount = 0;
			SpriteAnimatedBitmap.RowNo = 0;
			state = ShipSpriteStates.visible;
			X = (BoundingRectangle.Width - SpriteRectangle.Width) / 2;
			Y = BoundingRectangle.Height - SpriteRectangle.Height;
		}

		/// <summary>
		/// Hits accumulate, and the count selects the bitmap row, so damage shows as a different
		/// row. With HitLimit 3 and power 1, the first two hits return false in the hit state. The
		/// third resets the count, starts the explosion and returns true.
		/// </summary>
		public bool HitHasKilled(int power)
		{
			hitCount+=power;
			SpriteAnimatedBitmap.RowNo = hitCount;
			if(hitCount>=HitLimit)
			{
				hitCount = 0;
				State = ShipSpriteStates.exploding;
				explodeSound.Play();
				return true;
			}
			State = ShipSpriteStates.hit;
			hitSound.Play();
			return false;
			
		}

		public int HitLimit=3;

		public ShipSprite(Bitmap inSpriteBitmap, Bitmap inExplodingBitmap, Sound inHitSound, Sound inExplodeSound, Rectangle inBoundingRectangle)
			:base (new Rectangle(0,0,10,10), inBoundingRectangle)
		{
			SpriteAnimatedBitmap = new AnimatedBitmap(inSpriteBitmap);
			ExplosionAnimatedBimap = new AnimatedBitmap(inExplodingBitmap);
			hitSound = inHitSound;
			explodeSound = inExplodeSound;
			SpriteRectangle.Width = SpriteAnimatedBitmap.FrameWidth;
			SpriteRectangle.Height = SpriteAnimatedBitmap.FrameHeight;
			Reset();
		}

	}
	/// <summary>
	/// One reusable shot. Fire does nothing unless the missile is loaded, so only one can be in
	/// flight. Update moves it up by MissileSpeed until Y goes below 0. For example, Y=12 gives 7,
	/// 2, then -3, and the missile is loaded again.
	/// </summary>
	public class MissileSprite : BaseSprite
	{
		public Brush missileBrush;
		private Sound fireSound;
		public int MissileSpeed=5;
		public int MissilePower=1;

		MissileSpriteStates state;

		public MissileSpriteStates State
		{
			get{return state;}
			set{state = value;}
		}

		public override void Draw(Graphics g)
		{
			switch(state)
			{
				case MissileSpriteStates.flying:
					g.FillRectangle(missileBrush, SpriteRectangle);
					break;
				case MissileSpriteStates.loaded:
					break;
			}
		}

		public override void Update()
		{
			switch(state)
			{
				case MissileSpriteStates.flying:
					Y-=MissileSpeed;
					if(Y<0)
						state = MissileSpriteStates.loaded;
					break;
				case MissileSpriteStates.loaded:
					break;
			}
		}

		public override void Reset()
		{
			base.Reset();
			state = MissileSpriteStates.loaded;
		}

		public void Fire(int x, int y)
		{
			if(state==MissileSpriteStates.loaded)
			{
				X=x;
				Y=y;
				state = MissileSpriteStates.flying;
				fireSound.Play();
			}
		}
		public MissileSprite(Brush inMissileBrush, Sound inFireSound, Rectangle inMissileRect, Rectangle inBoundingRectangle)
			:base (inMissileRect, inBoundingRectangle)
		{
			missileBrush = inMissileBrush;
			fireSound = inFireSound;
			Reset();
		}

	}
	public abstract class ScriptedSprite : BaseSprite
	{
		/// <summary>
		/// Shared by every scripted sprite. SpriteScriptStepChase reads ship.X and ship.Y, so ship
		/// must be assigned before any wave uses that step.
		/// </summary>
		public static ShipSprite ship;
		public static MissileSprite missile;

		public bool IsAlive;
		public object Tag;
		/// <summary>
		/// Fractional positions kept by the move steps between frames, since X and Y receive
		/// truncated values. Counter counts frames within the current step and is reset by the
		/// steps.
		/// </summary>
		public float Xfloat;
		public float Yfloat;
		public int Counter;

		public SpriteScriptStep CurrentSpriteSciptStep;
		public SpriteScriptStep ResetSpriteScriptStep;
		public int ResetSpritePositionX, ResetSpritePositionY;
		public AttackWave CurrentAttackWave;

		public abstract bool Visible{get;set;}

		/// <summary>
		/// Runs one script command per frame. The command itself decides whether to move
		/// CurrentSpriteSciptStep on, and a null step leaves the sprite idle.
		/// </summary>
		public override void Update()
		{
			if(CurrentSpriteSciptStep!=null)
			{
				CurrentSpriteSciptStep.Command(this);
			}
		}
		/// <summary>
		/// Returns to the script's starting step and position. The drawing state is left to
		/// subclasses, which set it after calling this.
		/// </summary>
		public override void Reset()
		{
			CurrentSpriteSciptStep = ResetSpriteScriptStep;
			X = ResetSpritePositionX;
			Y = ResetSpritePositionY;
			IsAlive = true;
			Counter = 0;
		}

		public ScriptedSprite(Rectangle inSpriteRectangle, Rectangle inBoundingRectangle)
			:base(inSpriteRectangle, inBoundingRectangle)
		{}
	}
	public abstract class AlienSprite : ScriptedSprite
	{
		public AnimatedBitmap ExplosionAnimatedBitmap;
		protected int hitCount;
		public int HitLimit = 2;
		protected Sound hitSound;
		protected Sound explodeSound;
		protected Brush hitBrush = new SolidBrush(Color.Red);
		protected AlienSpriteStates state;

		public AlienSprite(Bitmap inExplodeBitmap, Sound inHitSound, Sound inExplodeSound, Rectangle inBoundingRectangle)
			:base (new Rectangle(0,0,10,10), inBoundingRectangle)
		{
			ExplosionAnimatedBitmap = new AnimatedBitmap(inExplodeBitmap);
			hitSound = inHitSound;
			explodeSound = inExplodeSound;
		}

		/// <summary>
		/// A fatal hit plays only the explode sound, through the State setter. A non-fatal hit
		/// plays the hit sound. With HitLimit 2 and power 1, the second hit kills.
		/// </summary>
		public virtual bool HitHasKilled(int power)
		{
			hitCount+=power;
			if(hitCount>=HitLimit)
			{
				hitCount = 0;
				State = AlienSpriteStates.exploding;
				return true;
			}
			State = AlienSpriteStates.hit;
			hitSound.Play();
			return false;
			
		}

		public AlienSpriteStates State
		{
			get{return state;}
			set
			{
				switch(value)
				{
					case AlienSpriteStates.exploding:
						explodeSound.Play();
						break;
					case AlienSpriteStates.invisible:
						break;
					case AlienSpriteStates.visible:
						break;
				}
				state = value;
			}
		}

		/// <summary>
		/// Only the visible state reads as true, so hit, exploding and invisible aliens all make
		/// the move steps return without progressing.
		/// </summary>
		public override bool Visible
		{
			get
			{
				return (state==AlienSpriteStates.visible);
			}
			set
			{
				if(value)
					state = AlienSpriteStates.visible;
				else
					state = AlienSpriteStates.invisible;
			}
		}
	}
	public class AnimatedAlienSprite : AlienSprite
	{
		public AnimatedBitmap SpriteAnimatedBitmap;

		public override void Draw(Graphics g)
		{
			switch(State)
			{
				case AlienSpriteStates.visible:
					SpriteAnimatedBitmap.Draw(g, SpriteRectangle);
					SpriteAnimatedBitmap.FrameNo++;
					break;
				case AlienSpriteStates.hit:
					g.FillEllipse(hitBrush, SpriteRectangle.X+2, SpriteRectangle.Y+2, SpriteRectangle.Width-4, SpriteRectangle.Height-4);
					SpriteAnimatedBitmap.Draw(g, SpriteRectangle);
					// The hit flash lasts a single frame, and the field is set directly so the
					// setter's sound logic is skipped.
					state = AlienSpriteStates.visible;
					break;
				case AlienSpriteStates.exploding:
					ExplosionAnimatedBitmap.Draw(g, SpriteRectangle);
					ExplosionAnimatedBitmap.FrameNo++;
					if(ExplosionAnimatedBitmap.FrameNo==0)
					{
						State = AlienSpriteStates.invisible;
						IsAlive = false;
					}
					break;
				case AlienSpriteStates.invisible:
					break;
			}
		}

		public override bool HitHasKilled(int power)
		{
			// The row is taken before the base adds power, so it shows the count from before this
			// hit. Starting at 0, the first hit shows row 0 and the second shows row 1.
			SpriteAnimatedBitmap.RowNo = hitCount;
			
			return base.HitHasKilled(power);
		}

		public override void Reset()
		{
			base.Reset ();
			hitCount = 0;
			SpriteAnimatedBitmap.RowNo = 0;
			// Aliens start invisible, and a SetVisible step in the script has to show them.
			state = AlienSpriteStates.invisible;
		}

		public AnimatedAlienSprite(Bitmap inSpriteBitmap, Bitmap inExplodeBitmap, Sound inHitSound, Sound inExplodeSound, Rectangle inBoundingRectangle)
			:base (inExplodeBitmap, inHitSound, inExplodeSound, inBoundingRectangle)
		{
			SpriteAnimatedBitmap = new AnimatedBitmap(inSpriteBitmap);
			SpriteRectangle.Width = SpriteAnimatedBitmap.FrameWidth;
			SpriteRectangle.Height = SpriteAnimatedBitmap.FrameHeight;
			Reset();
		}

	}
	public class ImageAlienSprite : AlienSprite
	{
		public ImageAlienSprite(Bitmap inSpriteBitmap, Bitmap inExplodeBitmap, Sound inHitSound, Sound inExplodeSound, Rectangle inBoundingRectangle)
			:base(inExplodeBitmap, inHitSound, inExplodeSound, inBoundingRectangle)
		{
			SpriteBitmap = inSpriteBitmap;
			Reset();
		}

		private Bitmap spriteBitmapValue;

		public Bitmap SpriteBitmap
		{
			get{return spriteBitmapValue;}
			set
			{
				// The rectangle takes the bitmap's full size, and the colour of pixel (0,0)
				// becomes the transparent key used by Draw.
				spriteBitmapValue = value;
				SpriteRectangle.Width = spriteBitmapValue.Width;
				SpriteRectangle.Height = spriteBitmapValue.Height;
				transparentAttributes.ClearColorKey();
				transparentAttributes.SetColorKey(spriteBitmapValue.GetPixel(0,0), spriteBitmapValue.GetPixel(0,0));
			}
		}

		System.Drawing.Imaging.ImageAttributes transparentAttributes = new System.Drawing.Imaging.ImageAttributes();

		public override void Draw(Graphics g)
		{
			switch(State)
			{
				case AlienSpriteStates.visible:
					g.DrawImage(SpriteBitmap, SpriteRectangle, 0,0,SpriteBitmap.Width, SpriteBitmap.Height,GraphicsUnit.Pixel, transparentAttributes);
					break;
				case AlienSpriteStates.hit:
					g.FillEllipse(hitBrush, SpriteRectangle.X+2, SpriteRectangle.Y+2, SpriteRectangle.Width-4, SpriteRectangle.Height-4);
					g.DrawImage(SpriteBitmap, SpriteRectangle, 0,0,SpriteBitmap.Width, SpriteBitmap.Height, GraphicsUnit.Pixel, transparentAttributes);
					state = AlienSpriteStates.visible;
					break;
				case AlienSpriteStates.exploding:
					ExplosionAnimatedBitmap.Draw(g, SpriteRectangle);
					ExplosionAnimatedBitmap.FrameNo++;
					if(ExplosionAnimatedBitmap.FrameNo==0)
					{
						State = AlienSpriteStates.invisible;
						IsAlive = false;
					}
					break;
				case AlienSpriteStates.invisible:
					break;
			}
		}

		public override void Reset()
		{
			base.Reset ();
			hitCount = 0;
			state = AlienSpriteStates.invisible;
		}
	}
}
