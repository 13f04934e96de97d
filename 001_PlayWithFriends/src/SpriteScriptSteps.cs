/*
 * Interprets a per-wave list of script steps that drives each alien. Every ScriptedSprite points
 * at its current step, and Update calls that step's Command once per frame. The step decides when
 * to move the sprite on, using NextStep or GotoLabel. The step objects are shared by all sprites
 * in a wave, so per-sprite progress lives only in the sprite's Counter, Xfloat and Yfloat.
 */
using System;
using System.Collections;

namespace PlayWithFriends
{
	public abstract class SpriteScriptStep
	{
		public abstract void Command(ScriptedSprite sprite);

		/// <summary>
		/// Returns the item after step. At the last item it returns step itself, so that item
		/// repeats every frame. If step is missing from the list, IndexOf gives -1 and the first
		/// item is returned.
		/// </summary>
		public static SpriteScriptStep NextStep(SpriteScriptStep step, ArrayList SpriteScriptItems)
		{
			int i = SpriteScriptItems.IndexOf(step);
			i += 1;
			if(i == SpriteScriptItems.Count)
				return step;
			else
				return SpriteScriptItems[i] as SpriteScriptStep;
		}

		/// <summary>
		/// Finds the first label whose text matches. It returns null when none matches, and
		/// SpriteScriptStepGoto then falls through to the next step.
		/// </summary>
		public static SpriteScriptStep GotoLabel(string searchLabelText, ArrayList SpriteScriptItems)
		{
			foreach(SpriteScriptStep step in SpriteScriptItems)
			{
				if(step is SpriteScriptStepLabel)
				{
					SpriteScriptStepLabel label = step as SpriteScriptStepLabel;
					if(label.LabelText == searchLabelText)
					{
						return step;
					}
				}
			}
			return null;
		}
	}

	public class SpriteScriptStepPause : SpriteScriptStep
	{
		private int pauseLimit;

		public override void Command(ScriptedSprite sprite)
		{
			// A limit of 3 increments Counter on three calls and advances on the fourth, so the
			// pause lasts limit + 1 frames.
			if(sprite.Counter>=pauseLimit)
			{
				sprite.Counter=0;
				sprite.CurrentSpriteSciptStep = SpriteScriptStep.NextStep(sprite.CurrentSpriteSciptStep, sprite.CurrentAttackWave.ScriptItems);
			}
			else
			{
				sprite.Counter++;
			}
		}

		public SpriteScriptStepPause(int inPauseLimit)
		{
			pauseLimit = inPauseLimit;		
		}
	}

	public class SppriteScriptStepStop : SpriteScriptStep
	{
		public override void Command(ScriptedSprite sprite)
		{
			// Does not advance, so the sprite stays on this step and is marked not alive again
			// each frame.
			sprite.IsAlive = false;
		}
	}
	public class SpriteScriptStepSetVisible : SpriteScriptStep
	{
		private bool isVisible;

		public override void Command(ScriptedSprite sprite)
		{
			sprite.Visible = isVisible;
			sprite.CurrentSpriteSciptStep = SpriteScriptStep.NextStep(sprite.CurrentSpriteSciptStep, sprite.CurrentAttackWave.ScriptItems);
		}

		public SpriteScriptStepSetVisible(bool inIsVisible)
		{
			isVisible = inIsVisible;
		}
	}
	public class SppriteScriptStepEveryoneHere : SpriteScriptStep
	{
		public override void Command(ScriptedSprite sprite)
		{
			// The first sprite to reach this step moves every sprite in the wave to the following
			// step and clears their counters. Stragglers are pulled forward so the wave continues
			// in step.
			sprite.CurrentSpriteSciptStep = SpriteScriptStep.NextStep(sprite.CurrentSpriteSciptStep, sprite.CurrentAttackWave.ScriptItems);
			foreach(ScriptedSprite s in sprite.CurrentAttackWave.Sprites)
			{
				s.CurrentSpriteSciptStep = sprite.CurrentSpriteSciptStep;
				s.Counter = 0;
			}
		}
	}

	public class SpriteScriptStepLabel : SpriteScriptStep
	{
		public string LabelText;

		public override void Command(ScriptedSprite sprite)
		{
			sprite.CurrentSpriteSciptStep = SpriteScriptStep.NextStep(sprite.CurrentSpriteSciptStep, sprite.CurrentAttackWave.ScriptItems);
		}
		public SpriteScriptStepLabel(string inLabelText)
		{
			LabelText = inLabelText;
		}
	}

	public class SpriteScriptStepGoto : SpriteScriptStep
	{
		public string LabelText;
		public override void Command(ScriptedSprite sprite)
		{
			SpriteScriptStep step = SpriteScriptStep.GotoLabel(LabelText, sprite.CurrentAttackWave.ScriptItems);
			if(step==null)
			{
				sprite.CurrentSpriteSciptStep = SpriteScriptStep.NextStep(sprite.CurrentSpriteSciptStep, sprite.CurrentAttackWave.ScriptItems);
			}
			else
			{
				sprite.CurrentSpriteSciptStep = step;
			}
		}
		public SpriteScriptStepGoto(string inLabelText)
		{
			LabelText = inLabelText;
		}
	}

	public class SpriteScriptStepPlaceSprite : SpriteScriptStep
	{
		int x, y;
		public override void Command(ScriptedSprite sprite)
		{
			sprite.X = x;
			sprite.Y = y;
			sprite.CurrentSpriteSciptStep = SpriteScriptStep.NextStep(sprite.CurrentSpriteSciptStep, sprite.CurrentAttackWave.ScriptItems);
		}

		public SpriteScriptStepPlaceSprite(int inX, int inY)
		{
			x = inX;
			y=inY;
		}
	}

	public class SpriteScriptStepMove : SpriteScriptStep
	{
		private float xchange;
		private float ychange;
		private int stepLimit;
		public override void Command(ScriptedSprite sprite)
		{
			// A sprite that is not visible freezes here without counting. On the step's first
			// frame the float position is taken from the integer position.
			if(!sprite.Visible)
			{
				return;
			}
			if(sprite.Counter == stepLimit)
			{
				sprite.Counter=0;
				sprite.CurrentSpriteSciptStep = SpriteScriptStep.NextStep(sprite.CurrentSpriteSciptStep, sprite.CurrentAttackWave.ScriptItems);
			}
			else
			{
				if(sprite.Counter==0)
				{
					sprite.Xfloat = sprite.X;
					sprite.Yfloat = sprite.Y;
				}
				// For example, xchange 0.5 from X=10 gives Xfloat 10.5, 11, 11.5, 12 and X 10, 11,
				// 11, 12. Advancing costs one more frame.
				sprite.Xfloat+=xchange;
				sprite.Yfloat+=ychange;
				sprite.X = (int)sprite.Xfloat;
				sprite.Y = (int)sprite.Yfloat;
				sprite.Counter++;
			}

		}

		public SpriteScriptStepMove(float inXchange, float inYchange, int inStepLimit)
		{
			xchange=inXchange;
			ychange=inYchange;
			stepLimit=inStepLimit;
		}
	}
	public class SpriteScriptStepMoveTo : SpriteScriptStep
	{
		float xdest;
		float ydest;
		private int stepLimit;

		public SpriteScriptStepMoveTo(float inXdest, float inYdest, int inStepLimit)
		{
			xdest=inXdest;
			ydest=inYdest;
			stepLimit=inStepLimit;
		}
		
		public override void Command(ScriptedSprite sprite)
		{
			if(!sprite.Visible)
			{
				return;
			}
			// On the final move the remaining distance is divided by 1, so Xfloat and Yfloat land
			// exactly on the destination before this branch advances.
			if(sprite.Counter == stepLimit)
			{
				sprite.Counter=0;
				sprite.CurrentSpriteSciptStep = SpriteScriptStep.NextStep(sprite.CurrentSpriteSciptStep, sprite.CurrentAttackWave.ScriptItems);
			}
			else
			{
				if(sprite.Counter==0)
				{
					sprite.Xfloat = sprite.X;
					sprite.Yfloat = sprite.Y;
				}
				// The step is shared by the whole wave, so the step size is found each frame from
				// this sprite's own position and the steps it has left. For example from 0 to 100
				// in 4 steps is 25 per frame. A stepLimit of 0 never reaches this line, because
				// Counter already equals the limit.
				float xchange = (xdest - sprite.Xfloat)/(stepLimit - sprite.Counter);
				float ychange = (ydest - sprite.Yfloat)/(stepLimit - sprite.Counter);
				sprite.Xfloat+=xchange;
				sprite.Yfloat+=ychange;
				sprite.X = (int)sprite.Xfloat;
				sprite.Y = (int)sprite.Yfloat;
				sprite.Counter++;
			}
		}
	}

	public class SpriteScriptStepChase : SpriteScriptStep
	{
		private float speed;
		private int stepLimit;

		public SpriteScriptStepChase(float inSpeed, int inStepLimit)
		{
			speed = inSpeed;
			stepLimit = inStepLimit;
		}
		
		public override void Command(ScriptedSprite sprite)
		{
			if(!sprite.Visible)
			{
				return;
			}
			if(sprite.Counter == stepLimit)
			{
				sprite.Counter=0;
				sprite.CurrentSpriteSciptStep = SpriteScriptStep.NextStep(sprite.CurrentSpriteSciptStep, sprite.CurrentAttackWave.ScriptItems);
			}
			else
			{
				if(sprite.Counter==0)
				{
					sprite.Xfloat = sprite.X;
					sprite.Yfloat = sprite.Y;
				}
				// Each axis moves by a fixed speed toward the ship's X and Y, giving diagonal
				// movement. Within one speed of the ship on an axis, the sprite steps back and
				// forth across it: dx=3 with speed 2 gives 1, then -1.
				float dx = sprite.Xfloat - ScriptedSprite.ship.X;
				float dy = sprite.Yfloat - ScriptedSprite.ship.Y;
				if(dx>0)
				{
					sprite.Xfloat -=speed;
				}
				if(dx<0)
				{
					sprite.Xfloat +=speed;
				}
				if(dy>0)
				{
					sprite.Yfloat -=speed;
				}
				if(dy<0)
				{
					sprite.Yfloat +=speed;
				}
				sprite.X = (int)sprite.Xfloat;
				sprite.Y = (int)sprite.Yfloat;
				sprite.Counter++;
			}
		}
	}
}
