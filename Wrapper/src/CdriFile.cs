/*
 * Copies a single file between a local FileStream and a remote CdriStream in either direction,
 * reporting progress through State and Complete, both of which raise StateChanged. DownloadFile
 * and UploadFile first reset everything with Close, then open both ends, subscribe to the stream's
 * StateEvent and call Open last. When the stream reports Active, a request loop keeps up to
 * DataWindow bytes in flight in chunks of at most DataGrid bytes. Each completion callback
 * accounts for its bytes, updates the percentage and refills the window until the stream or file
 * length is reached. Failures store FailureReason, set SourceError or DestinationError, and then
 * Close, which clears counters and names and ends in Closed. Disposing the component also closes
 * it.
 */
using System;
using System.ComponentModel;
using System.IO;
using CommonUtils;

namespace Wrapper
{
    public class CdriFile : Component
    {
        public event EventHandler<EventArgs> StateChanged;

        public string FullSourceName;
        public string FullDestinationName;
        public string FailureReason;

        /// <summary>
        /// The *RequestBytes counters track bytes already requested, while ReadBytes and WriteBytes
        /// track bytes already completed. Their difference is the amount currently in flight.
        /// </summary>
        private long ReadRequestBytes = 0;
        private long ReadBytes = 0;
        private long WriteBytes = 0;
        private long WriteRequestBytes = 0;

        private int m_Complete = 0;
        private CdriFileState m_FileState;
        protected string SourceName;
        protected string DestinationName;
        protected CdriStream CdriStream;
        protected FileStream FileStream;
        private System.ComponentModel.IContainer components;

        public CdriFile()
        {
            Init();
        }

        public CdriFile(System.ComponentModel.IContainer container)
        {
            container.Add(this);
            Init();
        }

        [Browsable(false)]
        public CdriFileState State
        {
            get
            {
                return m_FileState;
            }
            protected set
            {
                // Like Complete below, it raises StateChanged only when the value actually
                // changes.
                if (m_FileState == value)
                    return;
                m_FileState = value;
                if (StateChanged == null)
                    return;
                StateChanged(this, new EventArgs());
            }
        }

        [Browsable(false)]
        public int Complete
        {
            get
            {
                return m_Complete;
            }
            protected set
            {
                if (m_Complete == value)
                    return;
                m_Complete = value;
                if (StateChanged == null)
                    return;
                StateChanged(this, new EventArgs());
            }
        }

        private void Init()
        {
            InitializeComponent();
            this.Disposed += DisposedEventHandler;
            State = CdriFileState.Closed;
            FailureReason = String.Empty;
            SourceName = String.Empty;
            FullSourceName = String.Empty;
            DestinationName = String.Empty;
            FullDestinationName = String.Empty;
        }

        private void DisposedEventHandler(object sender, EventArgs args)
        {
            Close();
        }

        public void Close()
        {
            if (this.CdriStream != null)
            {
                this.CdriStream.Close();
                this.CdriStream = null;
            }
            if (FileStream != null)
            {
                FileStream.Close();
                FileStream = null;
            }

            WriteRequestBytes = 0;
            WriteBytes = 0;
            ReadRequestBytes = 0;
            ReadBytes = 0;
            // The progress is reset through the field, so no separate StateChanged is raised for
            // it. The final State assignment raises one only if the state was not already Closed.
            m_Complete = 0;

            FailureReason = String.Empty;

            SourceName = String.Empty;
            FullSourceName = String.Empty;
            DestinationName = String.Empty;
            FullDestinationName = String.Empty;
            
            State = CdriFileState.Closed;
        }

        /// <summary>
        /// Progress is ReadBytes*100/Length, so 250 of 1000 bytes gives 25. Each chunk is appended
        /// at the FileStream's current position, which means chunks must complete in the order they
        /// were requested. The length check comes before the success check, so the last chunk
        /// finishes as Complete.
        /// </summary>
        private void DownloadRead(IAsyncResult r)
        {
            CdriAsyncResult Result = (CdriAsyncResult)r;
            int count = this.CdriStream.EndRead(Result);
            ReadBytes += count;
            Complete = (int)(ReadBytes * 100 / this.CdriStream.Length);

            FileStream.Write(Result.Buffer, 0, count);
            WriteBytes += count;

            if (WriteBytes >= this.CdriStream.Length)
            {
                State = CdriFileState.Complete;
                return;
            }
            if (Result.IsSuccesful())
            {
                DownloadReadRequest();
                return;
            }
            // Close clears FailureReason immediately afterwards, so the reason can only be read by
            // a StateChanged handler while State is SourceError.
            FailureReason = Result.GetFailureReason();
            State = CdriFileState.SourceError;
            Close();
        }

        private void DownloadReadRequest()
        {
            // Example with DataWindow 4096, DataGrid 1024, a length of 2500 and nothing requested
            // yet: the loop issues 1024, 1024 and 452 bytes. The remaining size is then 0, so it
            // stops even though the window is not full.
            long length = ReadRequestBytes - ReadBytes;
            while (length < this.CdriStream.DataWindow)
            {
                long RemainingSize = this.CdriStream.Length;
                RemainingSize -= ReadRequestBytes;

                int ReadSize;
                if (RemainingSize > this.CdriStream.DataGrid)
                    ReadSize = this.CdriStream.DataGrid;
                else
                    ReadSize = (int)RemainingSize;

                if (ReadSize == 0)
                    break;

                // Each request gets its own buffer, which comes back as Result.Buffer in
                // DownloadRead.
                this.CdriStream.BeginRead(new byte[ReadSize], 0, ReadSize, DownloadRead, null);
                length += ReadSize;
                ReadRequestBytes += ReadSize;
            }
        }

        /// <summary>
        /// Handles the stream's StateEvent and ignores every state except Error and Active. A
        /// zero-length source completes without issuing any read.
        /// </summary>
        private void DownloadStarted(Wrapper.CdriStream resource)
        {
            CdriState ResourceState = this.CdriStream.State;
            switch (ResourceState)
            {
                case CdriState.Error:
                    {
                        FailureReason = this.CdriStream.LastResult.ToString();
                        State = CdriFileState.SourceError;
                        Close();
                        break;
                    }
                case CdriState.Active:
                    {
                        State = CdriFileState.Downloading;
                        if (this.CdriStream.Length == 0)
                        {
                            State = CdriFileState.Complete;
                            break;
                        }
                        DownloadReadRequest();
                        break;
                    }
            }
        }

        public void DownloadFile(CdriAddr storage, string source, int FileId, string destination)
        {
            Close();
            SourceName = source;
            DestinationName = destination;

            try
            {
                // Any FileId other than -1 opens the source by database id; -1 opens it by storage
                // address and path.
                if (FileId != -1)
                    this.CdriStream = new CdriFileStream(FileId, FileMode.Open, FileAccess.Read);
                else
                    this.CdriStream = new CdriFileStream(storage, SourceName, FileMode.Open, FileAccess.Read);
                this.CdriStream.StateEvent += new CdriStream.CdriStreamStateDelegate(DownloadStarted);
            }
            catch (Exception e)
            {
                FailureReason = e.Message;
                State = CdriFileState.SourceError;
                Close();
                return;
            }

            try
            {
                // FileMode.Create truncates an existing destination file.
                FileStream = new FileStream(DestinationName, FileMode.Create, FileAccess.Write, FileShare.Write);
            }
            catch (Exception e)
            {
                FailureReason = e.Message;
                State = CdriFileState.DestinationError;
                Close();
                return;
            }

            // Close has already emptied FullSourceName, so the headed name is appended either to
            // nothing or to the "Id=n;" prefix.
            if (FileId != -1)
                FullSourceName = "Id=" + FileId.ToString() + ";";
            FullSourceName += CdriStoragePath.BuildStorageHeadedName(this.CdriStream.Address, SourceName);
            FullDestinationName = DestinationName;
            State = CdriFileState.Connecting;

            // Open comes last so that state events only arrive once both ends exist and the names
            // are set.
            this.CdriStream.Open();
        }

        /// <summary>
        /// Mirrors DownloadRead for uploads, measuring progress against the local file length and
        /// mapping failures to DestinationError.
        /// </summary>
        private void UploadWrite(IAsyncResult r)
        {
            CdriAsyncResult Result = (CdriAsyncResult)r;
            this.CdriStream.EndWrite(Result);
            WriteBytes += Result.Count;
            Complete = (int)(WriteBytes * 100 / FileStream.Length);

            if (WriteBytes >= FileStream.Length)
            {
                State = CdriFileState.Complete;
                return;
            }
            if (Result.IsSuccesful())
            {
                UploadReadRequest();
                return;
            }
            FailureReason = Result.GetFailureReason();
            State = CdriFileState.DestinationError;
            Close();
        }

        private void UploadReadRequest()
        {
            long length = WriteRequestBytes - WriteBytes;
            while (length < this.CdriStream.DataWindow)
            {
                long RemainingSize = FileStream.Length;
                RemainingSize -= WriteRequestBytes;

                int WriteSize;
                if (RemainingSize > this.CdriStream.DataGrid)
                    WriteSize = this.CdriStream.DataGrid;
                else
                    WriteSize = (int)RemainingSize;
                if (WriteSize == 0)
                    break;

                byte[] RemBuffer = new byte[WriteSize];
                // FileStream.Read may return fewer bytes than requested, so only the count
                // actually read is sent and counted.
                WriteSize = FileStream.Read(RemBuffer, 0, WriteSize);
                this.CdriStream.BeginWrite(RemBuffer, 0, WriteSize, UploadWrite, null);
                length += WriteSize;
                WriteRequestBytes += WriteSize;
            }
        }

        /// <summary>
        /// The stream is the destination here, so a stream error is reported as DestinationError,
        /// unlike during a download.
        /// </summary>
        protected void UploadStarted(Wrapper.CdriStream resource)
        {
            CdriState ResourceState = this.CdriStream.State;
            switch (ResourceState)
            {
                case CdriState.Error:
                    {
                        FailureReason = this.CdriStream.LastResult.ToString();
                        State = CdriFileState.DestinationError;
                        Close();
                        break;
                    }
                case CdriState.Active:
                    {
                        State = CdriFileState.Uploading;
                        if (FileStream.Length == 0)
                        {
                            State = CdriFileState.Complete;
                            break;
                        }
                        UploadReadRequest();
                        break;
                    }
            }
        }

        public void UploadFile(string source, CdriAddr storage, string destination)
        {
            Close();
            SourceName = source;
            DestinationName = destination;

            try
            {
                // The local source is opened read-only; a failure here is a SourceError.
                FileStream = new FileStream(SourceName, FileMode.Open, FileAccess.Read);
            }
            catch (Exception e)
            {
                FailureReason = e.Message;
                State = CdriFileState.SourceError;
                Close();
                return;
            }

            try
            {
                this.CdriStream = new CdriFileStream(storage, DestinationName, FileMode.Create, FileAccess.Write);
                this.CdriStream.StateEvent += new CdriStream.CdriStreamStateDelegate(UploadStarted);
            }
            catch (Exception e)
            {
                FailureReason = e.Message;
                State = CdriFileState.DestinationError;
                Close();
                return;
            }

            FullSourceName = SourceName;
            FullDestinationName = CdriStoragePath.BuildStorageHeadedName(this.CdriStream.Address, DestinationName);
            State = CdriFileState.Connecting;

            this.CdriStream.Open();
        }

        /// <summary>
        /// components is never assigned in this class. The base call is what raises Disposed, which
        /// runs Close through DisposedEventHandler.
        /// </summary>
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
        }
    }
}
