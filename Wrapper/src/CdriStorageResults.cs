/*
 * Carries byte buffers and completion state for asynchronous storage operations. CdriAsyncBuffer
 * holds a byte array with an offset and a count, either wrapping the caller's array or copying a
 * slice or unmanaged memory into a new one. CdriAsyncResult implements IAsyncResult: its Result
 * code starts at Ok, and its internal IsCompleted setter runs the callback and then signals any
 * wait handle.
 */
namespace Wrapper
{
  using System;

  using System.Threading;

  public class CdriAsyncBuffer
  {
    public byte[] Buffer;
    public int Count;
    public int Offset;

    /// <summary>
    /// Wraps the given array without copying, and Count covers the rest of it, so a 10-byte array
    /// at offset 4 gives Count 6.
    /// </summary>
    public CdriAsyncBuffer(byte[] buffer, int offset)
    {
      Buffer = buffer;
      Offset = offset;
      Count = Buffer.Length - offset;
    }

    /// <summary>
    /// Copies the slice into a new array starting at index 0, so Offset keeps its default of 0.
    /// </summary>
    public CdriAsyncBuffer(byte[] buffer, int offset, int count)
    {
      Buffer = new byte[count];
      Array.Copy(buffer, offset, Buffer, 0, count);
      Count = count;
    }
    public CdriAsyncBuffer(IntPtr ptr, Int32 count)
    {
      Buffer = new byte[count];
      System.Runtime.InteropServices.Marshal.Copy(ptr, Buffer, 0, count);
      Count = count;
    }
  }

  public class CdriAsyncResult : IAsyncResult
  {
    public byte[] Buffer;
    public int Offset;
    public int Count;
    public long Position;
    internal CdriResult Result;
    internal int CompleteCount;
    EventWaitHandle Handle;
    AsyncCallback Callback;
    object Object;
    bool Completed;

    public CdriAsyncResult(AsyncCallback cb, object state)
    {
      this.Callback = cb;
      this.Object = state;
      Result = CdriResult.Ok;
    }

    public object AsyncState
    {
      get { return Object; }
    }

    /// <summary>
    /// The handle is created lazily; a handle requested after completion starts set.
    /// </summary>
    public WaitHandle AsyncWaitHandle
    {
      get
      {
        if (Handle == null)
          Handle = new EventWaitHandle(Completed, EventResetMode.ManualReset);
        return Handle;
      }
    }

    public bool CompletedSynchronously
    {
      // Always false, since completion is only signalled through the IsCompleted setter.
      get { return false; }
    }

    public bool IsCompleted
    {
      get 
      { 
        return Completed; 
      }

      // The callback runs before the handle is set, so a thread waiting on the handle wakes only
      // after the callback returns.
      internal set
      {
        Completed = value;
        if (Callback != null) 
          Callback(this);
        
        if (Handle != null) 
          Handle.Set(); 
      }
    }

    public bool IsSuccesful()
    {
      return Result == CdriResult.Ok;
    }

    public string GetFailureReason()
    {
      return Result.ToString();
    }
  }
}
