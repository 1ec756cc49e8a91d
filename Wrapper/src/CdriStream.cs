/*
 * Exposes a native data resource as a .NET Stream whose reads and writes are asynchronous and are
 * completed by events coming back from the native side. Native events enter through EventHandler
 * and drive a state machine of Unready, WaitReady, Ready, Active, WaitUnready, WaitUnreadyRestart
 * and Error; settled states are published through the State property and StateEvent, while
 * transitional ones are written straight to m_State. Received blocks queue in RxCache and are
 * handed in order to pending BeginRead results, with consumed bytes acknowledged back. Writes are
 * cut into DataGrid-sized segments in TxCache and posted while unacknowledged bytes stay within
 * DataWindow; they complete once acknowledgements cover them. Stops, errors and flushes empty both
 * result queues and mark the queued results complete with a cancel or error code.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using TracePrintGenerated;

namespace Wrapper
{
   public class CdriStream : Stream
   {
      //  Events
      public delegate void CdriStreamStateDelegate(CdriStream resource);
      public delegate void CdriStreamRxDataDelegate(CdriStream resource, Int32 AvailableSize);

      public event CdriStreamStateDelegate StateEvent;
      /// <summary>
      /// Raised for each received block while Active, before pending reads are served, with
      /// RxCacheBytes as the size, which already includes the new block.
      /// </summary>
      public event CdriStreamRxDataDelegate RxDataEvent;

      //   Public
      public IntPtr Handle;
      public Int32 Key;

      /// <summary>
      /// Uses the default segment size of 32768 bytes and the default window of 1048576 bytes.
      /// </summary>
      public CdriStream(CDRI_E_TYPE CdriType, CDRI_E_MODE CdriMode)
      {
         Init(CdriType, CdriMode, DataGridDefault, DataWindowDefault);
      }
      public CdriStream(CDRI_E_TYPE CdriType, CDRI_E_MODE CdriMode, Int32 grid, Int32 window)
      {
         Init(CdriType, CdriMode, grid, window);
      }

      /// <summary>
      /// Stores the new values, which later request checks and Tx segmenting use, and passes them
      /// to the native resource; the native call takes the window before the grid, in the same
      /// order as this method's parameters.
      /// </summary>
      public void SetRx(Int32 window, Int32 grid)
      {
         DataGrid = grid;
         DataWindow = window;

         ExternalEntryPoints.WCdriResourceSetRx(Handle, window, grid);
      }

      // Data
      public override Boolean CanRead { get { return (m_ResourceMode & CDRI_E_MODE.WCDRI_MODE_RX) != 0; } }
      public override Boolean CanSeek { get { return false; } }
      public override Boolean CanWrite { get { return (m_ResourceMode & CDRI_E_MODE.WCDRI_MODE_TX) != 0; } }

      /// <summary>
      /// True only when no cached bytes remain and the native side has reported the end of receive
      /// data (an RX_EMPTY event, or deactivation from Active); FlushResource clears the flag.
      /// </summary>
      public Boolean IsRxEmpty { get { return (RxCacheBytes == 0 && RxEmpty == true); } }

      public override Int64 Length { get { return m_Length; } }
      /// <summary>
      /// Setting Position is not clamped; only Seek limits it to 0..Length. BeginRead and
      /// BeginWrite record it as the request's position and then advance it by the count.
      /// </summary>
      public override Int64 Position { get { return m_Position; } set { m_Position = value; } }

      private Int64 m_Position;
      /// <summary>
      /// Changed only through SetLength and read only by Seek for clamping; the data path never
      /// updates it.
      /// </summary>
      private Int64 m_Length;

      private CDRI_E_MODE m_ResourceMode;
      private CDRI_E_TYPE m_ResourceId;

      // Address
      public Int32 DataGrid;
      /// <summary>
      /// DataWindow caps the count of a single BeginRead or BeginWrite and is also the limit on
      /// unacknowledged Tx bytes at which posting stops; DataGrid is the largest Tx segment.
      /// </summary>
      public Int32 DataWindow;

      private const Int32 DataGridDefault = 32768;
      private const Int32 DataWindowDefault = 1048576;

      public CdriAddr Address
      {
         get { return m_Address; }
         // Changing the address while starting, ready or active issues a native stop and marks
         // WaitUnreadyRestart, so the Unready event restarts the resource with the new address.
         set
         {
            m_Address = value;

            // Without a native handle the value is only stored; with one, the address bytes are
            // copied into the buffer the native side returns for that length.
            if (Handle != IntPtr.Zero)
            {
               switch (m_State)
               {
                  case CdriState.WaitReady:
                  case CdriState.Ready:
                  case CdriState.Active:
                     m_State = CdriState.WaitUnreadyRestart;

                     ExternalEntryPoints.WCdriResourceStop(Handle);
                     break;

                  case CdriState.Unready:
                     break;
               }

               IntPtr addrptr = ExternalEntryPoints.WCdriResourceSetAddr(Handle, 0, m_Address.Value.Length);
               Marshal.Copy(m_Address.Value, 0, addrptr, m_Address.Value.Length);
            }
         }
      }
      private CdriAddr m_Address;

      // State
      public CdriResult LastResult { get { return m_Result; } }
      /// <summary>
      /// StateEvent fires only when the value actually changes; transitional states are assigned to
      /// m_State directly, so they raise no event.
      /// </summary>
      public CdriState State
      {
         get { return m_State; }
         set
         {
            if (value == m_State) return;

            m_State = value;

            if (StateEvent != null)
            {
               StateEvent(this);
            }
         }
      }

      private CdriResult m_Result;
      private CdriState m_State;
      private Boolean m_ForceActive;
      /// <summary>
      /// Remembers an Activate call made before the resource is Ready; CdriEventReady carries it
      /// out and clears it.
      /// </summary>
      private Boolean m_Activate;

      // OPen Close
      public virtual void Open()
      {
         Start();
      }
      /// <summary>
      /// Stream.Close calls Dispose(true), so closing first stops the resource and then flushes and
      /// frees it through Dispose.
      /// </summary>
      public override void Close()
      {
         Stop();
         base.Close();
      }

      // Seek
      public override Int64 Seek(Int64 offset, SeekOrigin origin)
      {
         // Example: Length 100, Position 90, Seek(20, Current) gives 110, which is clamped to 100;
         // any negative result clamps to 0.
         switch (origin)
         {
            case SeekOrigin.Begin: Position = offset; break;
            case SeekOrigin.Current: Position += offset; break;
            case SeekOrigin.End: Position = m_Length + offset; break;
         }
         if (Position < 0) Position = 0;
         if (Position > m_Length) Position = m_Length;

         return Position;
      }
      public override void SetLength(Int64 value)
      {
         m_Length = value;
      }

      // Flush
      public override void Flush()
      {
         // Drops cached data and counters and resets Position to 0, then cancels every queued read
         // and write result.
         FlushResource();
         CdriAsyncResult[] rxresults = CleanResults(RxResults);
         CdriAsyncResult[] txresults = CleanResults(TxResults);

         CompleteResults(rxresults, CdriResult.Cancel);
         CompleteResults(txresults, CdriResult.Cancel);
      }
      protected override void Dispose(Boolean disposing)
      {
         if (disposing) Flush(); // remove pending request before releasing C-based structure

         CdriExternal.FreeResource(this);
      }

      /// <summary>
      /// Init sets this to true, so by default the resource activates itself on every Ready event
      /// and again after each deactivation.
      /// </summary>
      public Boolean ForceActive { get { return m_ForceActive; } set { m_ForceActive = value; } }

      /// <summary>
      /// An Unready or Error resource moves to WaitReady and is started natively. If a stop is
      /// still pending (WaitUnready), the state becomes WaitUnreadyRestart so that the Unready
      /// event restarts it. Ready, Active or an already pending restart need nothing more. In every
      /// case a remembered Activate is dropped and queued results are cancelled.
      /// </summary>
      protected void Start()
      {
         if (Handle != IntPtr.Zero) switch(m_State)
         {
            case CdriState.WaitUnreadyRestart:
               break;

            case CdriState.Ready:
            case CdriState.Active:
               break;

            case CdriState.Unready:
            case CdriState.Error:
               m_State = CdriState.WaitReady;

               ExternalEntryPoints.WCdriResourceStart(Handle);
               break;

            case CdriState.WaitUnready:
               m_State = CdriState.WaitUnreadyRestart;

               break;
         }

         m_Activate = false;

         CdriAsyncResult[] rxresults = CleanResults(RxResults);
         CdriAsyncResult[] txresults = CleanResults(TxResults);

         CompleteResults(rxresults, CdriResult.Cancel);
         CompleteResults(txresults, CdriResult.Cancel);
      }
      /// <summary>
      /// Starting, ready or active states go to WaitUnready with a native stop. A pending restart
      /// falls back to a plain stop, because a native stop was already issued when that state was
      /// set. A remembered Activate and queued results are dropped as in Start.
      /// </summary>
      protected void Stop()
      {
         if (Handle != IntPtr.Zero) switch (m_State)
         {
            case CdriState.Unready:
               break;

            case CdriState.WaitReady:
            case CdriState.Ready:
            case CdriState.Active:
               m_State = CdriState.WaitUnready;

               ExternalEntryPoints.WCdriResourceStop(Handle);
               break;

            case CdriState.WaitUnreadyRestart:
               m_State = CdriState.WaitUnready;
               break;
         }

         m_Activate = false;

         CdriAsyncResult[] rxresults = CleanResults(RxResults);
         CdriAsyncResult[] txresults = CleanResults(TxResults);

         CompleteResults(rxresults, CdriResult.Cancel);
         CompleteResults(txresults, CdriResult.Cancel);
      }

      /// <summary>
      /// Activates at once only in Ready. While the resource is starting or restarting, the request
      /// is remembered in m_Activate and carried out on the Ready event; other states ignore it.
      /// </summary>
      public void Activate()
      {
         if (Handle != IntPtr.Zero) switch (m_State)
         {
            case CdriState.WaitReady:
            case CdriState.WaitUnreadyRestart:
               m_Activate = true;
               break;

            case CdriState.Ready:
               ExternalEntryPoints.WCdriResourceActivate(Handle);
               break;
            
            case CdriState.Error:
            case CdriState.WaitUnready:
               break;
         }
      }
      /// <summary>
      /// Whenever a handle exists, this clears a remembered Activate and always asks the native
      /// side to deactivate. The DEACTIVE event that follows moves Active back to Ready, and the
      /// resource activates again if ForceActive is set.
      /// </summary>
      public void Deactivate()
      {
         m_Activate = false;

         if (Handle != IntPtr.Zero)
         {
            ExternalEntryPoints.WCdriResourceDeactivate(Handle);
         }
      }

      //   Private
      private void Init(CDRI_E_TYPE CdriType, CDRI_E_MODE CdriMode, Int32 grid, Int32 window)
      {
         m_State = CdriState.Unready;
         m_Result = CdriResult.Ok;
         m_ForceActive = true;

         m_ResourceMode = CdriMode;
         m_ResourceId = CdriType;

         DataGrid = grid;
         DataWindow = window;

         RxResults = new LinkedList<CdriAsyncResult>();
         RxCache = new LinkedList<CdriAsyncBuffer>();
         TxResults = new LinkedList<CdriAsyncResult>();
         TxCache = new LinkedList<CdriAsyncBuffer>();

         // Allocation is the last step, after the state, settings and all four queues exist.
         CdriExternal.AllocResource(this, CdriType, CdriMode);
      }
      //	Flush
      protected Int32 RxUnackBytes;
      /// <summary>
      /// RxUnackBytes counts received bytes not yet acknowledged to the native side, RxCacheBytes
      /// counts bytes still held in RxCache, and RxEmpty marks the end of receive data.
      /// </summary>
      protected Int32 RxCacheBytes;
      protected Boolean RxEmpty;
      protected LinkedList<CdriAsyncBuffer> RxCache;
      protected LinkedList<CdriAsyncResult> RxResults;

      /// <summary>
      /// TxUnackBytes counts posted bytes awaiting acknowledgement; TxAckBytes holds acknowledged
      /// bytes not yet matched to a whole write result.
      /// </summary>
      protected UInt64 TxUnackBytes;
      protected UInt64 TxAckBytes;
      protected Boolean TxEmpty;
      protected LinkedList<CdriAsyncBuffer> TxCache;
      protected LinkedList<CdriAsyncResult> TxResults;

      private void FlushResource()
      {
         // Clears caches and counters but leaves RxResults and TxResults alone; each caller
         // decides whether to cancel those results or replay them.
         m_Position = 0;

         TxUnackBytes = 0;
         TxAckBytes = 0;
         TxCache.Clear();
         TxEmpty = false;
         RxCache.Clear();
         RxCacheBytes = 0;
         RxUnackBytes = 0;
         RxEmpty = false;
      }
      //	Events
      internal virtual void IdleHandler()
      {
         // While Active, each idle tick retries serving pending reads from the cache; in other
         // states it does nothing.
         switch (m_State)
         {
            case CdriState.Active:
               ReadCache();
               break;
         }
      }
      /// <summary>
      /// Dispatches a native event on Head.Event. Only RX and TX carry extra data, which is read
      /// from Ptr as the full event structure; unlisted event codes are ignored.
      /// </summary>
      internal virtual void EventHandler(IntPtr Ptr, CdriEventDataHead Head)
      {
         switch (Head.Event)
         {
            case WRAP_CDRI_E_EVENT.WCDRI_EVENT_ALLOC_ERROR:
               CdriEventError(CdriResult.AllocError);
               break;

            case WRAP_CDRI_E_EVENT.WCDRI_EVENT_RUN_ERROR:
               CdriEventError(CdriResult.RunError);
               break;

            case WRAP_CDRI_E_EVENT.WCDRI_EVENT_UNREADY:
               CdriEventUnready();
               break;

            case WRAP_CDRI_E_EVENT.WCDRI_EVENT_READY:
               CdriEventReady();
               break;

            case WRAP_CDRI_E_EVENT.WCDRI_EVENT_DEACTIVE:
               CdriEventDeactive();
               break;

            case WRAP_CDRI_E_EVENT.WCDRI_EVENT_ACTIVE:
               CdriEventActive();
               break;

            case WRAP_CDRI_E_EVENT.WCDRI_EVENT_RX:
               CdriEventRx((CdriEventDataRx)Marshal.PtrToStructure(Ptr, typeof(CdriEventDataRx)));
               break;

            case WRAP_CDRI_E_EVENT.WCDRI_EVENT_RX_EMPTY:
               CdriEventRxEmpty();
               break;

            case WRAP_CDRI_E_EVENT.WCDRI_EVENT_TX:
               CdriEventTx((CdriEventDataTx)Marshal.PtrToStructure(Ptr, typeof(CdriEventDataTx)));
               break;

            case WRAP_CDRI_E_EVENT.WCDRI_EVENT_TX_EMPTY:
               CdriEventTxEmpty();
               break;
         }
      }
      /// <summary>
      /// Takes a snapshot of a result queue and empties it, so the queue is already clear when its
      /// results are completed. An empty queue gives null, which CompleteResults accepts.
      /// </summary>
      protected CdriAsyncResult[] CleanResults(LinkedList<CdriAsyncResult> list)
      {
         CdriAsyncResult[] results = null;

         if (list.Count != 0)
         {
            results = new CdriAsyncResult[list.Count];
            list.CopyTo(results, 0);
            list.Clear();
         }

         return results;
      }
      /// <summary>
      /// Marks each result done with the given code. If the handle becomes zero while results are
      /// being completed, the loop stops and later results stay unmarked.
      /// </summary>
      protected void CompleteResults(CdriAsyncResult[] results, CdriResult Result)
      {
         if (results == null) return;

         foreach (CdriAsyncResult r in results)
         {
            if (Handle == IntPtr.Zero) break;
            r.Result = Result;
            r.IsCompleted = true;
         }
      }
      /// <summary>
      /// In starting, ready or active states the caches are dropped, the state becomes Error
      /// (raising StateEvent), and only then do the queued results fail with the given code. In
      /// stopped or stopping states only the code and state are recorded. An error that arrives
      /// while already in Error changes nothing.
      /// </summary>
      protected void CdriEventError(CdriResult Result)
      {
         switch (m_State)
         {
            case CdriState.WaitReady:
            case CdriState.Ready:
            case CdriState.Active:
               FlushResource();

               CdriAsyncResult[] rxresults = CleanResults(RxResults);
               CdriAsyncResult[] txresults = CleanResults(TxResults);

               m_Result = Result;
               State = CdriState.Error;

               CompleteResults(rxresults, Result);
               CompleteResults(txresults, Result);
               break;

            case CdriState.Unready:
            case CdriState.WaitUnready:
            case CdriState.WaitUnreadyRestart:
               m_Result = Result;
               State = CdriState.Error;
               break;
         }
      }
      
      /// <summary>
      /// If a live resource drops to Unready, its queued results are cancelled. An expected stop
      /// just settles to Unready. A pending restart goes back to WaitReady and starts again without
      /// publishing Unready.
      /// </summary>
      protected void CdriEventUnready()
      {
         switch (m_State)
         {
            case CdriState.WaitReady:
            case CdriState.Ready:
            case CdriState.Active:
               FlushResource();

               CdriAsyncResult[] rxresults = CleanResults(RxResults); 
               CdriAsyncResult[] txresults = CleanResults(TxResults);

               m_Result = CdriResult.Ok;
               State = CdriState.Unready;

               CompleteResults(rxresults, CdriResult.Cancel);
               CompleteResults(txresults, CdriResult.Cancel);
               break;

            case CdriState.WaitUnready:
               m_Result = CdriResult.Ok;
               State = CdriState.Unready;

               break;

            case CdriState.WaitUnreadyRestart:
               m_State = CdriState.WaitReady;

               ExternalEntryPoints.WCdriResourceStart(Handle);
               break;
         }
      }
      /// <summary>
      /// From a stopped, starting, errored or active state, this publishes Ready and activates if
      /// that was requested or forced. A Ready event while a stop is pending only repeats the
      /// native stop request and leaves the state unchanged.
      /// </summary>
      protected void CdriEventReady()
      {
         switch (m_State)
         {
            case CdriState.Unready:
            case CdriState.WaitReady:
            case CdriState.Error:
            case CdriState.Active:
               m_Result = CdriResult.Ok;
               State = CdriState.Ready;

               if (m_Activate || m_ForceActive)
               {
                  m_Activate = false;
                  ExternalEntryPoints.WCdriResourceActivate(Handle);
               }
               break;

            case CdriState.WaitUnready:
            case CdriState.WaitUnreadyRestart:
               ExternalEntryPoints.WCdriResourceStop(Handle);

               break;
         }
      }
      /// <summary>
      /// Only Active reacts: it returns to Ready, and when ForceActive is set it asks for
      /// activation again straight away.
      /// </summary>
      protected void CdriEventDeactive()
      {
         switch (m_State)
         {
            case CdriState.Active:
               m_Result = CdriResult.Ok;
               State = CdriState.Ready;
               RxEmpty = true; // No more Rx data

               if (m_ForceActive)
               {
                  ExternalEntryPoints.WCdriResourceActivate(Handle);
               }

               break;
         }
      }
      /// <summary>
      /// Ignored when already Active. Otherwise caches are reset and Position restarts at 0. Every
      /// queued read is requested again at its recorded position, and queued writes are rebuilt
      /// into TxCache, so requests made before activation go out now. Then Active is published and
      /// the cache is drained and Tx posting starts.
      /// </summary>
      protected void CdriEventActive()
      {
         if (m_State != CdriState.Active)
         {
            FlushResource();  // Message Rx request cannot be in queue while in no-Active states

            foreach (CdriAsyncResult r in RxResults)
            {
               ReadRequest(r.Position, r.Count);
            }

            // Every pending write is split into segments again so that it is sent whole.
            foreach (CdriAsyncResult r in TxResults)
            {
               AddTxSegments(r.Buffer, r.Offset, r.Count);
            }

            m_Result = CdriResult.Ok;
            State = CdriState.Active;

            // Start Rx and Tx
            ReadCache();
            Write();
         }
      }

      //  Synchonous Rx
      public virtual void ReadRequest(Int64 Position, Int32 Count)
      {
      }

      /// <summary>
      /// Copies up to Count bytes from the head of RxCache into Buffer, removing blocks that are
      /// used up and trimming a partly read block in place. Example: blocks of 10 and 20 bytes with
      /// Count 15: the 10-byte block is removed, 5 bytes come from the second, which keeps Offset+5
      /// and Count 15, and 15 is returned. The copied bytes are then acknowledged, capped at
      /// RxUnackBytes so that counter never goes negative.
      /// </summary>
      private Int32 ReadCache(Byte[] Buffer, Int32 Offset, Int32 Count)
      {
         Int32 total = 0;
         Int32 cachesize;

         while (RxCache.Count != 0 && Count != 0)
         {
            CdriAsyncBuffer cache = RxCache.First.Value;

            // Copy
            cachesize = Count;
            if (cachesize >= cache.Count)
            {
               RxCache.Remove(cache);
               cachesize = cache.Count;
            }
            Array.Copy(cache.Buffer, cache.Offset, Buffer, Offset + total, cachesize);

            cache.Count -= cachesize;
            cache.Offset += cachesize;
            total += cachesize;
            Count -= cachesize;
            RxCacheBytes -= cachesize;
         }

         // Ack read data
         if (total != 0)
         {
            cachesize = total;
            if (cachesize > RxUnackBytes)
            {
               cachesize = RxUnackBytes;
            }

            ExternalEntryPoints.WCdriResourceDataAck(Handle, cachesize);
            RxUnackBytes -= cachesize;
         }

         return total;
      }
      /// <summary>
      /// Serves queued reads strictly in order. The head read takes what the cache holds and
      /// completes when it is full, or with a short count once receive data has ended; the loop
      /// stops at the first read still waiting. Example: a 100-byte read with 60 cached and RxEmpty
      /// set completes with CompleteCount 60.
      /// </summary>
      private void ReadCache()
      {
         while (RxResults.Count != 0)
         {
            // Refine pending queue Buffer
            CdriAsyncResult r = RxResults.First.Value;

            r.CompleteCount += ReadCache(r.Buffer, r.Offset + r.CompleteCount, r.Count - r.CompleteCount);

            // Complete results
            if (r.Count == r.CompleteCount || RxEmpty == true)
            {
               RxResults.Remove(r);
               r.IsCompleted = true;

               if (Handle == IntPtr.Zero) break; // Reset IRP queue while processing IRP completion
            }
            else
            {
               break;
            }
         }
      }
      //  Asynchronous Rx
      protected virtual void CdriEventRx(CdriEventDataRx Data)
      {
         // Received blocks are accepted only while Active; in any other state CdriEventError
         // reports RxDataWhileUnreadyError.
         switch (m_State)
         {
            case CdriState.Active:

               CdriAsyncBuffer buffer = new CdriAsyncBuffer(Data.Data, Data.Size);

               RxCache.AddLast(buffer);
               // RxUnackBytes keeps these bytes until ReadCache acknowledges them, and
               // RxCacheBytes keeps them until they are copied out.
               RxUnackBytes += Data.Size;
               RxCacheBytes += Data.Size;

               if (RxDataEvent != null)
               {
                  RxDataEvent(this, RxCacheBytes);
               }

               ReadCache();

               break;

            default:
               CdriEventError(CdriResult.RxDataWhileUnreadyError);
               break;
         }
      }
      protected void CdriEventRxEmpty()
      {
         switch (m_State)
         {
            case CdriState.Active:
               RxEmpty = true;
               ReadCache();

               break;

            default:
               CdriEventError(CdriResult.RxEmptyWhileUnreadyError);
               break;
         }
      }
      /// <summary>
      /// Only queues the request: the position is reserved and advanced by count at once.
      /// ReadRequest is called now only when Active; otherwise CdriEventActive requests the read
      /// later. count may not exceed DataWindow.
      /// </summary>
      public override IAsyncResult BeginRead(Byte[] Buffer, Int32 offset, Int32 count, System.AsyncCallback callback, Object state)
      {
         if (Buffer == null) throw new ArgumentNullException("Buffer");
         if (offset < 0) throw new ArgumentOutOfRangeException(offset.ToString());
         if (offset + count > Buffer.Length) throw new ArgumentException(offset.ToString());
         if (count < 0) throw new ArgumentOutOfRangeException(count.ToString());
         if (count > DataWindow) throw new ArgumentException(count.ToString());

         if (Handle == IntPtr.Zero) throw new ObjectDisposedException(this.ToString());

         CdriAsyncResult result = new CdriAsyncResult(callback, state);

         result.Buffer = Buffer;
         result.Offset = offset;
         result.Count = count;
         result.Position = m_Position;

         m_Position += count;

         RxResults.AddLast(result);

         switch (m_State)
         {
            case CdriState.Active:
               ReadRequest(result.Position, result.Count);
               break;
         }

         return result;
      }
      /// <summary>
      /// Never waits. It returns CompleteCount only for a result that is already complete, and that
      /// count can fall short of the request once receive data has ended. It throws while the read
      /// is still pending.
      /// </summary>
      public override Int32 EndRead(IAsyncResult asyncResult)
      {
         CdriAsyncResult result = (CdriAsyncResult)asyncResult;
         if (asyncResult.IsCompleted == true)
         {
            return result.CompleteCount;
         }

         throw new SystemException("Asynchronous wait read not supported");
      }

      /// <summary>
      /// Returns only what is cached at this moment, possibly 0, without changing Position or the
      /// queued BeginRead results.
      /// </summary>
      public override Int32 Read(Byte[] Buffer, Int32 offset, Int32 count)
      {
         return ReadCache(Buffer, offset, count);
      }
      public override Int32 ReadByte()
      {
         Byte[] Buffer = new Byte[1];

         if (ReadCache(Buffer, 0, 1) == 1)
         {
            return Buffer[0];
         }
         else
         {
            return 0;
         }
      }

      //  Asynchronous Tx
      private void Write()
      {
         // Posts segments while unacknowledged bytes are within DataWindow. The check comes before
         // each post, so the last post can pass the window by up to one segment. Example: window
         // 1048576, 1040000 unacknowledged, a 32768-byte segment: it is posted, leaving 1072768,
         // and the loop stops.
         while (TxUnackBytes <= (UInt64)DataWindow && TxCache.Count != 0)
         {
            CdriAsyncBuffer cache = TxCache.First.Value;

            IntPtr cacheptr;
            IntPtr seghandle;

            // Each segment is copied into a native buffer allocated for its size and then posted;
            // the cache entry is removed only after posting.
            seghandle = ExternalEntryPoints.WCdriResourceAllocDataSeg(Handle, out cacheptr, cache.Count);
            Marshal.Copy(cache.Buffer, cache.Offset, cacheptr, cache.Count);
            ExternalEntryPoints.WCdriResourcePost(Handle, seghandle);

            TxUnackBytes += (UInt64)cache.Count;
            TxCache.Remove(cache);
         }
      }
      /// <summary>
      /// Acknowledgements are valid only while Active and never above TxUnackBytes; otherwise
      /// CdriEventError puts the stream into Error. Acknowledged bytes build up in TxAckBytes and
      /// complete writes in order, each once it is wholly covered. Example: writes of 100 and 50
      /// with an ack of 120: the first completes, 20 remain in TxAckBytes, and the second waits.
      /// Posting then resumes because the window has room again.
      /// </summary>
      protected void CdriTxAck(UInt64 Ack)
      {
         switch (m_State)
         {
            case CdriState.Active:
               break;

            default:
               CdriEventError(CdriResult.TxDataAcknowledgeWhileUnreadyError);
               return;
         }

         if (TxUnackBytes < Ack)
         {
            CdriEventError(CdriResult.TxDataAcknowledgeMismatchError);
            return;
         }

         TxUnackBytes -= Ack;
         TxAckBytes += Ack;

         while (TxResults.Count != 0)
         {
            CdriAsyncResult result = TxResults.First.Value;

            if ((UInt64)result.Count > TxAckBytes)
            {
               break;
            }

            TxAckBytes -= (UInt64)result.Count;

            TxResults.Remove(result);
            result.IsCompleted = true;
         }

         Write();
      }
      protected void CdriEventTx(CdriEventDataTx Data)
      {
         CdriTxAck(Data.Ack);
      }
      protected void CdriEventTxEmpty()
      {
         // Outside Active, a TX_EMPTY event is reported as TxEmptyWhileUnreadyError.
         switch (m_State)
         {
            case CdriState.Active:
               TxEmpty = true;

               break;

            default:
               CdriEventError(CdriResult.TxEmptyWhileUnreadyError);
               break;
         }
      }
      /// <summary>
      /// Adds a write to the Tx cache in segments of at most DataGrid bytes. Example: count 70000
      /// with grid 32768 gives segments of 32768, 32768 and 4464.
      /// </summary>
      private void AddTxSegments(Byte[] Buffer, Int32 offset, Int32 count)
      {
         Int32 txgrid;

         // A zero count adds no segments.
         for (Int32 total = 0; total < count; )
         {
            txgrid = count - total;
            if (txgrid > DataGrid) txgrid = DataGrid;

            TxCache.AddLast(new CdriAsyncBuffer(Buffer, offset + total, txgrid));

            total += txgrid;
         }
      }
      /// <summary>
      /// The result and its segments are queued in every state, but segments are posted only when
      /// Active. On activation CdriEventActive clears TxCache and rebuilds it from TxResults, so
      /// segments queued while not Active are rebuilt then. count may not exceed DataWindow.
      /// </summary>
      public override IAsyncResult BeginWrite(Byte[] Buffer, Int32 offset, Int32 count, System.AsyncCallback callback, Object state)
      {
         if (Buffer == null) throw new ArgumentNullException("Buffer");
         if (offset < 0) throw new ArgumentOutOfRangeException(offset.ToString());
         if (offset + count > Buffer.Length) throw new ArgumentException(offset.ToString());
         if (count < 0) throw new ArgumentOutOfRangeException(count.ToString());
         if (count > DataWindow) throw new ArgumentException(count.ToString());

         if (Handle == IntPtr.Zero) throw new ObjectDisposedException(this.ToString());

         //   Add to results
         CdriAsyncResult result = new CdriAsyncResult(callback, state);

         result.Buffer = Buffer;
         result.Offset = offset;
         result.Count = count;
         result.Position = m_Position;

         m_Position += count;

         TxResults.AddLast(result);

         //   Add segments to cache
         AddTxSegments(Buffer, offset, count);

         //   Write requests
         switch (m_State)
         {
            case CdriState.Active:
               break;
            default:
               return result;
         }

         Write();

         return result;
      }
      /// <summary>
      /// Returns only for a write that is already complete, either acknowledged in full or
      /// cancelled or failed; it never waits and throws while the write is pending.
      /// </summary>
      public override void EndWrite(IAsyncResult asyncResult)
      {
         CdriAsyncResult result = (CdriAsyncResult)asyncResult;

         if (asyncResult.IsCompleted == true)
         {
            return;
         }

         throw new SystemException("Asynchronous wait write not supported");
      }

      /// <summary>
      /// Only the asynchronous BeginWrite path exists; synchronous writes always throw.
      /// </summary>
      public override void Write(Byte[] Buffer, Int32 offset, Int32 count)
      {
         throw new SystemException("Synchronous write not supported");
      }
      public override void WriteByte(Byte value)
      {
         throw new SystemException("Synchronous write not supported");
      }
   }
}
