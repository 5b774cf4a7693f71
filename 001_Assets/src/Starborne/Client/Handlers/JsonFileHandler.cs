/*
 * Keeps local copies of the ruleset's JSON files in step with a RulesetHeader from the server.
 * LoadRuleset saves the header in a per-server temp folder and then checks each listed file. A
 * local file whose MD5 matches the header's hash is used as it is, and any other file is
 * downloaded by a coroutine. DownloadProgress records for each file type whether a current copy is
 * on disk, and JsonFileManager is told as each file becomes ready. A FileHeaderUpdated event
 * deletes the previous header's files before the new header is loaded.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExitGames.Client.Photon;
using MongoDB.Bson;
using Prosper;
using Starborne.Client.Assets.Code.Components.Network;
using Starborne.Commons.Entities;
using Starborne.Commons.Managers;
using Starborne.Commons.Managers.Handlers;
using Starborne.Commons.Networking;
using Starborne.GameRules;
using UnityEngine;

namespace Starborne.Client.Handlers
{
    public class JsonFileHandler : MonoBehaviour, IJsonFileHandler
    {
        protected RulesetHeader CurrentHeader;
        /// <summary>
        /// Rebuilt on each LoadRuleset. An entry turns true when its file is verified or
        /// downloaded, and a failed download leaves it false.
        /// </summary>
        protected Dictionary<JsonFileType, bool> DownloadProgress;

        public static JsonFileHandler Instance;

        private void Awake()
        {
            // The first instance becomes the singleton and survives scene loads. Any later one
            // destroys its own GameObject and never initializes.
            if (!Instance)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
                Initialize();
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public void Initialize()
        {
            DownloadProgress = new Dictionary<JsonFileType, bool>();

            JsonFileManager.AssignHandler(this);

            NetworkRelay.AddListener(EventCode.FileHeaderUpdated, OnJsonFilesUpdated);
        }

        public void LoadRuleset(RulesetHeader header)
        {
            UpdateHeader(header);

            DownloadProgress.Clear();
            // Iterates a copy because UpdateInfo writes back into CurrentHeader.Files, and after
            // UpdateHeader that is this same header.
            foreach (var file in header.Files.ToList())
            {
                UpdateInfo(file.Value);
            }
        }

        public bool IsUpToDate()
        {
            // All returns true on an empty set, so a header with no files counts as up to date.
            // With {A: true, B: false} this returns false.
            return DownloadProgress.Values.All(v => v);
        }

        private void OnJsonFilesUpdated(EventData data)
        {
            var header = data.Parameters.Get<RulesetHeader>(ParameterCode.RulesetHeader);
            if (header == null)
            {
                throw new System.ArgumentException("OnJsonFilesUpdated: Invalid RulesetHeader received; header is null");
            }

            // Clearing runs first, while CurrentHeader is still the old header, so the deleted
            // paths are built from the old server folder and the old file types.
            ClearAllExistingFiles();
            LoadRuleset(header);
        }

        private void ClearAllExistingFiles()
        {
            // Before the first header there are no files to clear.
            if (CurrentHeader == null)
                return;
            foreach (var type in CurrentHeader.Files.Keys)
            {
                RemoveFile(type);
            }
        }

        private void RemoveFile(JsonFileType fileType)
        {
            var localPath = GetLocalPathOf(fileType);

            if (File.Exists(localPath))
            {
                File.Delete(localPath);
            }
        }

        private static string GetLocalPath(System.Guid serverId)
        {
            // Builds a per-server folder beside the data folder, for example
            // <dataPath>/../TempServerData/<server guid>/.
            return string.Format("{0}/../TempServerData/{1}/", Application.dataPath, serverId);
        }

        private void UpdateHeader(RulesetHeader header)
        {
            // The folder must exist before the header and the downloads are written into it.
            Directory.CreateDirectory(GetLocalPath(header.ServerId));

            var headerPath = Path.Combine(GetLocalPath(header.ServerId), "header");
            File.WriteAllBytes(headerPath, header.ToBson());
            CurrentHeader = header;
        }

        private void UpdateInfo(JsonFileInfo info)
        {
            if (File.Exists(GetLocalPathOf(info.FileType)))
            {
                using (var md5 = System.Security.Cryptography.MD5.Create())
                {
                    using (var stream = File.OpenRead(GetLocalPathOf(info.FileType)))
                    {
                        // BitConverter yields "0F-A3-…", and removing the dashes and lowercasing
                        // gives "0fa3…". That string is compared ordinally with info.Hash, so the
                        // header's hash must be in this lowercase form to match.
                        var hashName = System.BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLower();
                        if (string.Equals(hashName, info.Hash))
                        {
                            Debug.LogFormat("{0} local file found. No download needed. YATTA!", info.FileType);
                            DownloadProgress[info.FileType] = true;
                            JsonFileManager.TriggerJsonFileUpdated(info.FileType);
                        }
                        else
                        {
                            Debug.LogFormat(
                                "{0} hash of local file differs from remote hash! Tagging for download",
                                info.FileType);
                            CurrentHeader.Files[info.FileType] = info;
                            DownloadProgress[info.FileType] = false;
                        }
                    }
                }
            }
            else
            {
                Debug.LogFormat("{0} does not exist locally! Tagging for download", info.FileType);
                CurrentHeader.Files[info.FileType] = info;
                DownloadProgress[info.FileType] = false;
            }

            if (!DownloadProgress[info.FileType])
            {
                // Each stale file gets its own coroutine, so downloads overlap and can finish in
                // any order.
                StartCoroutine(DownloadFile(info));
            }
        }

        private string GetLocalPathOf(JsonFileType type)
        {
            string localPath = null;
            if (CurrentHeader != null)
            {
                // Stays null until a header is loaded, so GetContentOf cannot read any file before
                // LoadRuleset.
                localPath = Path.Combine(GetLocalPath(CurrentHeader.ServerId), JsonFileManager.FileNameOf(type));
            }
            
            return localPath;
        }

        private IEnumerator DownloadFile(JsonFileInfo info)
        {
            Debug.Log(string.Format("Downloading: {0} from {1}", info.FileType, info.RemoteUrl));

            WWW www = new WWW(info.RemoteUrl);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogErrorFormat("Download failed: {0} ({1})", info.FileType, www.error);
                // On failure the file stays marked false, so IsUpToDate stays false; nothing in
                // this class retries the download.
                yield break;
            }

            string localFilePath = GetLocalPathOf(info.FileType);
            // The body is written only when the request succeeded, and the file is then marked done.
            File.WriteAllText(localFilePath, www.text);
            DownloadProgress[info.FileType] = true;

            Debug.Log(string.Format("Download complete: {0}", info.FileType));
            JsonFileManager.TriggerJsonFileUpdated(info.FileType);
        }

        public string GetContentOf(JsonFileType type)
        {
            var localPath = GetLocalPathOf(type);
            return File.ReadAllText(localPath);
        }

        public IEnumerable<JsonFileInfo> GetFiles()
        {
            return CurrentHeader.Files.Values;
        }
    }
}
