/*
 * Keeps a client copy of cloud documents in step with a server. Initialize stores the last
 * confirmed server package and starts a worker around DoSyncToServer, and each Sync call hands a
 * pass to that worker. A pass snapshots the local database and either uploads it whole (Full mode)
 * or sends per-document JSON diffs against the confirmed package (Diff mode). The reply callbacks
 * clear awaitingReply, make the sent snapshot the confirmed package on success and choose the next
 * mode. Sending and replying share serverPackage, localPackage, syncMode and awaitingReply.
 */
using Gravity;
using JsonDiffPatchDotNet;
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Gravity.ColorRoad
{
    public class CloudStorageService : MonoBehaviour
    {
        public enum SyncMode
        {
            Full, Diff
        }

        /// <summary>
        /// Last package the server confirmed, and the baseline every Diff pass compares against.
        /// </summary>
        private CloudDocumentPackage serverPackage;
        /// <summary>
        /// Snapshot taken by the latest sending pass; it becomes serverPackage only when its reply
        /// reports success.
        /// </summary>
        private CloudDocumentPackage localPackage;

        public bool EnableSync
        {
            get { return enableSync; }
            set
            {
                enableSync = value;
            }
        }

        public float syncPeriod = 60.0f;
        public int uploadRetry = 2;  // retry count for upload failure
        public bool enableDebug = true;

        private JsonDiffPatch jdp;

        private SyncMode syncMode = SyncMode.Full;
        private bool initialized;
        private bool enableSync;
        private bool awaitingReply;  // a sent snapshot is not confirmed or refused yet
        /// <summary>
        /// Counts consecutive failed uploads; the first successful upload resets it to zero.
        /// </summary>
        private int uploadCounter;
        private WorkerThread worker;
        private Timer timer;

        private Stopwatch sw;

        public static CloudStorageService Instance
        {
            // Unity's overloaded null test also treats a destroyed component as missing, so a
            // stale reference triggers a fresh scene search; the result is null when no instance
            // exists.
            get {
                if ( !instance )  {
                    instance = FindObjectOfType( typeof( CloudStorageService ) ) as CloudStorageService;
                    if ( !instance )  {
                        Debug.Log( "Can not find CloudStorageService instance" );
                    }
                }
                return instance;
            }
        }

        private static CloudStorageService instance = null;

        void Awake()
        {
            instance = this;
            timer.Duration = syncPeriod;
            jdp = new JsonDiffPatch();
            sw = new Stopwatch();
        }

        void OnDisable()
        {
            // Cleared so that the next Instance access searches the scene again.
            instance = null;
        }

        //All function about Synchronizing between client & server.

        public void Initialize( CloudDocumentPackage serverPackage, SyncMode mode )
        {
            initialized = true;
            this.serverPackage = serverPackage;
            this.syncMode = mode;
            this.enableSync = true;
            awaitingReply = false;

            // The worker is built around DoSyncToServer, so each Sync runs one pass of it.
            worker = new WorkerThread( new Action( DoSyncToServer ) );
            worker.Start();
        }

        public void Shutdown()
        {
            initialized = false;
            enableSync = false;
            serverPackage = null;
            localPackage = null;
            // Stop is called on the worker that Initialize created, so Shutdown must come after
            // Initialize.
            worker.Stop();
        }

        public void Sync()
        {
            if ( !initialized )  {
                Debug.LogError( "CloudStorageService is not initialized." );
                return;
            }

            worker.DoWork();
        }

        // callback when server sent the result of sync
        private void OnReplySyncCloudDocument( CloudStorageResult result )
        {
            awaitingReply = false;

            if ( result != CloudStorageResult.Success )
            {
                Debug.LogErrorFormat( "OnReplySyncCloudDocument, result={0}", result );
                // On failure the confirmed package is kept, and the next pass falls back to a
                // whole upload instead of another diff against the same baseline.
                this.syncMode = SyncMode.Full;
                return;
            }

            // 성공 처리
            serverPackage = localPackage;
            // The snapshot just accepted is now the baseline, so later passes send only changes
            // made since it.
            this.syncMode = SyncMode.Diff;
        }

        // callback when server returned the result of upload
        private void OnReplyUploadCloudDocument( CloudStorageResult result )
        {
            awaitingReply = false;
            if ( result != CloudStorageResult.Success )
            {
                Debug.LogErrorFormat( "OnReplyUploadCloudDocument, result={0}", result );

                // With uploadRetry at 2, the first two failures raise the counter to 1 and then 2
                // and keep Full mode for another try; the third failure finds 2 >= 2 and turns
                // sync off.
                if ( uploadCounter >= uploadRetry )  {
                    enableSync = false;  // retry count exceeded
                    return;
                }

                ++uploadCounter;
            }
            else  {
                uploadCounter = 0;  // reset

                this.syncMode = SyncMode.Diff;
                serverPackage = localPackage;
            }
        }

        private void DoSyncToServer()
        {
            // localPackage is the snapshot the next reply confirms, so it is not replaced until
            // that reply has come.
            if ( awaitingReply )
                return;

            if ( enableDebug )  {
                sw.Reset();
                sw.Start();
            }

            // A fresh snapshot is taken on every run that is not waiting for a reply. In Full mode it
            // is sent whole; in Diff mode it is compared with the last confirmed server state.
            localPackage = DatabaseService.Instance.CreateDocumentPackage();

            // Used only by the debug log; false means Diff mode found nothing to send.
            bool requested = true;

            if ( syncMode == SyncMode.Full )
            {
                // Set before sending, so any pass that starts before a reply callback runs returns
                // at once.
                awaitingReply = true;
                ClientNetworkService.Instance.ServerService.UploadCloudDocument( localPackage );
            }
            else
            {
                // create patch package
                CloudPatchPackage package = CreatePatch();

                if ( CheckChanged( package ) )  {
                    awaitingReply = true;
                    ClientNetworkService.Instance.ServerService.SyncCloudDocument( package );
                }
                else  {  // skip to send update request due to no changed.
                    requested = false;
                }
            }

            if ( enableDebug )  {
                sw.Stop();
                Debug.LogFormat( "SyncToServer, elapsed={0}ms, mode={1}, changed={2}", 
                    sw.Elapsed.TotalMilliseconds, syncMode, requested );
            }
        }

        private bool CheckChanged( CloudPatchPackage package )
        {
            bool changed = false;
            // The |= chain tests all four parts, and the package counts as changed when any one of
            // them does.
            changed |= CheckChanged( package.player );
            changed |= CheckChanged( package.inventory );
            changed |= CheckChanged( package.state );
            changed |= CheckChanged( package.version );
            return changed;
        }

        private bool CheckChanged( CloudPatch patch )
        {
            // A version change counts even when the data diff is null.
            if ( patch.sourceDocVersion != patch.targetDocVersion )
                return true;

            if ( patch.diff != null )
                return true;

            return false;
        }

        private CloudPatchPackage CreatePatch()
        {
            // Both packages must be set here; serverPackage comes from Initialize or from a
            // successful reply.
            CloudPatchPackage package = new CloudPatchPackage();

            CalculatePatch( serverPackage.player, localPackage.player, package.player );
            CalculatePatch( serverPackage.inventory, localPackage.inventory, package.inventory );
            CalculatePatch( serverPackage.state, localPackage.state, package.state );
            CalculatePatch( serverPackage.version, localPackage.version, package.version );
            return package;
        }

        public static string FormatString( string str )
        {
            // Turns Windows line endings into single newlines, so "a\r\nb" becomes "a\nb" and the
            // hash below is the same for either form.
            return str.Replace( "\r\n", "\n" );
        }

        private void CalculatePatch( CloudDocument source, CloudDocument target, CloudPatch patch )
        {
            // document version
            patch.sourceDocVersion = source.docVersion;
            patch.targetDocVersion = target.docVersion;

            // json diff/patch
            string diff = jdp.Diff( source.data, target.data );  // source와 target의 diff 
            // A null diff leaves patch.diff and patch.hash unset, and CheckChanged then reads the
            // data as unchanged.
            if ( diff != null )
            {
                // The JSON is rebuilt by applying the diff to the confirmed source rather than
                // taken from target.data, so the stored data and its hash describe exactly that
                // patched result.
                string newJson = jdp.Patch( source.data, diff );  // return json
                newJson = FormatString( newJson );

                string hash = HashUtility.GetMD5Hash( newJson );

                // Because target is a localPackage document, this rewritten data is what becomes
                // serverPackage after a successful reply.
                target.data = newJson;  // 서버의 최신 상태를 반영
                target.hash = hash;

                patch.diff = diff;  // 변경분만 채움
                patch.hash = hash;
            }
        }
    }
}
