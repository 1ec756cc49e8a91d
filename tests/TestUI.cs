using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using CommonUtils.ContextLinks;
using Wrapper;

namespace Tests
{
	/// <summary>Driving WinForms views in the tests as a user would.</summary>
	static class TestUI
	{
		/// <summary>The window of MessageBox.Show (Mono's), for Answer.</summary>
		public static readonly Type MessageBoxForm = typeof(MessageBox).GetNestedType("MessageBoxForm", System.Reflection.BindingFlags.NonPublic);

		/// <summary>Lets the views handle what is pending: messages, Idle and the wrapper's events.</summary>
		public static void Pump()
		{
			// Mono's DoEvents does not raise Idle, which the views wait for after a database change.
			for (int i = 0; i < 20; i++) { Application.DoEvents(); Application.RaiseIdle(EventArgs.Empty); WrapperMain.ProcessEvents(); System.Threading.Thread.Sleep(10); }
		}

		/// <summary>The first control of that type below parent, depth first.</summary>
		public static T Find<T>(Control parent) where T : Control
		{
			foreach (Control c in parent.Controls)
			{
				T found = c as T ?? Find<T>(c);
				if (found != null) return found;
			}
			return null;
		}

		/// <summary>Answers the next text-edit dialog (a rename) with the text, as a user typing it and pressing Enter.</summary>
		public static void Answer(string text)
		{
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
				{
					if (f is global::ZaldeDex.Common.TextEditDlg)
					{
						timer.Dispose();
						Find<TextBox>(f).Text = text;
						f.GetType().GetMethod("DoOk", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, null);
						return;
					}
				}
			};
			timer.Start();
		}

		/// <summary>At each tick, the next answer to the open dialog of that type: a button's tag or a result. The timer ends after the last answer; a caller may end it sooner.</summary>
		public static Timer Answer(Type dialog, params object[] answers)
		{
			int next = 0;
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms)
				{
					if (dialog.IsInstanceOfType(f) && f.Visible)
					{
						object answer = answers[next++];
						if (next == answers.Length)
							timer.Dispose();
						if (answer is DialogResult)
							f.DialogResult = (DialogResult)answer;
						else
							Find(f, (string)answer).PerformClick();
						return;
					}
				}
			};
			timer.Start();
			return timer;
		}

		/// <summary>The first button with that tag (text key) below parent.</summary>
		public static Button Find(Control parent, string tag)
		{
			foreach (Control c in parent.Controls)
			{
				Button found = (c is Button && (c.Tag as string) == tag) ? (Button)c : Find(c, tag);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>The context command of that text below the view (as its menus offer it).</summary>
		public static LinkDef Link(Control view, string text)
		{
			foreach (Control c in AllControls(view))
				if (c.ContextMenuStrip != null)
					foreach (ToolStripItem item in c.ContextMenuStrip.Items)
						if (item.Tag is LinkDef && ((LinkDef)item.Tag).m_Text == text) return (LinkDef)item.Tag;
			throw new InvalidOperationException("No link " + text);
		}

		public static IEnumerable<Control> AllControls(Control parent)
		{
			foreach (Control c in parent.Controls)
			{
				yield return c;
				foreach (Control d in AllControls(c)) yield return d;
			}
		}
	}
}
