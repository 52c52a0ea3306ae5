namespace live2d {
namespace framework {

/**
 * プラットフォーム依存の命令を扱うクラスのインタフェース
 */
public interface IPlatformManager
{
	/**
	 * パスからバイト配列へ読み込む
	 *
	 * #param path ファイルのパス
	 * #return バイト配列
	 */
	byte[] loadBytes(string path);

	/**
	 * パスから文字列へ読み込む
	 *
	 * #param path ファイルのパス
	 * #return 文字列
	 */
	string loadString(string path);

	/**
	 * パスからLive2Dモデルをロードする
	 * 
	 * #param path モデルデータのパス
	 * #return Live2Dモデルのインスタンス
	 */
	ALive2DModel loadLive2DModel(string path);

	/**
	 * テクスチャをロードして、結果をLive2Dモデルへ登録する
	 *
	 * #param model Live2Dモデル設定
	 * #param no テクスチャ番(Live2D側の)
	 * #param path ファイルへのパス
	 */
	void loadTexture(ALive2DModel model, int no, string path);


	/**
	 * ログ出力
	 *
	 * #param txt ログに出力する文字列
	 */
	void log(string txt);
}

}
}
