/*
 * Entry point that runs the game window until it is closed.
 */
using System;
using System.Windows.Forms;

namespace PlayWithFriends
{
	static class Program
	{
		[MTAThread]
		static void Main()
		{
			Application.Run(new GameForm());
		}
	}
}
