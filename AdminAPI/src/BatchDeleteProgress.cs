/*
 * Shows a batch delete's progress in a fixed dialog without a control box. The caller sets the
 * maximum, then feeds the current count and the time left. Cancel disables itself and raises
 * Canceled, and the handler does the stopping.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI
{
	/// <summary>Progress window of BatchDelete: rows deleted, estimated time left, Cancel.</summary>
	public class BatchDeleteProgress : Form
	{
		public event WrapperVoidDel Canceled;

		private ProgressBar m_Bar;
		private Label m_Estimate;

		public BatchDeleteProgress()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			ClientSize = new Size(340, 96);
			Text = National.GetText("COMMON_DELETE");
			m_Bar = new ProgressBar();
			m_Bar.SetBounds(12, 12, 316, 22);
			m_Estimate = new Label();
			m_Estimate.SetBounds(12, 40, 316, 18);
			Button cancel = new Button();
			cancel.Text = National.GetText("COMMON_CANCEL");
			cancel.SetBounds(253, 64, 75, 24);
			cancel.Click += delegate
			{
				cancel.Enabled = false;
				if (Canceled != null)
				{
					Canceled();
				}
			};
			Controls.AddRange(new Control[] { m_Bar, m_Estimate, cancel });
		}

		public void SetMax(int max)
		{
			// Maximum is never below 1, so an empty delete still gives a valid bar.
			m_Bar.Maximum = Math.Max(max, 1);
			m_Bar.Value = 0;
		}

		public void SetValue(int value)
		{
			// Clamped into 0..Maximum, since ProgressBar throws on a value outside its range.
			m_Bar.Value = Math.Max(0, Math.Min(m_Bar.Maximum, value));
		}

		/// <summary>The time in ms the rest of the delete is expected to take.</summary>
		public void SetEstimate(int ms)
		{
			TimeSpan left = TimeSpan.FromMilliseconds(Math.Max(ms, 0));
			// Days are dropped: 90061000 ms (1 d 1 h 1 min 1 s) shows as 01:01:01.
			m_Estimate.Text = National.GetText("COMMON_TIME_LEFT") + " " + new TimeSpan(left.Hours, left.Minutes, left.Seconds).ToString();
		}
	}
}
