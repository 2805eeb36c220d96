/*
 * Holds two copies of the promo data: the stored copy loaded from crosspromo.txt under the
 * persistent data path, which the views read, and a downloaded copy parsed from fresh JSON.
 * OnLoadSuccess writes the downloaded copy through the serializer and reloads the stored copy from
 * that file; CleanDownloadedData then empties the downloaded one. Init must run first because it
 * supplies the serializer and creates an empty stored file when none loads. It also tracks the
 * last fetch time for interval checks.
 */
using UnityEngine;
using Norvelix.Serialization;
using System.IO;
using Norvelix.Audio;
using System.Collections.Generic;
using System;

namespace CrossPromo {
    [Serializable()]
    public class CrossPromoPersisterData {
        /// <summary>
        /// Field names must match the JSON keys, since JsonUtility maps by field name.
        /// </summary>
        public List<IconData> banners;
        public List<IconData> popups;

        [Serializable()]
        public class IconData {
            public string img;
            public string url;

            public IconData () {
                img = string.Empty;
                url = string.Empty;
            }
        }

        public CrossPromoPersisterData () {
            ResetData ();
        }

        public void ResetData () {
            banners = new List<IconData> ();
            popups = new List<IconData> ();
        }
    }

    public class CrossPromoPersister : MonoBehaviour, IPersister<CrossPromoPersisterData> {
        CrossPromoPersisterData m_storedData;
        CrossPromoPersisterData m_downloadedData;
        IDataSerializer m_dataSerializer;
        int m_lastTimeLoad;

        const string filename = "crosspromo.txt";

        public CrossPromoPersister () {}

        public static string GetPath () {
            return Path.Combine (Application.persistentDataPath, filename);
        }

        public bool SetDownloadedData (string jsonString) {
            try {
                // Invalid JSON makes JsonUtility throw ArgumentException, which is logged and
                // reported as false while the previous downloaded copy is kept.
                m_downloadedData = JsonUtility.FromJson<CrossPromoPersisterData> (jsonString);
            } catch (ArgumentException exp) {
                Debug.LogWarning (exp, this);
                return false;
            }

            return true;
        }

        public CrossPromoPersisterData DownloadedData () {
            return m_downloadedData;
        }

        public CrossPromoPersisterData StoredData () {
            return m_storedData;
        }

        public void OnLoadSuccess () {
            m_dataSerializer.Save (m_downloadedData, GetPath ());
            RefreshStoredData ();
        }

        public void OnLoadFailed () {
            // Zero makes the next IsIntervalValid pass immediately, since current Unix seconds far
            // exceed any normal interval.
            m_lastTimeLoad = 0;
        }

        public bool IsInStoredData (List<CrossPromoPersisterData.IconData> storedIcon, CrossPromoPersisterData.IconData downloadedIcon, int iconIndex) {
            // A usable index compares only against that stored slot; index -1 or an index past the
            // stored count falls back to searching all entries, e.g. 2 stored and index 3 searches
            // both.
            if (iconIndex > -1 && storedIcon.Count > iconIndex) {
                if (IsIconsEqual (storedIcon[iconIndex], downloadedIcon)) {
                    return true;
                }
                return false;
            } else {
                for (int i = 0; i < storedIcon.Count; i++) {
                    if (IsIconsEqual (storedIcon[i], downloadedIcon)) {
                        return true;
                    }
                }
            }

            return false;
        }

        public bool IsTotalDataSimilar (List<CrossPromoPersisterData.IconData> storedIcon, List<CrossPromoPersisterData.IconData> downloadedIcon) {
            return storedIcon.Count == downloadedIcon.Count;
        }

        public bool IsIntervalValid (int interval) {
            // Example: interval 3600 and last load at 1000 passes only from second 4600 on, and
            // then records the new time.
            if ((CrossPromoUtils.GetCurrentSecond () - m_lastTimeLoad) >= interval) {
                m_lastTimeLoad = CrossPromoUtils.GetCurrentSecond ();
                return true;
            }

            return false;
        }

        public void CleanDownloadedData () {
            m_downloadedData = new CrossPromoPersisterData ();
        }

        public void Init (IDataSerializer serializer) {
            m_storedData = serializer.Load<CrossPromoPersisterData> (GetPath ());
            m_downloadedData = new CrossPromoPersisterData ();
            m_dataSerializer = serializer;
            CheckStoredDataExist ();
        }

        public void Reset (IDataSerializer serializer) {

        }

        public void Save (IDataSerializer serializer) {

        }

        public void StartPersister (GamePersisters persisters) {
        }

        void RefreshStoredData () {
            // Stored data is what the serializer reads back from the file, not the in-memory
            // downloaded object.
            m_storedData = m_dataSerializer.Load<CrossPromoPersisterData> (GetPath ());
        }

        void CheckStoredDataExist () {
            if (m_storedData == null) {
                Debug.Log ("cross promo : cross promo doesnt exist, create new");
                m_storedData = new CrossPromoPersisterData ();
                m_dataSerializer.Save (m_storedData, GetPath ());
            }
        }

        bool IsIconsEqual (CrossPromoPersisterData.IconData icon1, CrossPromoPersisterData.IconData icon2) {
            // Entries match only when both image and link are equal, compared ordinally.
            if (icon1.img.Equals (icon2.img) && icon1.url.Equals (icon2.url)) {
                return true;
            }
            return false;
        }

    }
}
