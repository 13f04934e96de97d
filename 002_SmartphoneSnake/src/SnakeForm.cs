using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

namespace SmartphoneSnake
{
	public class SnakeForm : System.Windows.Forms.Form
	{
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem playMenuItem;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        bool gameActive = false;
        bool gamePaused = false;
        bool closeRequested = false;
        int readingCount = 0;
        int sampleSize = 20; // timer reading is averaged over 20 frames

        const int DotWidthFactor = 15;

        private float snakeXLimit;
        private float snakeYLimit;

        private int dotDiameter;

        private float snakeXSpeed;
        private float snakeYSpeed;

        private float initialSnakeSpeed;
        private float maximumSnakeSpeed;
        private float snakeSpeedStep;
        private float snakeSpeed;

        Snake snake;

        private Brush backgroundBrush;

        private Graphics gameGraphics;

        private Image backBuffer;

        private class SnakeSegment
        {
            public float X;
            public float Y;
            public float XSpeed;
            public float YSpeed;
            public float XDrawOffset;
            public float YDrawOffset;
            public Brush SnakeSegmentBrush;
            public Rectangle Rect;

            public void Draw ( Graphics g )
            {
                Rect.X = (int) ( X - XDrawOffset );
                Rect.Y = (int) ( Y - YDrawOffset );

                g.FillRectangle ( SnakeSegmentBrush, Rect );
            }

            // Constructor
            public SnakeSegment ( Brush inBrush, int inDiameter )
            {
                SnakeSegmentBrush = inBrush;
                XDrawOffset = inDiameter / 2.0F;
                YDrawOffset = inDiameter / 2.0F;
                Rect = new Rectangle ( 0, 0, inDiameter, inDiameter );
            }
        }

        private class Snake
        {
            public float X;
            public float Y;

            public int currentSnakeLength = 0;

            int maxSnakeLength;
            int growSpeed;
            int growCount;
            public int startSnakeLength;

            SnakeSegment[] wholeSnake;

            public void Erase ( Graphics g, Brush backgroundBrush )
            {
                for ( int i = 0; i < currentSnakeLength; i++ )
                {
                    g.FillRectangle ( backgroundBrush, wholeSnake[i].Rect );
                }
            }

            public void Draw ( Graphics g )
            {
                for ( int i = 0; i < currentSnakeLength; i++ )
                {
                    wholeSnake[i].Draw ( g );
                }
            }

            public bool Update ( float xSpeed, float ySpeed )
            {
                SnakeSegment head;
                int i;

                bool selfCollision = false;

                // While below the start length, one segment is added per frame, so a start length
                // of 10 takes 10 frames to appear.
                if ( currentSnakeLength < startSnakeLength )  // Starting
                {

                    // A newly added segment keeps the position it last held; it is moved onto the
                    // tail by the shift loop below in the same frame.
                    wholeSnake[currentSnakeLength].XSpeed = 0.0F;
                    wholeSnake[currentSnakeLength].YSpeed = 0.0F;

                    currentSnakeLength++;
                }
                else if ( ++growCount >= growSpeed )
                {
                    growCount = 0;

                    if ( currentSnakeLength < maxSnakeLength )    // Growing
                    {
                        wholeSnake[currentSnakeLength].XSpeed = 0.0F;
                        wholeSnake[currentSnakeLength].YSpeed = 0.0F;

                        currentSnakeLength++;
                    }
                }

                // update head coords  (NOTE progression is from head at 0 to full
                // length in array - left to right)
                X += xSpeed;
                Y += ySpeed;

                head = wholeSnake[0];  // The head is always wholeSnake[0] from array

                // Walks from tail to neck so each segment copies its neighbour's old position
                // before that neighbour is overwritten.
                for ( i = currentSnakeLength - 1; i > 0; i-- )
                {
                    SnakeSegment snakePart = wholeSnake[i];

                    // Head.Rect still holds the last drawn position, so the test uses the previous
                    // frame's rectangles.
                    if ( head.Rect.IntersectsWith ( snakePart.Rect ) )
                    {
                        // An overlap counts as a collision only when the head is moving toward the
                        // overlapping segment; overlaps with segments behind it are ignored.
                        if ( head.X > snakePart.X && xSpeed < 0 )
                            selfCollision = true;

                        if ( head.X < snakePart.X && xSpeed > 0 )
                            selfCollision = true;

                        if ( head.Y > snakePart.Y && ySpeed < 0 )
                            selfCollision = true;

                        if ( head.Y < snakePart.Y && ySpeed > 0 )
                            selfCollision = true;

                        // Returning here leaves the body partly shifted; the game ends on false so
                        // the state is not reused.
                        if ( selfCollision )
                            return false;
                    }

                    SnakeSegment reassignPart = wholeSnake[i - 1];

                    snakePart.X = reassignPart.X;
                    snakePart.Y = reassignPart.Y;
                    snakePart.XSpeed = reassignPart.XSpeed;
                    snakePart.YSpeed = reassignPart.YSpeed;
                }

                // The head is written last so the loop above copies its old position into segment
                // 1.
                head.X = X;
                head.Y = Y;
                head.XSpeed = xSpeed;
                head.YSpeed = ySpeed;

                return true;
            }

            /// <summary>
            /// Must be called before Update; it sets currentSnakeLength to 0 so the body regrows
            /// from the start length.
            /// </summary>
            public void ResetSnake ( int inSnakeX, int inSnakeY, int inStartSnakeLength, int inMaxSnakeLength, int inGrowSpeed )
            {
                X = inSnakeX;
                Y = inSnakeY;
                startSnakeLength = inStartSnakeLength;
                maxSnakeLength = inMaxSnakeLength;
                growSpeed = inGrowSpeed;
                growCount = 0;
                currentSnakeLength = 0;
            }

            // Constructor
            public Snake ( int inMaxSnakeLength, int dotDiameter, Brush snakeBrush )
            {
                maxSnakeLength = inMaxSnakeLength;
                wholeSnake = new SnakeSegment[maxSnakeLength];
                // The head is drawn at twice the dot size; the draw offset of half the size keeps
                // it centred on X,Y.
                wholeSnake[0] = new SnakeSegment ( snakeBrush, dotDiameter * 2 );

                for ( int i = 1; i < maxSnakeLength; i++ )
                {
                    wholeSnake[i] = new SnakeSegment ( snakeBrush, dotDiameter );
                }
            }
        }

        private int clockStartTick = 0;
        private float readingTotal = 0.0F;

        private float timerResult;
    
		public SnakeForm()
		{
            
            init();
      
            //
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		} // END Constructor

        void init()
        {
            // Create our background brush.
            backgroundBrush = new SolidBrush ( Color.White );

            // The back buffer takes the client size at the time init runs, so before
            // InitializeComponent it uses the default form size.
            backBuffer = new Bitmap ( ClientRectangle.Width, ClientRectangle.Height );

            // Get a Graphics to draw into an image in memory for flicker free animations.
            gameGraphics = Graphics.FromImage ( backBuffer );

            // With a 176-pixel client width this gives 176 / 15 = 11 pixels per dot.
            dotDiameter = ClientRectangle.Width / DotWidthFactor;

            snake = new Snake ( 200, dotDiameter, new SolidBrush ( Color.Red ) );

            // Centres the start position, for example (176 - 11) / 2 = 82 with an 11-pixel dot.
            snake.ResetSnake ( ( ClientRectangle.Width - dotDiameter ) / 2, 
                ( ClientRectangle.Height - dotDiameter ) / 2, 
                10, 200, 5 );

            // With an 11-pixel dot the start speed is 10 pixels per frame and the maximum 5.5, so
            // the step is negative, -0.9.
            initialSnakeSpeed = dotDiameter / 1.1F;

            maximumSnakeSpeed = dotDiameter / 2.0F;

            snakeSpeedStep = ( maximumSnakeSpeed - initialSnakeSpeed ) / 5.0F;

            snakeSpeed = initialSnakeSpeed;
            snakeXSpeed = snakeSpeed;
            snakeYSpeed = 0.0F;

            // Pre-calculate the max and min acceptable limits, used to check for limits reached.
            snakeXLimit = ClientRectangle.Width - dotDiameter;
            snakeYLimit = ClientRectangle.Height - dotDiameter;

            eraseGameScreen();

        } // END init()

        void drawGameScreen() 
        {
            snake.Draw ( gameGraphics );
       }// END drawGameScreen

        void eraseGameScreen()
        {

            // Clear the background.
            gameGraphics.FillRectangle ( backgroundBrush, 0, 0, ClientRectangle.Width, ClientRectangle.Height );
        }	// END eraseGameScreen()

        void startTimer()
        {
            clockStartTick = Environment.TickCount;   // store time of start of clock tick
        }

        void showTimer()
        {
            // increment total clock ticks with ticks since start of tick
            readingTotal = readingTotal + ( Environment.TickCount - clockStartTick );

            // Every sampleSize frames the title shows the mean, then the totals restart from zero.
            if ( ++readingCount == sampleSize )
            {
                // if at end of clock sample period calc result
                timerResult = readingTotal / sampleSize;

                this.Text = "Time : " + timerResult;

                // Start new timing
                readingTotal = 0;
                readingCount = 0;
            }
        }
        void updateGame()
        {
            // Update returns false if snake hit itself
            if ( !snake.Update ( snakeXSpeed, snakeYSpeed ) ||
                 snake.X < 0.0F || snake.X > snakeXLimit ||
                 snake.Y < 0.0F || snake.Y > snakeYLimit )
            {
                // MessageBox blocks the loop until dismissed; gameActive is then cleared so the
                // while loop exits.
                MessageBox.Show( "Game Over" );

                // Clear the game screen.
                eraseGameScreen();

                gameActive = false;
            }

       }	// END updateGame

        // Game loop containing main game logic.
        void playGame ()
        {
            // init recreates the snake, buffer and speeds so each game starts fresh.
            init();
            
            gameActive = true;

            while (gameActive)
            {
                startTimer();

                // While paused the loop still sleeps and pumps messages, keeping the window
                // responsive.
                if ( !gamePaused )
                {
                    eraseGameScreen();
                    updateGame();                 // Update the game world
                    if ( gameActive )             // Game over leaves the screen cleared
                        drawGameScreen();             // Draw the game world
                }

                showTimer();

                // The fixed 100 ms sleep sets the pace at roughly ten updates per second plus
                // processing time.
                Thread.Sleep ( 100 );      

                // Allow other windows messages to be processed.
                Application.DoEvents();

                // Requests a repaint so OnPaint copies the updated back buffer to the screen.
                Invalidate();

            } // END while ( gameActive )

            // A close asked for during the game is carried out now that the loop has ended.
            if ( closeRequested )
                Close();
  
        } // END playGame

        delegate void gameMethod();

        gameMethod playDelegate;

        void startGame()
        {
            // Start the game running
            playDelegate = new gameMethod ( playGame );
            // Invoke from the UI thread runs playGame synchronously, so the menu click handler
            // does not return until the game ends.
            Invoke ( playDelegate );
        }

        void pauseGame()
        {
            gamePaused = true;
        }

        void resumeGame()
        {
            gamePaused = false;
        }

        /// <summary>
        /// Losing focus pauses the game; regaining it resumes through OnActivated.
        /// </summary>
        protected override void OnDeactivate ( EventArgs e )
        {
            base.OnDeactivate (e);

            pauseGame ();
        }

        protected override void OnActivated ( EventArgs e )
        {
            base.OnActivated ( e );

            resumeGame ();
        }

        /// <summary>
        /// A close during a game ends the game loop first, and playGame closes the form once the
        /// loop has stopped: under Mono a close taken inside the loop's DoEvents leaves the
        /// message loop running after the form has gone.
        /// </summary>
        protected override void OnClosing ( CancelEventArgs e )
        {
            base.OnClosing ( e );

            if ( gameActive )
            {
                e.Cancel = true;
                gameActive = false;
                closeRequested = true;
            }
        }

        protected override void OnPaintBackground ( PaintEventArgs e )
        {
            // Do Nothing to prevent base.OnPaintBackground from being called
            // so to remove background flicker on paint
        }

        /// <summary>
        /// All drawing happens into backBuffer; painting only copies it, avoiding flicker.
        /// </summary>
        protected override void OnPaint ( PaintEventArgs e )
        {
            // Draw the graphics buffer at 0,0
            e.Graphics.DrawImage ( backBuffer, 0, 0 );
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose(bool disposing)
		{   
            if( disposing)
       		    if (components != null) 
               		components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.playMenuItem = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
   
            this.mainMenu1.MenuItems.Add(this.playMenuItem);
            this.playMenuItem.Text = "Play";
            this.playMenuItem.Click += new System.EventHandler(this.playMenuItem_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(176, 180);
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "SnakeForm";
            this.Text = "Snake";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SnakeForm_KeyDown);
            this.ResumeLayout(false);
		}
		#endregion

        private void playMenuItem_Click(object sender, System.EventArgs e)
        {
            startGame();
        }

        /// <summary>
        /// Key changes take effect on the next Update; reversing straight back over the body is
        /// caught as a self collision.
        /// </summary>
        private void SnakeForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
                snakeXSpeed = 0.0F;
                snakeYSpeed = -snakeSpeed;
            }

            if (e.KeyCode == Keys.Down)
            {
                snakeXSpeed = 0.0F;
                snakeYSpeed = snakeSpeed;
            }

            if (e.KeyCode == Keys.Left)
            {
                snakeXSpeed = -snakeSpeed;
                snakeYSpeed = 0.0F;
            }

            if (e.KeyCode == Keys.Right)
            {
                snakeXSpeed = snakeSpeed;
                snakeYSpeed = 0.0F;
            }
        }
    }
}
