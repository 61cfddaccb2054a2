//
//	コマンドテーブル
//

public class CommandTable
{
	// コマンド配列
	public static Prirobex.CommandBase[] commandArray_ = new Prirobex.CommandBase[]
	{
		new CommandBadEnd(),					// バッドエンド
		new CommandCameraPosition(),			// カメラ移動
		new CommandCharaAnimation(), 			// キャラアニメーション
		new CommandCharaFace(), 				// キャラ顔
		new CommandCharaPosition(), 			// キャラ位置変更
		new CommandChoice(),					// 選択肢
		new CommandCommuEnd(),					// コミュ終了
		new CommandCommuStart(), 				// コミュ開始
		new CommandCommuWait(), 				// コミュ入力待ち
		new CommandDeleteLoadModel(), 			// モデルのアンロード
		new CommandDrinkHide(),					// ドリンク非表示
		new CommandDrinkOrder(),				// ドリンク注文
		new CommandEndingJump(),				// 終了ジャンプ
		new CommandFade(), 						// フェード
		new CommandFin(), 						// 終了
		new CommandJump(), 						// スクリプトジャンプ
		new CommandLoadingEnd(), 				// ロード終了
		new CommandLoadModel(), 				// モデルのロード
		new CommandLookAtCamera(),				// カメラを見る
		new CommandNextDay(),					// 次の日へ
		new CommandRandomBye(), 				// ランダムセリフ再生
		new CommandRandomHello(), 				// ランダムセリフ再生
		new CommandRetry(),						// リトライ
		new CommandSetMessage(),				// メッセージ表示
		new CommandSetPosition(),				// カメラ位置設定
		new CommandSetRandomBye(), 				// ランダムセリフ登録
		new CommandSetRandomHello(), 			// ランダムセリフ登録
		new CommandSitDown(), 					// 座る
		new CommandSkip(), 					// スキップ
		new CommandTextCustom(), 				// タイム指定付きテキスト
		new CommandVoice3D(), 					// ボイスファイル指定再生
		new CommandVoiceWait(), 				// ボイス再生完了待ち
		new CommandWaitCustom(), 					// ウェイト

		new Prirobex.CommandBGM(), 					// BGM
		new CommandBold(), 					// 太字
		new CommandColor(), 					// 色
		new Prirobex.CommandEffect(), 				// エフェクト
		new CommandFade2D(), 					// 2Dフェード
		new Prirobex.CommandImg(), 					// 画像
		new CommandItalic(), 					// イタリック
		new Prirobex.CommandLink(), 					// 外部リンク
		new Prirobex.CommandMovie(),					// ムービー再生
		new CommandOption(),
		new Prirobex.CommandSE(), 					// SE
		new CommandSelect(), 					// テキスト選択肢
		new Prirobex.CommandTextRange(), 				// テキスト
		new CommandTextSize(), 				// テキストサイズ
		new Prirobex.CommandTextWindow(), 			// テキストウインドウ
		new Prirobex.CommandTitle(), 					// タイトル
		new Prirobex.CommandVoice(), 				// 音声
	};
}
