/*
 * Provides read-only SQLite connections to a dictionary file in the app's personal folder and
 * refreshes that file from the bundled asset. IsNeedUpdateDb compares a stored app-version marker
 * with the running version. CopyDbFile deletes the old file, streams the asset over, and writes
 * the marker only after the copy succeeds; on failure a non-cancelable dialog ends the process
 * once confirmed.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Gardaria.Core;
using static Gardaria.Core.Infrastructure;
using Gardaria.GarbeVex.DB;
using Gardaria.GarbeVex.Localization;
using SQLite;
using Environment = System.Environment;

namespace Gardaria.GarbeVex.Droid.Platform {
    public class SQLite_Android : ISqLite {
        private static string DocumentsPath;
        private string _dbFilePath;
        /// <summary>
        /// Resolved once per instance and cached; the static DocumentsPath is set along the way.
        /// </summary>
        protected string DbFilePath {
            get {
                if (string.IsNullOrEmpty(_dbFilePath)) {
                    DocumentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    _dbFilePath = Path.Combine(DocumentsPath, "Dict.db3");
                }
                return _dbFilePath;
            }
        }

        public SQLiteConnection GetConnection() {
            // Each call opens a new read-only connection; FullMutex serializes use across threads
            // and SharedCache lets connections share one cache.
            return new SQLiteConnection(DbFilePath, SQLiteOpenFlags.ReadOnly | SQLiteOpenFlags.FullMutex | SQLiteOpenFlags.SharedCache);
        }

        public bool IsNeedUpdateDb() {
            if (!File.Exists(DbFilePath)) {
                return true;
            }
            // The marker holds the app version of the last successful copy, so after an app
            // upgrade it differs and a fresh copy is needed.
            var copiedDbVersion = Storage.Get("DbUpdatedForAppVer", string.Empty);
            var appVer = Gardaria.Core.Environment.Current.AppVersion;
            return copiedDbVersion != appVer;
        }

        private void SetDbUpdated() {
            Storage.Put("DbUpdatedForAppVer", Gardaria.Core.Environment.Current.AppVersion);
        }

        public void CopyDbFile() {
            // Deleting first matters because OpenOrCreate does not truncate, so a smaller asset
            // over a larger file would leave stale trailing bytes.
            DeleteDbFile();
            using var localInput = Application.Context.Assets.Open("Dict.db3");
			using var localOutput = new FileStream(DbFilePath, FileMode.OpenOrCreate, FileAccess.Write);
            try {
                ReadWriteStream(localInput, localOutput);
            } catch (Exception) {
                var builder = new AlertDialog.Builder(MainActivity.Current);
                builder.SetMessage(GardariaLocalizer.GetString("ErrorNotEnoughSpace"));
                builder.SetPositiveButton(GardariaLocalizer.GetString("Ok"), (dialog, e) => {
                    var d = dialog as Dialog;
                    d?.Dismiss();
                    global::Android.OS.Process.KillProcess(global::Android.OS.Process.MyPid());
                });
                builder.SetCancelable(false);
                // Posted to the UI thread so the dialog can be shown even when copying runs on a
                // background thread.
                MainActivity.Current.RunOnUiThread(() => builder.Create().Show());
                // Returning here skips SetDbUpdated, so the marker for this version is not
                // written.
                return;
            }
            SetDbUpdated();
        }

        private void DeleteDbFile() {
            if (File.Exists(DbFilePath)) {
                File.Delete(DbFilePath);
            }
        }

        private void ReadWriteStream(Stream readStream, Stream writeStream) {
            var bufferSize = 64000;
            var buffer = new byte[bufferSize];
            // Copies in 64000-byte chunks until Read returns 0: a 150000-byte asset can take reads
            // of 64000, 64000 and 22000, then stops.
            var bytesRead = readStream.Read(buffer, 0, bufferSize);
            while (bytesRead > 0) {
                writeStream.Write(buffer, 0, bytesRead);
                bytesRead = readStream.Read(buffer, 0, bufferSize);
            }
            readStream.Close();
            writeStream.Close();
        }
    }
}
