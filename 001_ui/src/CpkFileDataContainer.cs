/*
 * Reads the CPK file list CSV from the install directory and answers lookups by type or by name.
 * prevLoadCsvData reads the file synchronously when it exists, and loadCsvDataFromText parses it.
 * Each row holds a name, a type, an id and a file size.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using CPKAssetbundle;

public class CpkFileDataContainer : DataContainerBase<CpkFileDataContainer, CpkFileCsvData> {

    public bool loadCsvDataFromText(string csv_text) {

		// Clearing first makes a reload replace the list instead of appending to it.
		m_datacontainer.Clear();

        CSV csv = new CSV();
        csv.setData(csv_text, ',');
        while (!csv.isLineEnd()) {
            string path = csv.popString();
            // Rows with an empty first field, or a first field starting with '#', are skipped.
            // csv.nextLine still runs for them.
            if (path.CompareTo("") != 0 && path[0] != '#') {
                CpkFileCsvData cpkData = new CpkFileCsvData();
                cpkData.cpk_name = path;
                cpkData.type = Global.parseEnum<CpkFileType>(csv.popString());
                cpkData.id = csv.popInt(0);
                cpkData.file_size = csv.popFloat(0f);
                m_datacontainer.Add(cpkData);
            }
            csv.nextLine();
        }
		
		// Only the flag is set here. OnInitialize is not called, so callbacks queued by initialize
		// stay pending, while a later initialize call sees the flag and calls its own callback at
		// once.
		m_initialized = true;

        return true;
    }

    #region DataContainerBase
    protected override void prevLoadCsvData() {
		var filepath = Path.Combine(CPKAssetbundleConst.cpk_install_directory, CPKVersionChecker.CPK_FILE_CSV_NAME);
		// When the file is missing nothing is loaded and m_initialized stays false, so the next
		// initialize call tries the read again.
		if (System.IO.File.Exists(filepath)){
			var fs = new StreamReader(filepath, System.Text.Encoding.GetEncoding("utf-8"));
			string str = fs.ReadToEnd();
			fs.Close();

			loadCsvDataFromText(str);
		}
    }



    public List<CpkFileCsvData> getCpkFileList(List<CpkFileType> type_list) {
        // Keeps CSV order and matches any of the listed types.
        return m_datacontainer.Where(c => type_list.Contains(c.type)).ToList();
    }

    public List<CpkFileCsvData> getCpkFileList(CpkFileType type) {
        List<CpkFileCsvData> ret_list = new List<CpkFileCsvData>();
        for (int i = 0; i < m_datacontainer.Count; i++) {
            if (m_datacontainer[i].type == type) {
                ret_list.Add(m_datacontainer[i]);
            }
        }
        return ret_list;
    }

    public List<string> getCpkFileNameList(CpkFileType type) {
        List<CpkFileCsvData> ret_list = getCpkFileList(type);
        List<string> name_list = new List<string>();
        foreach(var cpk_data in ret_list){
            name_list.Add(cpk_data.cpk_name);
        }
        return name_list;
    }

    public CpkFileCsvData getCpkDataFromCpkName(string cpk_name) {
        // Returns the first match if names repeat, or the default value when none matches.
        return m_datacontainer.FirstOrDefault(c => c.cpk_name == cpk_name);
    }


	#endregion

}
