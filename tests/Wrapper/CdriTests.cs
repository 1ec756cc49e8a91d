/*
 * Runs device-storage file transfers through CdriFile and CdriStorage against the logged-in test
 * device, and pumps the wrapper's event loop until each transfer settles. Run records each state
 * the file reaches other than Closed, loops until a terminal state or ten seconds pass, then
 * closes the file. The transfer test uploads random bytes, downloads them back and compares them.
 * It then checks that a missing file fails at the source and an upload after logout fails at the
 * destination. The storage test checks that closing with a list pending raises only Close.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using TracePrintGenerated;
using Wrapper;
using Xunit;

namespace Tests.Wrapper
{
    [Collection("Wrapper")]
    public class CdriTests
    {
        /// <summary>Runs the transfer to its end; returns the state it ended in (before closing).</summary>
        static CdriFileState Run(CdriFile file)
        {
            CdriFileState end = file.State;
            // Closed is skipped because the Close at the end of Run may raise StateChanged, and
            // that must not overwrite the state the caller asserts on.
            file.StateChanged += delegate { if (file.State != CdriFileState.Closed) end = file.State; };
            Stopwatch sw = Stopwatch.StartNew();
            // Stops on one of three terminal states or after 10 s. On a timeout the last state
            // reached is returned, so the failed assert shows where the transfer stopped.
            while (end != CdriFileState.Complete && end != CdriFileState.SourceError &&
                   end != CdriFileState.DestinationError && sw.ElapsedMilliseconds < 10000)
            {
                // Transfer progress arrives only through the wrapper's event processing, so
                // without this call the state would never change.
                WrapperMain.ProcessEvents();
                Thread.Sleep(1);
            }
            file.Close();
            return end;
        }

        [Fact]
        public void FileGoesToTheDeviceStorageAndBack()
        {
            string dir = Path.Combine(Path.GetTempPath(), "cdri_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            TestDevice.LogIn();
            try
            {
                byte[] data = new byte[100000];
                // Seed 1 gives the same content on every run.
                new Random(1).NextBytes(data);
                string local = Path.Combine(dir, "a.wav");
                File.WriteAllBytes(local, data);
                CdriAddr va = new CdriAddr("VA");
                va.SetLogStorageAddr(FS_E_LOG_STORAGE_SERVICE.VA);

                CdriFile up = new CdriFile();
                up.UploadFile(local, va, "a.wav");
                Assert.Equal(CdriFileState.Complete, Run(up));

                CdriFile down = new CdriFile();
                string back = Path.Combine(dir, "b.wav");
                down.DownloadFile(va, "a.wav", -1, back);
                Assert.Equal(CdriFileState.Complete, Run(down));
                // A byte-for-byte comparison, so one lost or changed byte fails the test.
                Assert.Equal(data, File.ReadAllBytes(back));

                // A file the storage does not hold fails at the source.
                CdriFile missing = new CdriFile();
                missing.DownloadFile(va, "none.wav", -1, Path.Combine(dir, "c.wav"));
                Assert.Equal(CdriFileState.SourceError, Run(missing));

                // Without a device the file does not get there.
                WrapperMain.LogoutWithoutPrompts();
                // The logout above runs first, so this upload has no connection to reach.
                CdriFile offline = new CdriFile();
                offline.UploadFile(local, va, "d.wav");
                Assert.Equal(CdriFileState.DestinationError, Run(offline));
            }
            finally
            {
                // Logging out again here also covers an assert that failed before the in-test
                // logout.
                WrapperMain.LogoutWithoutPrompts();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void StorageClosesWhileAListIsPending()
        {
            TestDevice.LogIn();
            try
            {
                CdriAddr va = new CdriAddr("VA");
                va.SetLogStorageAddr(FS_E_LOG_STORAGE_SERVICE.VA);
                CdriStorage storage = new CdriStorage();
                var states = new System.Collections.Generic.List<CdriStorageState>();
                // Each state is recorded in order, so the assert proves that no other state, such
                // as an error from the cancelled list, was raised.
                storage.StateChanged += (s, e) => states.Add(e.State);
                storage.Open(va);
                storage.List("", null);
                storage.Close();
                // The pending list is cancelled with the close; it is no error.
                Assert.Equal(new[] { CdriStorageState.Close }, states.ToArray());
            }
            finally
            {
                WrapperMain.LogoutWithoutPrompts();
            }
        }
    }
}
