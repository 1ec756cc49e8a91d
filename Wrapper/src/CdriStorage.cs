/*
 * Gives access to one remote storage through a single CdriStorageStream held in Stream; null means
 * closed. Open creates and subscribes the stream for an address. Stream state changes are
 * translated into CdriStorageState values and raised through StateChanged. The List, GetInfo,
 * Rename, create and delete calls are dropped while closed. Otherwise their completion is reported
 * as a Result state carrying the async result, or as an Error state followed by closing the whole
 * storage. Native notifications are forwarded as a Notify state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Wrapper
{
    public class CdriStorage : Component
    {
        public event EventHandler<CdriStorageEventArgs> StateChanged;

        internal CdriStorageStream Stream;
        private CdriStorageState m_State;
        private System.ComponentModel.IContainer components;
        public CdriStorage()
        {
            Init();
        }

        public CdriStorage(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            Init();
        }

        private void SetState(CdriStorageState state, string message, CdriStorageAsyncResult Result)
        {
            // The state is stored even when nobody is subscribed. Addr in the event is null once
            // Stream has been cleared.
            m_State = state;
            if (StateChanged != null)
            {
                CdriStorageEventArgs args = new CdriStorageEventArgs(
                    Stream == null ? null : Stream.Address,
                    state,
                    message,
                    Result);
                StateChanged(this, args);
            }
        }

        private void Init()
        {
            InitializeComponent();
            this.Disposed += DisposedEventHandler;
            m_State = CdriStorageState.Close;
        }

        private void DisposedEventHandler(object sender, EventArgs args)
        {
            Close();
        }

        public void Close()
        {
            if (Stream != null)
            {
                // Listeners get the Close state while Stream is still set, so the event carries
                // the storage address.
                SetState(CdriStorageState.Close, null, null);
                // Stream is null before the native close, so the pending operations it cancels
                // find the storage closed.
                CdriStorageStream stream = Stream;
                Stream = null;
                stream.Close();
                // Handlers are detached only after the native close. Any state event raised during
                // the close still reaches StorageOperationStarted, which returns because Stream is
                // already null.
                stream.StateEvent -= StorageOperationStarted;
                stream.NotifyEvent -= StorageNotify;
            }
            m_State = CdriStorageState.Close;
        }

        private void StorageOperationComplete(IAsyncResult r)
        {
            CdriStorageAsyncResult Result = (CdriStorageAsyncResult)r;
            // A completion arriving after the storage was closed is ignored without calling
            // EndOperation.
            CdriStorageStream stream = Stream;
            if (stream == null)
                return;
            stream.EndOperation(r);
            if (Result.IsSuccesful())
            {
                // On success the async result itself is delivered, so listeners read its
                // CdriStorageInfoList and Operation.
                SetState(CdriStorageState.Result, null, Result);
            }
            else
            {
                // Any failed operation closes the whole storage after reporting the reason.
                SetState(CdriStorageState.Error, Result.GetFailureReason(), null);
                Close();
            }
        }

        /// <summary>
        /// It only tests whether a stream exists, so operations requested while closed are silently
        /// dropped.
        /// </summary>
        public bool BeginOp()
        {
            if (Stream == null)
                return false;
            return true;
        }

        public void List(string Path, object Ref)
        {
            if (BeginOp())
                Stream.List(Path, StorageOperationComplete, Ref);
        }

        public void GetInfo(string Path, object Ref)
        {
            if (BeginOp())
                Stream.GetInfo(Path, StorageOperationComplete, Ref);
        }

        public void Rename(string Path, string NewPath, object Ref)
        {
            if (BeginOp())
                Stream.Rename(Path, NewPath, StorageOperationComplete, Ref);
        }

        public void CreateDirectory(string Path, object Ref)
        {
            if (BeginOp())
                Stream.CreateDir(Path, StorageOperationComplete, Ref);
        }

        public void DeleteFile(string Path, object Ref)
        {
            if (BeginOp())
                Stream.DeleteFile(Path, StorageOperationComplete, Ref);
        }

        public void RecursiveDeleteDirectory(string Path, object Ref)
        {
            if (BeginOp())
                Stream.RecursiveDeleteDir(Path, StorageOperationComplete, Ref);
        }

        /// <summary>
        /// Unready is reported as Close, Active as Open, and Error as Error followed by Close; any
        /// other stream state is ignored.
        /// </summary>
        private void StorageOperationStarted(Wrapper.CdriStream resource)
        {
            if (Stream == null)
                return;
            CdriState ResourceState = Stream.State;
            switch (ResourceState)
            {
                case CdriState.Unready:
                    SetState(CdriStorageState.Close, null, null);
                    break;
                case CdriState.Active:
                    SetState(CdriStorageState.Open, null, null);
                    break;
                case CdriState.Error:
                    {
                        SetState(CdriStorageState.Error, Stream.LastResult.ToString(), null);
                        Close();
                        break;
                    }
            }
        }

        private void StorageNotify(CdriStorageStream resource)
        {
            if (Stream == null)
                return;
            if (StateChanged != null)
            {
                // Notifications carry only the address, with no message or result.
                CdriStorageEventArgs args = new CdriStorageEventArgs(
                    Stream.Address,
                    CdriStorageState.Notify,
                    null,
                    null);
                StateChanged(this, args);
            }
        }

        public void Open(CdriAddr Addr)
        {
            if (Stream != null)
            {
                // Reopening the same address does nothing; a different address closes the current
                // stream first.
                if (Stream.Address.Equals(Addr))
                    return;
                Close();
            }
            Stream = new CdriStorageStream(Addr);
            // Handlers are attached before Open so that no early state event is missed.
            Stream.StateEvent += StorageOperationStarted;
            Stream.NotifyEvent += StorageNotify;
            Stream.Open();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }

    /// <summary>
    /// Payload of StateChanged. Message is set only for Error, and Result only for successful
    /// operations.
    /// </summary>
    public class CdriStorageEventArgs : EventArgs
    {
        public CdriAddr Addr;
        public CdriStorageState State;
        public string Message;
        public CdriStorageAsyncResult Result;
        public CdriStorageEventArgs(CdriAddr addr, CdriStorageState state, String message, CdriStorageAsyncResult result)
        {
            Addr = addr;
            State = state;
            Message = message;
            Result = result;
        }
    }
}
