/*
 * Runs the main editor window and passes it the command-line arguments.
 */
using System;
using System.Windows.Forms;

namespace BRFEdit
{
	public static class Program
	{
		[STAThread]
		public static void Main(string[] args)
		{
			Application.Run(new Form1(args));
		}
	}
}
