/*
 * Coordinates cross-promotion: fetches a JSON list of banners and popups, caches their images on
 * disk, and decides when the banner and popup views appear. StartSystem wires up persistence,
 * prepares the cache folder, initializes both views and starts a first fetch; OnChangeScene
 * refetches and schedules the views per scene. A fetch runs as chained coroutines, JSON then
 * banner images then popup images, guarded by m_isDownloading, and stored data is replaced and the
 * views refreshed only when every step succeeds and the content differs.
 */
using UnityEngine;
using System.Collections;
using Norvelix.Serialization;
using System.IO;
using Norvelix.Audio;
using Norvelix.Core;
using System.Collections.Generic;
using System;

namespace CrossPromo {
    public class CrossPromoManager : MonoBehaviour, ISystem {


        /// <summary>
        /// Cache folder under the persistent data path; CrossPromoUtils reads images from the same
        /// folder.
        /// </summary>
        public const string m_folderName = "crosspromo";

        [Header ("Customization Area")]
        public string m_jsonUrlIOS;
        public string m_jsonUrlAndroid;
        public int m_loadJsonInterval;

        [Header ("System Area")]
        public CrossPromoBanner m_banner;
        public CrossPromoPopup m_popup;

        public List<int> m_indexSceneBanner;
        public List<int> m_indexScenePopup;
        GamePersisters m_gamePersisters;
        CrossPromoPersister m_persister;
        private SfxManager m_sfxManager;

        int m_currentSceneIndex;
        string m_jsonURL;

        /// <summary>
        /// Both flags are reset at the start of DownloadImages and shared by the banner and popup
        /// image passes, so a failure or a change found in either pass carries through to the final
        /// check.
        /// </summary>
        bool m_isImagesDownloadFailed;
        bool m_isDifferentVersion;
        bool m_isGameStart;
        bool m_isDownloading;

        bool m_isSystemAdsOn;

        public CrossPromoManager () {
        }

        public void InitSystem () {
            m_jsonURL = m_jsonUrlAndroid;
            m_isGameStart = true;
            m_isSystemAdsOn = true;
        }

        public void StartSystem (CavEngine engine) {
            m_sfxManager = engine.GetSystem<AudioSystem> ().GetManager<SfxManager> ();

            m_gamePersisters = engine.GetSystem<GamePersisters> ();
            m_persister = m_gamePersisters.GetPersister<CrossPromoPersister> ();

            var directory = new DirectoryInfo (Application.persistentDataPath + '/' + m_folderName);
            if (directory.Exists == false) {
                directory.Create ();
            }

            // Empty scene lists default to scene 0, which is also the default of
            // m_currentSceneIndex, so the banner and popup are allowed in the first scene.
            if (m_indexSceneBanner == null || m_indexSceneBanner.Count == 0) {
                m_indexSceneBanner.Add (0);
            }
            if (m_indexScenePopup == null || m_indexScenePopup.Count == 0) {
                m_indexScenePopup.Add (0);
            }

            m_banner.InitView (m_persister);
            // The banner is shown from previously stored data while the fresh fetch runs.
            ShowBanner (2);

            m_popup.InitView (m_persister);

            DownloadJson ();
        }

        public void UpdateSystem (float dt) {
            m_banner.UpdateView (dt);
            m_popup.UpdateView (dt);
        }

        public void OnChangeScene (int index) {
            // The first scene change after start is skipped, since StartSystem already fetched and
            // scheduled the banner for it.
            if (m_isGameStart) {
                m_isGameStart = false;
                return;
            }
            m_currentSceneIndex = index;

            DownloadJson ();
            ShowBanner (2);
            ShowPopup (2);
        }

        public void DownloadJson () {

            if (m_isDownloading) {
                Debug.Log ("cross promo : try to load json, but still downloading last request");
                return;
            }

            if (m_jsonURL == string.Empty) {
                Debug.Log ("cross promo : empty json url");
                return;
            }

            // Passing stamps the current time, so further calls within the interval are refused;
            // failures clear the stamp through OnLoadFailed so a retry is allowed at once.
            if (m_persister.IsIntervalValid (m_loadJsonInterval)) {
                StartCoroutine (GetJson ());
            } else {
                Debug.Log ("cross promo : try to load json, but interval too short");
            }
        }

        IEnumerator GetJson () {
            m_isDownloading = true;
            WWW www = new WWW (m_jsonURL);
            Debug.Log ("cross promo : try to load json ");
            yield return www;

            if (string.IsNullOrEmpty (www.error)) {
                Debug.Log ("cross promo : load json  success");
                string jsonString = System.Text.Encoding.UTF8.GetString (www.bytes);

                // Unparsable JSON ends the fetch here; the stored data stays unchanged.
                if (m_persister.SetDownloadedData (jsonString)) {
                    DownloadImages (m_persister.DownloadedData ());
                } else {
                    m_isDownloading = false;
                }

            } else {
                Debug.Log ("cross promo : Json Load Failed" + www.error);
                m_isImagesDownloadFailed = true;
                m_isDownloading = false;
                m_persister.OnLoadFailed ();
            }
        }

        public void ShowBanner (int delay) {
            // The banner is hidden, not just left alone, when the scene is not listed or there is
            // nothing stored.
            if (m_indexSceneBanner.Contains (m_currentSceneIndex) && m_persister.StoredData ().banners.Count > 0) {
                m_banner.Show (delay);
            } else {
                m_banner.Hide ();
            }
        }

        public void ShowPopup (int delay) {
            ShowPopup (delay, false);
        }

        public void ShowPopup (int delay, bool isAnyScene) {
            if (m_indexScenePopup.Contains (m_currentSceneIndex) || isAnyScene) {
                // The ads flag gates the popup; ShowBanner does not check it.
                if (m_persister.StoredData ().popups.Count > 0 && m_isSystemAdsOn) {
                    m_popup.Show (delay);
                }
            }
        }

        public void SetAdsStatus (bool adStatus) {
            m_isSystemAdsOn = adStatus;
        }

        IEnumerator LoadIconImages (List<CrossPromoPersisterData.IconData> iconData, List<CrossPromoPersisterData.IconData> storedIconData, bool isUsingOrder, Action onComplete) {
            if (!m_isDifferentVersion) {
                // A change in entry count marks a new version; once set, the flag is not cleared
                // until the next fetch.
                m_isDifferentVersion = !m_persister.IsTotalDataSimilar (iconData, storedIconData);
            }
            for (int i = 0; i < iconData.Count; i++) {
                string fileName = CrossPromoUtils.GetFileName (iconData[i].img);
                string folderFileName = m_folderName + '/' + fileName;
                if (!m_isDifferentVersion) {
                    // With ordering on, an entry counts as unchanged only if the stored entry at
                    // the same index has the same image and link, so a reorder also counts as a
                    // change.
                    if (!m_persister.IsInStoredData (storedIconData, iconData[i], isUsingOrder ? i : -1)) {
                        m_isDifferentVersion = true;
                    }
                }

                // Images are cached by file name, so an entry whose file already exists is not
                // downloaded again.
                if (!File.Exists (Path.Combine (Application.persistentDataPath, folderFileName))) {
                    Texture2D texture = new Texture2D (1, 1);
                    WWW www = new WWW (iconData[i].img);
                    Debug.Log ("cross promo : Load Icon " + storedIconData + ' ' + i + " - fileName : " + fileName);
                    yield return www;

                    if (string.IsNullOrEmpty (www.error)) {
                        www.LoadImageIntoTexture (texture);
                        File.WriteAllBytes (Path.Combine (Application.persistentDataPath, folderFileName), texture.EncodeToPNG ());
                        Destroy (texture);
                    } else {
                        Debug.Log ("cross promo : Load Failed" + www.error);
                        Destroy (texture);
                        m_isImagesDownloadFailed = true;
                        m_persister.OnLoadFailed ();
                        // Remaining entries are skipped, but onComplete still runs after the loop
                        // so the chain can clear m_isDownloading.
                        break;
                    }
                }
            }
            onComplete.Invoke ();
        }

        private void DownloadImages (CrossPromoPersisterData downloadedData) {
            m_isImagesDownloadFailed = false;
            m_isDifferentVersion = false;

            Debug.Log ("cross promo : Start downloading, Image banner total : " + downloadedData.banners.Count);
            StartCoroutine (LoadIconImages (downloadedData.banners, m_persister.StoredData ().banners, true, () => {
                if (!m_isImagesDownloadFailed) {
                    Debug.Log ("cross promo : Start downloading, Image popup total : " + downloadedData.popups.Count);
                    // Popup images load only after every banner image succeeded.
                    StartCoroutine (LoadIconImages (downloadedData.popups, m_persister.StoredData ().popups, true, () => {
                        if (!m_isImagesDownloadFailed && m_isDifferentVersion) {
                            Debug.Log ("cross promo : refresh stored json");
                            // Saving the download as stored data must precede the view refreshes,
                            // which read from stored data.
                            m_persister.OnLoadSuccess ();
                            m_banner.RefreshIcons ();
                            m_popup.RefreshIcon ();
                            ShowBanner (0);
                        }
                        m_isDownloading = false;
                        m_persister.CleanDownloadedData ();
                    }));
                } else {
                    m_isDownloading = false;
                }
            }));
        }
    }
}
