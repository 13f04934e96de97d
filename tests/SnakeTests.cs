/*
 * Tests a SnakeForm by reaching its private fields and methods through reflection and calling its
 * frame steps, key and focus handlers and timing methods directly, rather than through user input.
 * Get, Set and Call look members up by name, and Frame repeats one pass of the game loop's erase,
 * update and draw. Tests that show the form or run playGame depend on the shared message queue,
 * which is why they are not run in parallel.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SmartphoneSnake;
using Xunit;

// The games' forms share one Windows Forms message queue, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Games.Tests
{
	/// <summary>
	/// SnakeForm keeps its game private, so its own members are reached by name.
	/// </summary>
	public class SnakeTests
	{
		/// <summary>
		/// Only instance members are searched, so a static field or method of the form would not be
		/// found by these helpers.
		/// </summary>
		const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		static object Get(object o, string name)
		{
			// An unknown name makes GetField return null, so a renamed field shows up as a
			// NullReferenceException here, not as a failed assertion.
			return o.GetType().GetField(name, Members).GetValue(o);
		}

		static object Call(object o, string name, params object[] args)
		{
			// GetMethod with a name alone throws AmbiguousMatchException if the type has more than
			// one overload of that name.
			return o.GetType().GetMethod(name, Members).Invoke(o, args);
		}

		/// <summary>
		/// One frame of playGame's loop.
		/// </summary>
		static void Frame(SnakeForm form)
		{
			Call(form, "eraseGameScreen");
			Call(form, "updateGame");
			Call(form, "drawGameScreen");
		}

		static bool Move(object snake, float xSpeed, float ySpeed)
		{
			// The tests treat true as the move being allowed and false as the snake having run
			// into its own body.
			return (bool)Call(snake, "Update", xSpeed, ySpeed);
		}

		[Fact]
		public void PlayStartsTheSnakeAtTheCentreMovingRightAndGrowing()
		{
			using (SnakeForm form = new SnakeForm())
			{
				Call(form, "init");
				object snake = Get(form, "snake");
				// Integer division: with a client width of 240, dot is 16 and the expected start X
				// is (240 - 16) / 2 = 112.
				int dot = form.ClientRectangle.Width / 15;
				Assert.Equal((form.ClientRectangle.Width - dot) / 2, (float)Get(snake, "X"));
				Assert.Equal((form.ClientRectangle.Height - dot) / 2, (float)Get(snake, "Y"));
				float speed = (float)Get(form, "snakeXSpeed");
				Assert.True(speed > 0);
				Assert.Equal(0f, (float)Get(form, "snakeYSpeed"));

				// The asserted growth: one segment a move for the first ten moves, then four moves
				// with no growth, growth again on the fifth, and a cap of 200 however long it
				// runs.
				for (int frame = 1; frame <= 10; frame++)
				{
					Assert.True(Move(snake, speed, 0));
					Assert.Equal(frame, (int)Get(snake, "currentSnakeLength"));
				}
				for (int frame = 1; frame <= 4; frame++)
				{
					Move(snake, speed, 0);
				}
				Assert.Equal(10, (int)Get(snake, "currentSnakeLength"));
				Move(snake, speed, 0);
				Assert.Equal(11, (int)Get(snake, "currentSnakeLength"));
				for (int frame = 0; frame < 1000; frame++)
				{
					Move(snake, speed, 0);
				}
				Assert.Equal(200, (int)Get(snake, "currentSnakeLength"));

				// A new game starts again from the centre with no body.
				Call(form, "init");
				snake = Get(form, "snake");
				Assert.Equal(0, (int)Get(snake, "currentSnakeLength"));
				Assert.Equal((form.ClientRectangle.Width - dot) / 2, (float)Get(snake, "X"));
			}
		}

		[Fact]
		public void ArrowKeysSteerTheSnake()
		{
			using (SnakeForm form = new SnakeForm())
			{
				// No init is called, so this reads the speed the form sets up when it is
				// constructed; each arrow key must give a signed speed on one axis only.
				float speed = (float)Get(form, "snakeSpeed");
				Keys[] keys = { Keys.Up, Keys.Down, Keys.Left, Keys.Right };
				float[,] speeds = { { 0, -speed }, { 0, speed }, { -speed, 0 }, { speed, 0 } };
				for (int i = 0; i < keys.Length; i++)
				{
					Call(form, "OnKeyDown", new KeyEventArgs(keys[i]));
					Assert.Equal(speeds[i, 0], (float)Get(form, "snakeXSpeed"));
					Assert.Equal(speeds[i, 1], (float)Get(form, "snakeYSpeed"));
				}
			}
		}

		[Fact]
		public void RunningIntoItsBodyEndsTheGameButMovingAwayDoesNot()
		{
			using (SnakeForm form = new SnakeForm())
			{
				Call(form, "init");
				float speed = (float)Get(form, "snakeXSpeed");
				// Five full frames build a body behind the head before the snake is moved
				// directly.
				for (int frame = 0; frame < 5; frame++)
				{
					Frame(form);
				}
				object snake = Get(form, "snake");
				// The body lies behind the head, overlapping it.
				Assert.True(Move(snake, speed, 0));
				Call(form, "drawGameScreen");
				// Reversing puts the head onto the body just drawn, which must end the game.
				Assert.False(Move(snake, -speed, 0));
			}
		}

		[Fact]
		public void LeavingThePlayAreaEndsTheGame()
		{
			using (SnakeForm form = new SnakeForm())
			{
				form.Show();
				Call(form, "init");
				// The loop below runs while gameActive is true, so it is set before the first
				// frame.
				Set(form, "gameActive", true);
				// The "Game Over" box blocks until it is closed, as a player would close it.
				Thread closer = new Thread(() =>
				{
					while (true)
					{
						Thread.Sleep(200);
						foreach (Form open in Application.OpenForms)
						{
							if (open != form)
							{
								open.BeginInvoke(new MethodInvoker(open.Close));
								return;
							}
						}
					}
				});
				closer.Start();
				int frames = 0;
				while ((bool)Get(form, "gameActive"))
				{
					Frame(form);
					frames++;
				}
				closer.Join();
				object snake = Get(form, "snake");
				Assert.True((float)Get(snake, "X") > (float)Get(form, "snakeXLimit"));
				// Moving right from the centre, the snake must cross the limit within 2 to 20
				// frames.
				Assert.InRange(frames, 2, 20);
			}
		}

		static void Set(object o, string name, object value)
		{
			o.GetType().GetField(name, Members).SetValue(o, value);
		}

		[Fact]
		public void LosingFocusPausesTheGameAndGettingItBackResumesIt()
		{
			using (SnakeForm form = new SnakeForm())
			{
				Call(form, "OnDeactivate", EventArgs.Empty);
				Assert.True((bool)Get(form, "gamePaused"));
				Call(form, "OnActivated", EventArgs.Empty);
				Assert.False((bool)Get(form, "gamePaused"));
			}
		}

		[Fact]
		public void ClosingTheFormDuringAGameEndsTheGameLoop()
		{
			using (SnakeForm form = new SnakeForm())
			{
				form.Show();
				bool endedOnClose = true;
				int ticks = 0;
				// This timer ticks on the UI thread, so its ticks only arrive if playGame keeps
				// processing messages while it loops.
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 200;
				timer.Tick += delegate
				{
					if (++ticks == 1)
					{
						form.Close();
						return;
					}
					// Still running after the close: the loop is ended here so that the test fails
					// and does not hang.
					endedOnClose = false;
					Set(form, "gameActive", false);
				};
				timer.Start();
				Call(form, "playGame");
				timer.Stop();
				Assert.True(endedOnClose);
				// The close waits for the loop to end, and then the form closes.
				Assert.True(form.IsDisposed);
			}
		}

		[Fact]
		public void EveryTwentyFramesTheTitleShowsTheMeanFrameTime()
		{
			using (SnakeForm form = new SnakeForm())
			{
				// The title must stay unchanged for the first twenty timing pairs and change only
				// after the twentieth.
				for (int frame = 1; frame <= 20; frame++)
				{
					Assert.Equal("Snake", form.Text);
					Call(form, "startTimer");
					Call(form, "showTimer");
				}
				Assert.StartsWith("Time : ", form.Text);
			}
		}
	}
}
