/*
 * Decides which CPK archives in the install directory need downloading by comparing a newly
 * received patch list against the stored cpk_patch.txt. initialize must succeed first, because
 * IsExistsUpdateFile and GetNeedUpdateFileList both read m_CpkVersionList. initialize fills that
 * list from the stored file, or sets it to an empty list when the file is absent. Both query
 * methods parse the new list with CreateCpkVersionInfoList and consult the sound manager's
 * download candidate names. IsExistsUpdateFile only answers whether anything is due, while
 * GetNeedUpdateFileList builds the names to fetch and deletes installed archives that cpk_file.csv
 * does not list.
 */
using CPKAssetbundle;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// CPKバージョンチェッカー
/// </summary>
public class CPKVersionChecker
{
    /// <summary>
    /// 各CPKのバージョン情報
    /// </summary>
    public class CpkVersionInfo
    {
        public string file_name;
        public int version;
    }

    public static readonly string CPK_FILE_CSV_NAME = "cpk_file.csv";
    public static readonly string CPK_PATCH_TEXT_NAME = "cpk_patch.txt";
    public static readonly string CPK_PATCH_TEXT_TEMP_NAME = "cpk_patch.txt.temp";

    /// <summary>
    /// Versions of the archives already installed; null until initialize runs. Lookups take the
    /// first entry with a matching name, compared by exact case-sensitive equality, so a later
    /// duplicate line is ignored.
    /// </summary>
    private List<CpkVersionInfo> m_CpkVersionList;

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <returns></returns>
    public bool initialize()
    {
        try
        {
            // テキストの文字列
            if (File.Exists(Path.Combine(CPKAssetbundleConst.cpk_install_directory, CPK_PATCH_TEXT_NAME)))
            {
                // The reader is closed when the block is left, whether parsing succeeds or throws.
                using (var textdow_load = new StreamReader(Path.Combine(CPKAssetbundleConst.cpk_install_directory, CPK_PATCH_TEXT_NAME), Encoding.GetEncoding("utf-8")))
                {
                    string text = textdow_load.ReadToEnd();
                    // A malformed line makes the parser throw; the catch below logs it and returns
                    // false without assigning the list.
                    this.m_CpkVersionList = CreateCpkVersionInfoList(text);
                    textdow_load.Close();
                }
            }
            else
            {
                // A missing stored file counts as nothing installed, so every entry of a new list
                // later reads as an update.
                this.m_CpkVersionList = new List<CpkVersionInfo>();
            }
        }
        catch (System.Exception ex)
        {
            Dbg.LogError(ex);
            return false;
        }
        return true;
    }

    /// <summary>
    /// CPKの更新はあるかを返す
    /// </summary>
    /// <returns></returns>
    public bool IsExistsUpdateFile(string text)
    {
        List<CpkVersionInfo> newCpkVersionInfoList = CreateCpkVersionInfoList(text);

        // サウンドがダウンロードしているかどうかのリスト
        SoundMgr soundMgr = ServiceLocator<SoundMgr>.instance;
        var download_cue_sheet_list = soundMgr.getDownloadCandidateNameList(soundMgr.downloadMode);

        // どれか一つでも更新ファイルが見つかったら、
        // 更新あり
        foreach (var new_patch_info in newCpkVersionInfoList)
        {
            // An entry with no stored counterpart counts as an update right away, whether or not
            // its file exists.
            var current_patch_info = this.m_CpkVersionList.FirstOrDefault(x => x.file_name == new_patch_info.file_name);
            if (current_patch_info == null)
            {
                return true;
            }

            // インストールディレクトリに存在しなかったら
            if (!File.Exists(Path.Combine(CPKAssetbundleConst.cpk_install_directory, current_patch_info.file_name)))
            {
                // サウンドキューシートなのでDLリストに含まれていたら
                if (download_cue_sheet_list.Contains(current_patch_info.file_name))
                {
                    // ダウンロードが発生したので終了する
                    return true;
                }
            }
            else 
            {
                // バージョンを比較して違ったら更新あり
                if (new_patch_info.version <= current_patch_info.version)
                {
                    // Example: stored a.cpk,3 with new a.cpk,3 goes on to the next entry, while
                    // new a.cpk,4 returns true.
                    continue;
                }
                // バージョンが異なったらtrue
                return true;
            }
        }
        // Reached when every entry is unchanged or older, or is missing on disk but is not a
        // download candidate; an empty new list also ends here.
        return false;
    }

    /// <summary>
    /// CPKのうち、更新しなければいけないファイルのリストを返します
    /// また、不要ものは削除する
    /// </summary>
    /// <returns></returns>
    public List<string> GetNeedUpdateFileList(string text)
    {
        // サウンドの没データを削除
        SoundMgr soundMgr = ServiceLocator<SoundMgr>.instance;
        var download_cue_sheet_list = soundMgr.getDownloadCandidateNameList(soundMgr.downloadMode);


        // cpkフォルダからcpkが存在したら追加する
        var cpkArray = System.IO.Directory.GetFiles(CPKAssetbundleConst.cpk_install_directory, "*.cpk");
        // Adds each installed .cpk not already named, so stray archives also go through the csv
        // check and are removed if unlisted.
        foreach (var currentFilePath in cpkArray)
        {
            var currentFileName = Path.GetFileName(currentFilePath);
            if (!download_cue_sheet_list.Contains(currentFileName))
            {
                download_cue_sheet_list.Add(Path.GetFileName(currentFilePath));
            }
        }

        // 更新ファイルのcpkVersionInfoを作成
        var newCpkInfoList = CreateCpkVersionInfoList(text);

        // cpk_file.csvのキューシートの情報取得
        var cpkFileData = TSingleton<CpkFileDataContainer>.instance;

        List<string> downloadList = new List<string>();
        // 不要ファイルの削除と、今回のダウンロードファイルかどうかの判定を行う
        foreach (var cue_sheet_name in download_cue_sheet_list)
        {
            // DLリストのキューシート内で、キューシートCSVファイルに記載されていなかったら
            var acbCsvData = cpkFileData.getCpkDataFromCpkName(cue_sheet_name);
            var filePath = Path.Combine(CPKAssetbundleConst.cpk_install_directory, cue_sheet_name);
            
            // Names absent from cpk_file.csv are never downloaded, and an installed file of that
            // name is deleted.
            if (acbCsvData == null) 
            {
                // ファイルが存在してたら削除
                if (File.Exists(filePath))
                {
                    Dbg.Log("cpk_file.csvにないので削除 : " + cue_sheet_name);
                    File.Delete(filePath);
                }
                continue;
            }
            
            // ファイルが存在したら
            if (File.Exists(filePath))
            {
                var currentCpkFileInfo = this.m_CpkVersionList.FirstOrDefault(i => i.file_name == cue_sheet_name);
                var newCpkFileInfo = newCpkInfoList.FirstOrDefault(v => v.file_name == cue_sheet_name);
                // Without both a stored and a new version there is nothing to compare, so the
                // installed file is kept as is.
                if (newCpkFileInfo == null || currentCpkFileInfo == null)
                {
                    // DLしてもしなくても変わらないので、こちらでは更新しない
                    continue;
                }

                // ファイルが異なったバージョンではない限りダウンロードしない
                if (newCpkFileInfo.version <= currentCpkFileInfo.version)
                {
                    continue;
                }
            }

            // Reached when the file is missing, with no version check at all, or when the new
            // version is higher; for example, stored 2 and new 5 is added.
            downloadList.Add(cue_sheet_name);
        }

        return downloadList;
    }


    /// <summary>
    /// cpkテキストの記載からbundleVersionInfoリストを返す
    /// </summary>
    /// <returns></returns>
    private List<CpkVersionInfo> CreateCpkVersionInfoList(string text)
    {
        var cpkVersionlist_create = new List<CpkVersionInfo>();
        // Expects name,version lines separated by newlines, and skips the empty piece after a
        // trailing newline; for example, "a.cpk,3" and "b.cpk,10" each followed by a newline give
        // two entries.
        var text_split = text.Split(new char[1] { '\n' });
        foreach (var word in text_split)
        {
            if (string.IsNullOrEmpty(word))
            {
                continue;
            }

            string[] word_line = word.Split(new char[1] { ',' });

            var cpkVersionInfo = new CpkVersionInfo();
            cpkVersionInfo.file_name = word_line[0];
            // Fields after the second are ignored. A line without a comma throws
            // IndexOutOfRangeException, and a non-numeric version throws FormatException. A
            // trailing carriage return is accepted, since int.Parse allows trailing white space.
            cpkVersionInfo.version = int.Parse(word_line[1]);
            cpkVersionlist_create.Add(cpkVersionInfo);
        }
        return cpkVersionlist_create;
    }
}
