/*
 * Runs each command typed into the console through one IronPython engine and scope. Both are
 * created on the first Enter, so variables persist between commands. Printed output and errors go
 * into a memory stream that is read and emptied after each command.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using IronPython.Hosting;
using Microsoft.Scripting.Hosting;

namespace BRFEdit
{
	public partial class PythonConsole
	{
		private ScriptEngine engine;
		private ScriptScope scope;
		private MemoryStream output = new MemoryStream();

		/// <summary>On Enter, runs the command box in the console's engine and shows the result.</summary>
		private void keyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar != '\r')
			{
				return;
			}
			e.Handled = true;
			if (engine == null)
			{
				engine = Python.CreateEngine();
				scope = engine.CreateScope();
				engine.Runtime.IO.SetOutput(output, Encoding.UTF8);
				engine.Runtime.IO.SetErrorOutput(output, Encoding.UTF8);
			}
			string command = pythonCmdBox.Text;
			string result;
			try
			{
				engine.Execute(command, scope);
				result = Encoding.UTF8.GetString(output.ToArray());
			}
			catch (Exception ex)
			{
				// A failing command still shows what it printed, followed by the exception's type
				// and message.
				result = Encoding.UTF8.GetString(output.ToArray()) + ex.GetType().Name + ": " + ex.Message + "\r\n";
			}
			output.SetLength(0);
			// Line ends are first reduced to \n and then widened to \r\n, so the text box breaks
			// every line exactly once.
			textBox2.AppendText((">>> " + command + "\n" + result).Replace("\r\n", "\n").Replace("\n", "\r\n"));
			pythonCmdBox.Text = "";
		}
	}
}
