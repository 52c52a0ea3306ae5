/*
 * Decides whether new resources exist and whether the game must run in local mode.
 * checkResourceImpl triggers the download of the CSV and patch-info text through CPKMgr when patch
 * download is on, and OnLoadNewPatchInfoFile reports whether sound or movie candidates need
 * updating. checkResource then adds PatchSystem's pending bundles and tries to start their
 * download.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResourceVersionChecker : TSingleton<ResourceVersionChecker>
{
    /// <summary>
    /// Stored between the download request and its completion callback, then cleared after one use.
    /// </summary>
    private Action<bool> m_update_check_end_callback;

    public void checkResource(Action<bool, bool> on_check_end_callback)
    {
        checkResourceImpl((bool is_update_exist) =>
        {
            bool is_local_mode = false;

            if (TSingleton<SettingsMgr>.I.settings.download_patch == true)
            {
                var pf = ServiceLocator<PatchSystem>.I;

                // Reads the catalog PatchSystem already holds, selecting only bundles whose
                // settings.type is 0.
                var download_bundles = pf.getUpdateBundles();

                if (download_bundles.Count != 0)
                {
                    is_update_exist = true;
                    TSingleton<DownloadMgr>.I.activity_notify = true;
                }

                // Local mode means PatchSystem refused to start, which happens while its state is
                // NONE or a request is running. Nothing to download still counts as started,
                // because it completes at once.
                is_local_mode = !pf.requestPatchData(null);
            }

            if (on_check_end_callback != null)
            {
                on_check_end_callback(is_update_exist, is_local_mode);
            }
        });
    }

    private void checkResourceImpl(Action<bool> on_check_end_callback)
    {
        m_update_check_end_callback = on_check_end_callback;

        if (TSingleton<SettingsMgr>.I.settings.download_patch == true)
        {
            TSingleton<CPKMgr>.I.downloadCsv((request) => {
                TSingleton<CPKMgr>.I.downloadPatchText(OnLoadNewPatchInfoFile, null);
            }, null);
        }
        else
        {
            // With patch download off the answer comes back synchronously as "no update".
            m_update_check_end_callback(false);
        }
    }

    private void OnLoadNewPatchInfoFile(DownloadMgr.LoadOnMemoryRequest request)
    {
        if (m_update_check_end_callback != null)
        {
            // Sound candidates come first and movie downloads follow, and CPKMgr checks the
            // combined list.
            List<string> downloadCandidateList = new List<string>();

            //上記でダウンロードCSVを取得しているので、ダウンロード候補リストは存在するはず
            downloadCandidateList.AddRange(ServiceLocator<SoundMgr>.I.getDownloadCandidateNameList());
            
            //動画のダウンロードリストには取得したCSVデータからビルドした名前がすでに入ってるはず
            downloadCandidateList.AddRange(TSingleton<MovieMgr>.I.getDownloadList());

            bool is_exist_update_file = TSingleton<CPKMgr>.I.isExistUpdateFiles(downloadCandidateList);
            
            m_update_check_end_callback(is_exist_update_file);
        }

        // Cleared so that a repeated patch-info callback cannot report twice.
        m_update_check_end_callback = null;
    }

}
