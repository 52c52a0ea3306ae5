// CpkFileDataContainer names the cpk file kind CpkFileType; it is the CPK_FILE_TYPE that CPKMgr reads.
global using CpkFileType = CPK_FILE_TYPE;

/// <summary>
/// One row of cpk_file.csv: cpk file name, kind, id, size and the download set it belongs to.
/// </summary>
[System.Serializable]
public class CpkFileCsvData
{
	public string        cpk_name;
	public CPK_FILE_TYPE type;
	public int           id;
	public float         file_size;
	public DOWNLOAD_TYPE download_type;
}
