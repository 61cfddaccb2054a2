//
//	テキストスクリプトテーブルマネージャー
//
//	テキストスクリプトテーブルは自動生成される都合上、手動で変更しない
//	基本的な処理はテキストスクリプトテーブルに記載
//	その他固有の処理については本クラスに記載する
//
public class TextScriptTableManager : TextScriptTable
{
	// 現在のテーブルＩＤ（デバッグ専用）
	public static ID debugCurrentID_ = ID.INVALID;
}
