/*
 * Deletes an array of rows in chunks of a given size and reports progress. Each chunk is deleted
 * between Begin and End with DeleteBatchDone as the callback, which starts the next chunk until
 * every row is done or the user cancels. A progress dialog appears once more than two seconds have
 * passed, and the main form stays disabled until AllDone runs the caller's delegate.
 */
using System;
using Wrapper;
using System.Data;
using System.Windows.Forms;
using System.Drawing; 

namespace AdminAPI 
{
  public class BatchDelete : DbAccessor
  {
    /// <summary>
    /// Number of rows deleted per Begin/End block.
    /// </summary>
    private int m_DelCount;
    /// <summary>
    /// Index of the next row to delete; it persists across chunks.
    /// </summary>
    private int m_Idx;
    private WrapperVoidDel m_AllDone;
    private DataRow[] m_Rows;
    private BatchDeleteProgress m_Progress;
    private DateTime m_StartMeasure;
    private DateTime m_StartDelete;
    bool m_Canceled = false;
    bool m_ProgressShowed = false;

    public BatchDelete()
    { 
      m_Progress = new BatchDeleteProgress();
      m_Progress.Canceled += new WrapperVoidDel(m_Progress_Canceled);
    }

    void m_Progress_Canceled()
    {
      m_Canceled = true;
    }

    public void DeleteBatch(DataRow[] rows, WrapperVoidDel done, int count)
    {
      m_AllDone = done;
      m_DelCount = count;
      m_Idx = 0;
      m_Rows = rows;
      m_StartDelete = System.DateTime.Now;
      m_ProgressShowed = false;
      m_Canceled = false;
      // The dialog is sized once per run to the total number of rows.
      m_Progress.SetMax(m_Rows.Length);
      DeleteBatch();
    }

    void ShowProgress()
    {
      m_ProgressShowed = true;
      m_Progress.TopMost = true;
      m_Progress.Show();
      // The dialog is centred over the main form; a negative offset, from a dialog larger than the
      // form, is clamped to zero so the dialog starts at the form's corner.
      int x = (WrapperMain.MainForm.Size.Width - m_Progress.Size.Width) / 2;
      int y = (WrapperMain.MainForm.Size.Height - m_Progress.Size.Height) / 2;
      if (x < 0)
      {
        x = 0;
      }
      if (y < 0)
      {
        y = 0;
      }

      m_Progress.Location = new Point(x + WrapperMain.MainForm.Location.X, y + WrapperMain.MainForm.Location.Y);
      WrapperMain.MainForm.Enabled = false;
    }

    void DeleteBatch()
    {

      // Timing restarts for each chunk, so the estimate reflects only the most recent chunk.
      StartMeasure();
      Begin(new WrapperVoidDel(DeleteBatchDone));

      System.Data.DataRow tmpRow;
      int batchStart = m_Idx;
      //Delete batch
      while (m_Idx < batchStart + m_DelCount
              && m_Idx < m_Rows.Length)
      {
        tmpRow = m_Rows[m_Idx];
        Delete(tmpRow);
        m_Idx = m_Idx + 1;
      }
      End();
      return;
    }

    void DeleteBatchDone()
    {
      if (m_Canceled)
      {
        AllDone();
        return;
      }
      // Measured from the start of the whole run, so short deletions never show the dialog.
      if ((System.DateTime.Now - m_StartDelete).TotalSeconds > 2)
      { 
        ShowProgress();
      }
      m_Progress.SetValue(m_Idx);
      int ms = GetEstimate();
      // Last chunk time multiplied by the whole number of chunks left: 1000 rows, chunks of 100
      // and m_Idx 100 give 250 ms × 9 = 2250 ms. Fewer than one full chunk left rounds down to
      // zero.
      m_Progress.SetEstimate(ms * ((m_Rows.Length - m_Idx) / m_DelCount));
      m_Progress.Refresh();
      if (m_ProgressShowed)
      {
        // Pumping messages only while the dialog is visible lets its Cancel button set m_Canceled
        // before the next chunk.
        Application.DoEvents();
      }
      if (m_Idx < m_Rows.Length)
      {
        DeleteBatch();
        return;
      }
      AllDone();
    }

    private void AllDone()
    {
        // Runs on both completion and cancel, so the main form is always re-enabled.
        WrapperMain.MainForm.Enabled = true;
        if ( m_Progress.Visible )
        {
          m_Progress.Hide();
        }
        if (m_AllDone != null)
        {
          m_AllDone();
        }
    }

    private void StartMeasure()
    {
        m_StartMeasure = System.DateTime.Now;
    }

    private int GetEstimate()
    {
        TimeSpan div = (System.DateTime.Now - m_StartMeasure);
        return (int)div.TotalMilliseconds;
    }
  }

 }
