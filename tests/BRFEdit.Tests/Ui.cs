using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using BRFEdit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BRFEdit.Tests
{
	/// <summary>Runs test bodies on one UI thread, reaches Form1's members and answers its dialogs.</summary>
	public static class Ui
	{
		private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

		static Ui()
		{
			Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
			Thread thread = new Thread(() => { foreach (Action a in work.GetConsumingEnumerable()) a(); });
			thread.IsBackground = true;
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
		}

		public static void Run(Action body)
		{
			Exception error = null;
			ManualResetEventSlim done = new ManualResetEventSlim();
			work.Add(() => { try { body(); } catch (Exception e) { error = e; } finally { done.Set(); } });
			if (!done.Wait(TimeSpan.FromSeconds(90)))
			{
				throw new TimeoutException("The UI thread did not finish the test: a window is waiting for an answer");
			}
			if (error != null)
			{
				ExceptionDispatchInfo.Capture(error).Throw();
			}
		}

		/// <summary>Starts the main window as Program does, shown.</summary>
		public static Form1 Start(params string[] args)
		{
			Form1 form = new Form1(args);
			// Mono opens a file dialog on its remembered LastFolder; a missing one blocks it on a message box.
			foreach (string dialog in new[] { "openFileDialog", "importFileDialog", "exportFileDialog", "saveFileDialog" })
			{
				Get<FileDialog>(form, dialog).InitialDirectory = System.IO.Path.GetTempPath();
			}
			form.Show();
			Application.DoEvents();
			return form;
		}

		public static T Get<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
		}

		/// <summary>A pointer field's value, read by IL: Mono's reflection cannot read pointer fields.</summary>
		public static unsafe void* Ptr(object o, string name)
		{
			DynamicMethod get = new DynamicMethod("get", typeof(IntPtr), new[] { typeof(object) }, o.GetType(), true);
			ILGenerator il = get.GetILGenerator();
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldfld, o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic));
			il.Emit(OpCodes.Ret);
			return (void*)((Func<object, IntPtr>)get.CreateDelegate(typeof(Func<object, IntPtr>)))(o);
		}

		public static void Set(object o, string name, object value)
		{
			o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);
		}

		public static object Call(object o, string name, params object[] args)
		{
			MethodInfo method = o.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).First(m => m.Name == name && m.GetParameters().Length == args.Length);
			try
			{
				return method.Invoke(o, args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		/// <summary>Clicks a handler as its control would: (sender, EventArgs.Empty).</summary>
		public static void Click(Form1 form, string handler)
		{
			Call(form, handler, form, EventArgs.Empty);
		}

		/// <summary>Answers the modal windows that action opens, in order, one step each; returns
		/// the texts each showed.</summary>
		public static List<string> Answer(Action action, params Action<Form>[] steps)
		{
			List<string> seen = new List<string>();
			HashSet<Form> done = new HashSet<Form>();
			Dictionary<Form, int> ticks = new Dictionary<Form, int>();
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 150 };
			timer.Tick += (s, e) =>
			{
				Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !done.Contains(f));
				if (dialog == null || seen.Count >= steps.Length)
				{
					return;
				}
				// A window is answered once it has settled, a few ticks after it showed.
				ticks[dialog] = ticks.TryGetValue(dialog, out int n) ? n + 1 : 1;
				if (ticks[dialog] < 4)
				{
					return;
				}
				done.Add(dialog);
				seen.Add(Texts(dialog));
				steps[seen.Count - 1](dialog);
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Stop();
			}
			return seen;
		}

		/// <summary>A window's title and the texts of its controls and of the fields that hold text.</summary>
		public static string Texts(Control c)
		{
			string text = c.Text;
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(string)))
			{
				text += " " + f.GetValue(c);
			}
			if (c is ListBox list)
			{
				text += " " + string.Join(" ", list.Items.Cast<object>());
			}
			foreach (Control child in c.Controls)
			{
				text += " " + Texts(child);
			}
			return text;
		}

		/// <summary>Clicks the button with that text, anywhere in the window.</summary>
		public static Action<Form> Press(string text)
		{
			return f => Find<Button>(f, b => b.Text.Replace("&", "") == text).PerformClick();
		}

		/// <summary>Types a path into a file dialog and presses its button.</summary>
		public static Action<Form> Choose(string path, string button)
		{
			return f =>
			{
				Find<ComboBox>(f, c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
				Press(button)(f);
			};
		}

		/// <summary>Selects entry index of tab (0 meshes .. 5 shaders) as a click would.</summary>
		public static void Select(Form1 form, int tab, int index)
		{
			Get<TabControl>(form, "resTab").SelectedIndex = tab;
			ListBox list = Get<ListBox>(form, new[] { "meshList", "matList", "texList", "colList", "skelList", "shaderList" }[tab]);
			list.ClearSelected();
			list.SelectedIndex = index;
		}

		public static string Text(Form1 form, string control)
		{
			return Get<Control>(form, control).Text;
		}

		public static void Type(Form1 form, string control, string text)
		{
			Get<Control>(form, control).Text = text;
		}

		public static string[] Items(Form1 form, string list)
		{
			return Get<ListBox>(form, list).Items.Cast<string>().ToArray();
		}

		public static T Find<T>(Control c, Func<T, bool> match) where T : Control
		{
			if (c is T t && match(t))
			{
				return t;
			}
			foreach (Control child in c.Controls)
			{
				T found = Find(child, match);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
