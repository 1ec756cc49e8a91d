namespace Wrapper
{
  using System;
  using System.IO;
  using System.Runtime.InteropServices;
  using WCDRI_E_TYPE = TracePrintGenerated.CDRI_E_TYPE;
  using WCDRI_E_EVENT = TracePrintGenerated.WRAP_CDRI_E_EVENT;
  using FS_E_ITEM_TYPE = TracePrintGenerated.FS_E_STORAGE_ITEM_TYPE;
  using FS_B_ITEM_ATTRIBUTES = TracePrintGenerated.FS_B_STORAGE_ITEM_ATTRIBUTES;
  using WCDRI_E_MODE = TracePrintGenerated.CDRI_E_MODE;
  using FS_E_STORAGE_OP = TracePrintGenerated.FS_E_STORAGE_OP;
  using WCDRI_E_VOLUME = TracePrintGenerated.FS_E_LOG_STORAGE_SERVICE;

  /// <summary>
  /// Encapsulates a WrapperCPP resource stream.
  /// </summary>
  public class CdriStorageStream : CdriStream
  {
    /// <summary>
    /// Pending operations in issue order; completion events always apply to the first entry, so the
    /// native side is assumed to complete requests in the order they were queued.
    /// </summary>
    private System.Collections.Generic.LinkedList<CdriAsyncResult> Operations;

    public delegate void CdriStorageNotifyDelegate(CdriStorageStream resource);
    public event CdriStorageNotifyDelegate NotifyEvent;

    /// <summary>
    /// Initializes a new instance of the <see cref="CdriStorageStream"/> class.
    /// </summary>
    /// <param name="Addr">The addr.</param>
    public CdriStorageStream(CdriAddr Addr)
      : base(WCDRI_E_TYPE.CDRI_E_TYPE_FLASH, WCDRI_E_MODE.CDRI_E_MODE_FULL_ACCESS)
    {
      this.Address = Addr;
      Operations = new System.Collections.Generic.LinkedList<CdriAsyncResult>();
      ExternalEntryPoints.WCdriStorageConfig(Handle, Addr.ToIntPtr());
    }

    public CdriStorageStream(WCDRI_E_VOLUME Service)
      : base(WCDRI_E_TYPE.CDRI_E_TYPE_FLASH, WCDRI_E_MODE.CDRI_E_MODE_FULL_ACCESS)
    {
      Operations = new System.Collections.Generic.LinkedList<CdriAsyncResult>();
      ExternalEntryPoints.WCdriStorageConfigService(Handle, Service);
    }

    public bool HasPendingOperation()
    {
      return Operations.Count != 0;
    }

    public void EndOperation(System.IAsyncResult asyncResult)
    {
    }

    public void SetAddr(CdriAddr Addr)
    {
      ExternalEntryPoints.WCdriStorageConfig(Handle, Addr.ToIntPtr());
    }

    public void SetLogicalAddr(WCDRI_E_VOLUME Service)
    {
      ExternalEntryPoints.WCdriStorageConfigService(Handle, Service);
    }

    /// <summary>
    /// Opens this instance.
    /// </summary>
    public override void Open()
    {
      if (Handle != IntPtr.Zero)
        ExternalEntryPoints.WCdriStorageOpen(Handle);
    }

    /// <summary>
    /// Closes this instance.
    /// </summary>
    public override void Close()
    {
      if (Handle != IntPtr.Zero)
        ExternalEntryPoints.WCdriStorageClose(Handle);

      base.Close();
    }

    /// <summary>
    /// Invokes a create directory async operation.
    /// </summary>
    /// <param name="Path"></param>
    /// <param name="CallBack"></param>
    /// <param name="Ref"></param>
    /// <returns></returns>
    public CdriStorageAsyncResult CreateDir(string Path, AsyncCallback CallBack, object Ref)
    {
      CdriStorageAsyncResult asyncResult = new CdriStorageAsyncResult(FS_E_STORAGE_OP.FS_E_STORAGE_OP_CREATE_DIR, CallBack, Ref);
      // Queue before the native call so a completion raised during the call still finds this entry
      // at the head of the list.
      Operations.AddLast(asyncResult);
      ExternalEntryPoints.WCdriStorageCreateDir(Handle, IntPtr.Zero, CdriExternal.EncodeString(Path));
      return asyncResult;
    }

    /// <summary>
    /// Invokes a delete directory async operation.
    /// </summary>
    /// <param name="Path"></param>
    /// <param name="CallBack"></param>
    /// <param name="Ref"></param>
    /// <returns></returns>
    public CdriStorageAsyncResult DeleteDir(string Path, AsyncCallback CallBack, object Ref)
    {
      CdriStorageAsyncResult asyncResult = new CdriStorageAsyncResult(FS_E_STORAGE_OP.FS_E_STORAGE_OP_DELETE_DIR, CallBack, Ref);
      Operations.AddLast(asyncResult);
      ExternalEntryPoints.WCdriStorageDeleteDir(Handle, IntPtr.Zero, CdriExternal.EncodeString(Path));
      return asyncResult;
    }

    /// <summary>
    /// Invokes a recursive delete directory async operation.
    /// </summary>
    /// <param name="Path"></param>
    /// <param name="CallBack"></param>
    /// <param name="Ref"></param>
    /// <returns></returns>
    public CdriStorageAsyncResult RecursiveDeleteDir(string Path, AsyncCallback CallBack, object Ref)
    {
      CdriStorageAsyncResult asyncResult = new CdriStorageAsyncResult(FS_E_STORAGE_OP.FS_E_STORAGE_OP_RECURSIVE_DELETE_DIR, CallBack, Ref);
      Operations.AddLast(asyncResult);
      ExternalEntryPoints.WCdriStorageRecursiveDeleteDir(Handle, IntPtr.Zero, CdriExternal.EncodeString(Path));
      return asyncResult;
    }

    /// <summary>
    /// Invokes a list directory async operation.
    /// </summary>
    /// <param name="Path"></param>
    /// <param name="CallBack"></param>
    /// <param name="Ref"></param>
    /// <returns></returns>
    public CdriStorageAsyncResult List(string Path, AsyncCallback CallBack, object Ref)
    {
      CdriStorageAsyncResult asyncResult = new CdriStorageAsyncResult(FS_E_STORAGE_OP.FS_E_STORAGE_OP_LIST, CallBack, Ref);
      Operations.AddLast(asyncResult);
      ExternalEntryPoints.WCdriStorageList(Handle, IntPtr.Zero, CdriExternal.EncodeString(Path));
      return asyncResult;
    }

    /// <summary>
    /// Invokes a delete file async operation.
    /// </summary>
    /// <param name="Path"></param>
    /// <param name="CallBack"></param>
    /// <param name="Ref"></param>
    /// <returns></returns>
    public CdriStorageAsyncResult DeleteFile(string Path, AsyncCallback CallBack, object Ref)
    {
      CdriStorageAsyncResult asyncResult = new CdriStorageAsyncResult(FS_E_STORAGE_OP.FS_E_STORAGE_OP_DELETE_FILE, CallBack, Ref);
      Operations.AddLast(asyncResult);
      ExternalEntryPoints.WCdriStorageDeleteFile(Handle, IntPtr.Zero, CdriExternal.EncodeString(Path));
      return asyncResult;
    }

      /// <summary>
      /// Both paths are encoded separately; the native side receives the old path first and the new
      /// path second.
      /// </summary>
      public CdriStorageAsyncResult Rename(string Path, string NewPath, AsyncCallback CallBack, object Ref)
      {
          CdriStorageAsyncResult asyncResult = new CdriStorageAsyncResult(FS_E_STORAGE_OP.FS_E_STORAGE_OP_RENAME, CallBack, Ref);
          Operations.AddLast(asyncResult);
          ExternalEntryPoints.WCdriStorageRename(Handle, IntPtr.Zero, CdriExternal.EncodeString(Path), CdriExternal.EncodeString(NewPath));
          return asyncResult;
      }
    /// <summary>
    /// Invokes a get information about an item async operation.
    /// </summary>
    /// <param name="Path"></param>
    /// <param name="CallBack"></param>
    /// <param name="Ref"></param>
    /// <returns></returns>
    public CdriStorageAsyncResult GetInfo(string Path, AsyncCallback CallBack, object Ref)
    {
      CdriStorageAsyncResult asyncResult = new CdriStorageAsyncResult(FS_E_STORAGE_OP.FS_E_STORAGE_OP_GET_INFO, CallBack, Ref);
      Operations.AddLast(asyncResult);
      ExternalEntryPoints.WCdriStorageGetInfo(Handle, IntPtr.Zero, CdriExternal.EncodeString(Path));
      return asyncResult;
    }

    /// <summary>
    /// Invokes a get usage async operation.
    /// </summary>
    /// <param name="Path"></param>
    /// <param name="CallBack"></param>
    /// <param name="Ref"></param>
    /// <returns></returns>
    public CdriStorageAsyncResult GetUsage(string Path, AsyncCallback CallBack, object Ref)
    {
      CdriStorageAsyncResult asyncResult = new CdriStorageAsyncResult(FS_E_STORAGE_OP.FS_E_STORAGE_OP_GET_USAGE, CallBack, Ref);
      Operations.AddLast(asyncResult);
      ExternalEntryPoints.WCdriStorageGetUsage(Handle, IntPtr.Zero, CdriExternal.EncodeString(Path));
      return asyncResult;
    }

    /// <summary>
    /// Invokes an unzip folder async operation.
    /// </summary>
    /// <param name="DstPath">The extract path.</param>
    /// <param name="ZipStorageAddr">The source info path</param>
    /// <param name="ZipName">The zip file name and path from ZipStorageAddr</param>
    /// <param name="CallBack"></param>
    /// <param name="Ref"></param>
    /// <returns></returns>
    public CdriStorageAsyncResult Unzip(string DstPath, CdriAddr ZipStorageAddr, string ZipName, AsyncCallback CallBack, object Ref)
    {
      CdriStorageAsyncResult asyncResult = new CdriStorageAsyncResult(FS_E_STORAGE_OP.FS_E_STORAGE_OP_UNZIP, CallBack, Ref);
      Operations.AddLast(asyncResult);
      // The zip is read from ZipStorageAddr, which may differ from this stream's address; DstPath
      // is resolved against this stream's own address.
      ExternalEntryPoints.WCdriStorageUnzip(Handle, IntPtr.Zero, CdriExternal.EncodeString(DstPath), ZipStorageAddr.ToIntPtr(), CdriExternal.EncodeString(ZipName));
      return asyncResult;
    }

    /// <summary>
    /// Handles asynchronous events reported by WrapperCPP.
    /// </summary>
    /// <param name="Ptr"></param>
    /// <param name="Head"></param>
    internal override void EventHandler(IntPtr Ptr, CdriEventDataHead Head)
    {
      // Events not listed here are passed to the base handler only; every event, handled or not,
      // reaches the base afterwards.
      switch (Head.Event)
      {
        case WCDRI_E_EVENT.WCDRI_E_EVENT_OPEN:
          OnOpen();
          break;
        case WCDRI_E_EVENT.WCDRI_E_EVENT_CLOSE:
          OnClose((CdriStorageEventClose)System.Runtime.InteropServices.Marshal.PtrToStructure(Ptr, typeof(CdriStorageEventClose)));
          break;
        case WCDRI_E_EVENT.WCDRI_E_EVENT_OPERATION_COMPLETE:
          OnOpComplete((CdriStorageEventOpComplete)System.Runtime.InteropServices.Marshal.PtrToStructure(Ptr, typeof(CdriStorageEventOpComplete)));
          break;
        case WCDRI_E_EVENT.WCDRI_E_EVENT_NOTIFY:
          OnNotify();
          break;
      }
      base.EventHandler(Ptr, Head);
    }

    /// <summary>
    /// Handles open event.
    /// </summary>
    private void OnOpen()
    {
      State = CdriState.Active;
    }

    /// <summary>
    /// Handles close event.
    /// </summary>
    /// <param name="Data"></param>
    private void OnClose(CdriStorageEventClose Data)
    {
      // On close every pending operation is removed and completed, so callers never wait forever
      // on a closed stream.
      CdriAsyncResult[] Completed = CleanResults(Operations);

      // A nonzero close result is reported to waiters as AllocError and leaves the stream in
      // Error; a clean close reports Cancel and returns to Unready.
      if (Data.Result != 0)
      {
        CompleteResults(Completed, CdriResult.AllocError);
        State = CdriState.Error;
      }
      else
      {
        CompleteResults(Completed, CdriResult.Cancel);
        State = CdriState.Unready;
      }
    }

    /// <summary>
    /// Builds one item from a completion event and appends it to the result, so a list result grows
    /// by one entry per named event.
    /// </summary>
    private void OnOpCompleteAddInfo(CdriStorageEventOpComplete Data, CdriStorageAsyncResult Result)
    {
      CdriStorageInfo  Info;

      string Name = CdriExternal.DecodeString(Data.Name, Data.NameSize);
      // Directories and system directories become CdriDirInfo; any other type, including unknown
      // ones, is treated as a file.
      switch (Data.Type)
      {
        case FS_E_ITEM_TYPE.FS_E_STORAGE_ITEM_DIR:
        case FS_E_ITEM_TYPE.FS_E_STORAGE_ITEM_SYSTEM_DIR:
          Info = new CdriDirInfo(Address, Name);
          break;
        default:
          Info = new CdriFileInfo(Address, Name);
          break;
      }

      // The native size is cast to long; a value above long.MaxValue would wrap negative.
      Info.Size = (long)Data.Size;
      Info.SetAttributes(Data.Type, Data.Attributes);
      // Invalid native timestamps become DateTime.MinValue rather than throwing.
      Info.CreationTimeUtc = Info.CreateTime(Data.CreateTime);
      Info.LastWriteTimeUtc = Info.CreateTime(Data.WriteTime);
      Info.LastAccessTimeUtc = Info.CreateTime(Data.AccessTime);

      Result.CdriStorageInfoList.AddLast(Info);

    }

    /// <summary>
    /// Handles operation complete event.
    /// </summary>
    /// <param name="Data"></param>
    private void OnOpComplete(CdriStorageEventOpComplete Data)
    {
      bool Complete = false;

      // A completion with nothing pending is ignored, for example one arriving after a close or
      // Flush cleared the queue.
      if (Operations.Count == 0)
      {
        return;
      }

      CdriStorageAsyncResult Result = (CdriStorageAsyncResult) Operations.First.Value;
      if (Result == null)
      {
        return;
      }

      // Success is overwritten on every event, so for a list the last event decides the outcome.
      Result.Succesful = (Data.Result == 0);
      switch (Result.Operation)
      {
        case FS_E_STORAGE_OP.FS_E_STORAGE_OP_GET_INFO:
          // If is a get info is the only and last operation.
          OnOpCompleteAddInfo(Data, Result);
          Complete = true;
          break;
        case FS_E_STORAGE_OP.FS_E_STORAGE_OP_LIST:
          // An event without a name ends the list operation.
          if (Data.Name == IntPtr.Zero)
          {
            Complete = true;
          }
          else
          {
            OnOpCompleteAddInfo(Data, Result);          
          }
        // A list stays at the head of the queue across many events; later operations wait until
        // the nameless terminating event arrives.
        break;

        default:
          Complete = true;
          break;
      }

      if (Complete)
      {
        // Remove before marking complete so a callback that queues a new operation does not see
        // this one still at the head.
        Operations.Remove(Result);
        Result.IsCompleted = true;
      }
    }

    /// <summary>
    /// Handles notify event.
    /// </summary>
    private void OnNotify()
    {
      if (NotifyEvent != null)
        NotifyEvent(this);
    }

    /// <summary>
    /// Cancels pending operations and flushes the stream.
    /// </summary>
    public override void Flush()
    {
      // Pending operations are cancelled here; later completion events for them are dropped
      // because the queue no longer matches.
      CompleteResults(CleanResults(Operations), CdriResult.Cancel);
      base.Flush();
    }

  }
}
