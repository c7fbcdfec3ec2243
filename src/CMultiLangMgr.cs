/*
 * Maps a text ID and a language to a display string. getString takes the language from the saved
 * settings, or English when no save object exists, and passes it to getStringWithLang.
 * getStringWithLang switches first on the language and then on the ID inside that language's
 * block. Traditional Chinese and Japanese have their own blocks; every other language value,
 * English included, lands in the English block. An ID missing from the chosen block comes back as
 * string.Empty, never null, and many texts carry composite-format placeholders for the caller to
 * fill.
 */
using UnityEngine;
using System.Collections.Generic;

public class CMultiLangMgr
{
    static Dictionary<string, int> strEN;
    static Dictionary<string, int> strTW;
    static Dictionary<string, int> strJP;
    /// <summary>
    /// Reads the language on every call instead of caching it, so a changed setting takes effect on
    /// the next lookup.
    /// </summary>
    public static string getString(string ID)
    {
        // English is the starting value, and saveData is read only after saveObjExist confirms a
        // save object, so a lookup made while none exists returns English text.
        ELanguage lang = ELanguage.en;
        if (CGlobalMgr.SaveMgr.saveObjExist())
            lang = CGlobalMgr.SaveMgr.saveData.Setting.Language;

        return getStringWithLang(ID, lang);
    }

    /// <summary>
    /// Takes the language explicitly and ignores the saved setting. IDs match exactly and
    /// case-sensitively, because a C# string switch compares ordinally: "_Mess_wait" matches
    /// nothing and yields string.Empty. A null ID matches no case either and reaches the default
    /// branch with the same result. Every path returns a literal or string.Empty, so this never
    /// returns null.
    /// </summary>
    public static string getStringWithLang(string ID, ELanguage lang)
    {
        // Each inner switch returns on every path, so control never falls out of an outer case and
        // no break is needed. Adding an ID means adding a case to all three blocks. A block that
        // lacks the ID returns string.Empty for its language, with no fallback to the English
        // text.
        switch (lang)
        {
            // Traditional Chinese block. Placeholder indices line up with the English block even
            // where the sentence order differs, as in the share text, so the same argument list
            // serves every language.
            case ELanguage.zh_tw:
                #region TW
                // C# requires the case labels in one switch to be unique, so a duplicated ID
                // inside a block fails to compile instead of silently shadowing the first one.
                switch (ID)
                {
                    case "_error_network_error":
                        return "連線失敗。請檢查網路連線！";
                    case "_wait_gpg_logining":
                        return "登入中";
                    case "_wait_gpg_logouting":
                        return "登出中";
                    case "_wait_gpg_syncing_save":
                        return "正在同步存檔資料";
                    case "_wait_fb_posting":
                        return "發佈中";
                    case "_error_entry_format_error":
                        return "輸入序號錯誤！";
                    case "_error_code_error":
                        return "錯誤！";
                    case "_error_server_maintenance":
                        return "伺服器維護中";
                    case "_error_code_used":
                        return "序號已使用！";
                    case "_error_code_used_or_error":
                        return "輸入序號錯誤或已使用！";
                    case "_error_not_enough_bits":
                        return "Bits 不足！";
                    case "_error_bits_overflow":
                        return "Bits 過量！";
                    case "_error_save_corrupted":
                        return "存檔出錯！是否重新建立存檔？";
                    case "_mess_wait":
                        return "請等待";
                    case "_mess_purchase_succeed":
                        return "購買成功！";
                    case "_mess_purchase_failed":
                        return "購買失敗！";
                    case "_mess_purchase_confrim":
                        return "確認購買{0}？";
                    // The uppercase FREE is part of the key; "_mess_rank_lock_free" would match
                    // nothing and return string.Empty.
                    case "_mess_rank_lock_FREE":
                        return "已到達免費版等級上限！是否前往商店購買完整版？";
                    case "_mess_need_to_unlock_mode":
                        return "請購買完整版以開放Mode";
                    case "_mess_shareFB_succeed":
                        return "發文成功!";
                    case "_mess_shareFB_failed":
                        return "發文失敗";
                    case "_mess_lock_extra":
                        return "提升至等級20以開放Extra。";
                    case "_mess_lock_event":
                        return "Event會在未來開放。";
                    case "_mess_owned":
                        return "已購買";
                    case "_mess_wait_purchase":
                        return "請耐心等候確認購買";
                    case "_mess_enter_intro":
                        return "是否進入遊戲介紹?";
                    case "_mess_apply_setting":
                        return "應用設定?";
                    case "_mess_go_to_shop":
                        return "前往商店購買?";
                    case "_mess_unlock_by_up_rank":
                        return "在Rank {0}解鎖";
                    case "_mess_unlock_by_share":
                        return "以分享解鎖";
                    // Keys ending in _confrim and the one ending in _confirm are matched exactly
                    // as spelled, so the two spellings are not interchangeable when looking these
                    // texts up.
                    case "_mess_exit_confrim":
                        return "確認退出?";
                    case "_mess_logout_confrim":
                        return "確認登出? 成就、排行榜和雲端服務將會不可用";
                    case "_mess_setSync_confrim":
                        return "使用同步功能後，存檔會綁定帳號。確認要開啟?";
                    // _mess_share_message has no placeholders, so the text can be shown as
                    // returned.
                    case "_mess_share_message":
                        return "節奏遊戲 Dynamix!";
                    case "_mess_unsyn":
                        return "如音樂與譜面不同步，可以在設定調整時間校對值";
                    case "_mess_AutoSync_AutoLog":
                        return "開啟存檔同步時，此項目不能關閉。";
                    case "_mess_save_recreate_confirm":
                        return "確認重新建立存檔？資料將會清除";
                    case "_mess_sync_retry":
                        return "進度同步失敗，是否重試？";
                    case "_mess_open_cloud_sync_tip":
                        return "是否開啟雲端存檔同步？";
                    // Among the five _mess_code_added_ texts, bit, package and item each take one
                    // {0}, while premium and rank take none. Extra arguments passed to
                    // string.Format for those two are ignored.
                    case "_mess_code_added_bit":
                        return "已增加{0}Bits";
                    case "_mess_code_added_package":
                        return "已增加{0}";
                    case "_mess_code_added_item":
                        return "已增加{0}";
                    case "_mess_code_added_premium":
                        return "升級為Premium";
                    case "_mess_code_added_rank":
                        return "已修正Rank";
                    // {3:0000000} pads the fourth argument with leading zeros to at least seven
                    // digits: 98765 prints as 0098765, while an eight-digit value prints in full.
                    // The two \n split the text into three lines; the _pure variant below is the
                    // first of those lines alone.
                    case "_article_screenShot_share":
                        return "在樂曲{0}[{1}]中取得{2} Grade。分數 {3:0000000}\nhttp://download.example\n#Dynamix";
                    case "_article_screenShot_share_pure":
                        return "在樂曲{0}[{1}]中取得{2} Grade。分數 {3:0000000}";

                    // These setting labels put a space between every character. The spaces belong
                    // to the returned string, so anything that measures or compares the text sees
                    // them.
                    case "_setting_BGA_Enable":
                        return "開 啟 背 景 動 畫";
                    case "_setting_Effect_Enable":
                        return "開 啟 打 擊 效 果";
                    case "_setting_calibration":
                        return "譜 面 時 間 校 準 值";
                    case "_setting_GPG_Autologin":
                        return "自 動 登 入 Google 帳 號";
                    case "_setting_GPG_AutoSync":
                        return "雲 端 同 步 存 檔";
                    case "_setting_introduction":
                        return "遊 戲 玩 法 介 紹";
                    case "_setting_restore_purchase":
                        return "恢 復 購 買 內 容";
                    case "_setting_download_all":
                        return "下 載 全 部 資 料 包";
                    case "_setting_clear_all":
                        return "清 除 全 部 已 下 載 資 料 包";
                    case "_error_plz_upgrade_to_sync":
                        return "請更新遊戲以同步進度";
                    case "_error_sync_fail":
                        return "進度同步失敗";
                    case "_mess_plz_login_iCloud":
                        return "請登入iCloud以同步存檔";
                    case "_mess_sync_fail_buy":
                        return "進度同步失敗，是否繼續？";
                    case "_mess_checking_server_version":
                        return "正在檢查系統版本...";
                    case "_mess_check_file":
                        return "正在檢查資料完整性...";
                    case "_mess_downloading":
                        return "下載中...";
                    case "_mess_downloading_tip":
                        return "可在setting下載全部遊戲內容";
                    case "_mess_download_alldata":
                        return "確認下載所有資料";
                    case "_mess_clear_alldata":
                        return "確認清除所有已下載資料 （玩家紀錄不會被刪除）";
                    case "_mess_download_song":
                        return "確認下載歌曲 {0}";
                    // Stacked labels: _download_error_message has no body of its own and returns
                    // the same text as _error_download_fail. C# permits this only because the
                    // first label has no statements; giving it statements of its own would
                    // separate the two IDs.
                    case "_download_error_message":
                    case "_error_download_fail":
                        return "下載失敗！ 請檢查你的網絡連線和儲存空間，是否重試？";
                    // _error_download_fail_essential has its own text and is not stacked with the
                    // two labels above it.
                    case "_error_download_fail_essential":
                        return "下載失敗！請檢查你的網絡連線和儲存空間，資料包下載完成後可以離線遊玩。";
                    case "_error_plz_upgrade":
                        return "請更新遊戲程式。";
                    case "_mess_download_complete":
                        return "下載完成！";
                    case "_mess_clear_complete":
                        return "清除完成！";
                    case "_mess_back_to_manu":
                        return "是否返回選單？";
                    case "_mess_shop_avator_desc":
                        // <color="cyan">…</color> is rich-text colour markup. It only becomes
                        // colour where the text component parses rich text; otherwise the tags
                        // print as written. The \n starts the bracketed part on a second line.
                        return "選擇角色輔助遊戲，按<color=\"cyan\">詳細</color>查看角色能力\n（點擊選曲畫面中的角色更換角色）";
                    case "_mess_networking":
                        return "通訊中";

                    // Ends with a newline, so any text appended to this string starts on its own
                    // line.
                    case "_tracklock_clear":
                        return "需在Event模式通過以下其中一首歌曲：\n";
                        // The cases from here to the default are indented unevenly, but all of
                        // them sit in the same Traditional Chinese switch. Indentation has no
                        // effect on which block a label belongs to.
                        case "_tracklock_locked":
                          return "未解鎖";
                      case "_tracklock_clear_time":
                          return "需在Event模式通過{0} [{1}] {2}次 （目前已通過{3}次）";
                    case "_tracklock_score":
                        return "需在Event模式通過{0} [{1}] 并取得{2}分 （目前最高分數為{3}）";
                case "_error_not_enough_frags":
                        return "Frag 不足！";
                case "_mess_purchase_confrim_credit":
                        return "確認以{0} Bits補充Gold Credit？";
                // {0:dd/MM/yyyy HH:mm:ss} is a custom format for a DateTime argument: day first,
                // then month, year and 24-hour time. In .NET custom formats, '/' and ':' are
                // replaced by the current culture's date and time separators, so the printed
                // separators can change with the device's culture.
                case "_mess_event_unlock_time":
                        return "在{0:dd/MM/yyyy HH:mm:ss}解鎖";
                 case "_error_not_enough_chips":
                        return "Chip 不足！";
                case "_error_not_enough_credit":
                        return "Credit 不足！";

                // _tutorial_event_0 to _tutorial_event_7 form an eight-step set in every block. An
                // ID built with 8, or any other number outside 0..7, matches nothing and returns
                // string.Empty.
                case "_tutorial_event_0":
                        return "歡迎來到Dynamix的歌曲活動！";
                case "_tutorial_event_1":
                        return "每星期都有限時活動歌曲。";
                case "_tutorial_event_2":
                        return "活動歌曲需要消耗<color=cyan>Credit</color>。";
                case "_tutorial_event_3":
                        return "玩家會有隨時間回復的<color=cyan>Free Credit</color>。";
                case "_tutorial_event_4":
                        return "除了Free Credit，還有可以用Bit取得額外的<color=cyan>Gold Credit</color>。";
                case "_tutorial_event_5":
                        return "輔助工具<color=cyan>Chip</color>可用於減低挑戰難度。";
                case "_tutorial_event_6":
                        return "歌曲完成後會取得<color=cyan>Frag</color>，Frag可以在商店換取歌曲和角色。";
                case "_tutorial_event_7":
                        return "每次挑戰Event後都有可能得到<color=cyan>額外獎品</color>！";
                
                case "_mess_noevent":
                        return "目前沒有進行中的活動。";

                    // An unknown ID returns string.Empty here without trying the English block, so
                    // a key listed only in English shows blank for Traditional Chinese.
                    default:
                        return string.Empty;
                }
                #endregion
            // Japanese block. It lists the same IDs as the Traditional Chinese block in a slightly
            // different order, and its placeholder indices again match the English block.
            case ELanguage.jp:
                #region JP
                switch (ID)
                {
                    case "_error_network_error":
                        return "接続が失敗しました。回線やプロキシの状態を調べてください。";
                    case "_wait_gpg_logining":
                        return "ログインしています";
                    case "_wait_gpg_logouting":
                        return "ログアウトしています";
                    case "_wait_gpg_syncing_save":
                        return "セーブファイルを同期しています…";
                    case "_wait_fb_posting":
                        return "投稿しています…";
                    case "_error_entry_format_error":
                        return "シリアルコードが無効です。";
                    case "_error_code_error":
                        return "エラー発生しました。";
                    case "_error_server_maintenance":
                        return "只今メンテナンスのため、サービスを一時停止しております。";
                    case "_error_code_used":
                        return "このシリアルコードはもう使われました。";
                    case "_error_code_used_or_error":
                        return "シリアルコードが無効です。";
                    case "_error_not_enough_bits":
                        return "Bitsが足りません。";
                    case "_error_bits_overflow":
                        return "Bitsが多すぎます。";
                    case "_error_save_corrupted":
                        return "セーブエラー発生しました。新しいセーブデータを作りますか？";
                    case "_mess_wait":
                        return "少々お待ちください…";
                    case "_mess_purchase_succeed":
                        return "購入成功しました。";
                    case "_mess_purchase_failed":
                        return "購入失敗しました。";
                    case "_mess_purchase_confrim":
                        return "{0}を購入しますか？";
                    case "_mess_rank_lock_FREE":
                        return "フリーバージョンでのレベル上限に達しました。プレミアムバージョンを購入する事をおすすめします。";
                    case "_mess_need_to_unlock_mode":
                        return "このモードを遊ぶにはプレミアムバージョンの購入が必要です。";
                    case "_mess_shareFB_succeed":
                        return "投稿しました。";
                    case "_mess_shareFB_failed":
                        return "投稿が失敗しました。";
                    case "_mess_lock_extra":
                        return "エクストラモードはレベル20で開放します。";
                    case "_mess_lock_event":
                        return "イベントモードは只今準備中です。";
                    case "_mess_owned":
                        return "既に購入しました。";
                    case "_mess_wait_purchase":
                        return "少々お待ちください…";
                    case "_mess_enter_intro":
                        return "ゲーム紹介をはじめますか？";
                    case "_mess_apply_setting":
                        return "設定を更新しますか？";
                    case "_mess_go_to_shop":
                        return "ストアへ行きますか？";
                    case "_mess_unlock_by_up_rank":
                        return "Rank {0}にで開放します。";
                    case "_mess_unlock_by_share":
                        return "シェアで開放します。";
                    case "_mess_exit_confrim":
                        return "このゲームから退出しますか？";
                    case "_mess_logout_confrim":
                        return "ログアウトしてもよろしいですか？成就、リーダーボードとクラウドサービスが利用できなくなります。";
                    case "_mess_setSync_confrim":
                        return "同期を使用した後、セーブファイルは、アカウントをロックされます。  してもよろしいですか？";
                    case "_mess_share_message":
                        return "リズムゲーム　ダイナミックス！";
                    case "_mess_unsyn":
                        return "もし音楽と譜面がズレましたら、設定にで校正できます。";
                    case "_mess_AutoSync_AutoLog":
                        return "自動同期がオンになっている間は、AutoLogをオフにすることはできません。";
                    case "_mess_save_recreate_confirm":
                        return "新しいセーブデータを作りますか？既存のデータが消去されます。ご確認をお願いします。";
                    case "_mess_sync_retry":
                        return "セーブの同期が失敗しました。リトライしてみますか？";
                    case "_mess_open_cloud_sync_tip":
                        return "Do you want to use Cloud Sync to backup data?";
                    case "_mess_code_added_bit":
                        return "Bits が {0} 個増えました。";
                    case "_mess_code_added_package":
                        return "{0} が使用可能となっています。";
                    case "_mess_code_added_item":
                        return "{0} が使用可能となっています。";
                    case "_mess_code_added_premium":
                        return "プレミアムになりました。";
                    case "_mess_code_added_rank":
                        return "ランクを修正しました。";
                    case "_article_screenShot_share":
                        return "{0}[{1}]で{2}ランク、{3}点を獲得しました。 http://download.example\n#Dynamix";
                    case "_article_screenShot_share_pure":
                        return "{0}[{1}]で{2}ランク、{3:0000000}点を獲得しました。";

                    case "_setting_BGA_Enable":
                        return "背景アニメーションをONする";
                    case "_setting_Effect_Enable":
                        return "ヒットエフェクトをONする";
                    case "_setting_calibration":
                        return "判定調整";
                    case "_setting_GPG_Autologin":
                        return "Googleにオートログインします";
                    case "_setting_GPG_AutoSync":
                        return "セーブをクラウドで同期します";
                    case "_setting_introduction":
                        return "遊び方";
                    case "_setting_restore_purchase":
                        return "購入を復元します";
                    case "_setting_download_all":
                        return "すべてのデータをダウンロードする";
                    case "_setting_clear_all":
                        return "すべてのデータを削除する";
                    case "_error_plz_upgrade_to_sync":
                        return "ゲームを更新してください。";
                    case "_error_sync_fail":
                        return "セーブの同期が失敗しました。";
                    case "_mess_plz_login_iCloud":
                        return "セーブ同期するためiCloudにログインしてくさい。";
                    case "_mess_sync_fail_buy":
                        return "セーブの同期が失敗しました。まだ購入を続きますか？";
                    case "_mess_checking_server_version":
                        return "ゲームバージョンを確認しています…";
                    case "_mess_check_file":
                        return "ファイルの完全性を確認しています…";
                    case "_mess_downloading":
                        return "ダウンロード中…";
                    case "_mess_downloading_tip":
                        return "settingで全てのゲームデータをダウンロードすることができます";
                    case "_mess_download_alldata":
                        return "すべてのデータをダウンロードしますか？";
                    case "_mess_clear_alldata":
                        return "ダウンロードしたすべてのデータを削除してもよろしいですか？（プレイヤーデータは削除されません）";
                    case "_mess_download_song":
                        return "{0} をダウンロードしますか？";
                    case "_download_error_message":
                    case "_error_download_fail":
                        return "ダウンロードが失敗しました。回線の状態やストレージの容量を調べてください。リトライしてみますか？";
                    case "_error_download_fail_essential":
                        return "ダウンロードが失敗しました。回線の状態やストレージの容量を調べてください。同期した後オフラインモードで遊ぶことができます。";
                    case "_error_plz_upgrade":
                        return "アップデートを行ってください。";
                    case "_mess_download_complete":
                        return "ダウンロードが完成しました。";
                    case "_mess_clear_complete":
                        return "削除が完成しました。";

                    case "_mess_shop_avator_desc":
                        return "手伝うキャラを選ぶ、詳細で能力を確認する\n(曲画面のキャラをクリックしてキャラを変更する)";
                    case "_mess_networking":
                        return "通信中";

                    case "_tracklock_clear":
                        return "イベントモードで以下いずれの歌をクリアしてください：\n";
                        case "_tracklock_locked":
                        return "ロックされています";
                    case "_tracklock_clear_time":
                        return "イベントモードで{0} [{1}]を{2}回をクリアしてください（現在{3}回クリアしました）";
                    case "_tracklock_score":
                        return "イベントモードで{0} [{1}]をクリアし{2}点を取ってください（現在一番高い点は{3}です）";
                    case "_error_not_enough_frags":
                        return "Fragが足りません。";
                    case "_mess_purchase_confrim_credit":
                        return "{0} BitsでGold Creditを補充してよろしいでしょうか？";
                    case "_mess_event_unlock_time":
                        return "{0:dd/MM/yyyy HH:mm:ss}にロックを解除する";
                    case "_error_not_enough_chips":
                        return "Chipが足りません。";
                    case "_error_not_enough_credit":
                        return "Creditが足りません。";
                    // _mess_back_to_manu sits after the tracklock and shortage texts here but
                    // before them in the other blocks. Case order inside a switch does not affect
                    // matching.
                    case "_mess_back_to_manu":
                        return "メニュー画面に戻りますが？";

                    case "_tutorial_event_0":
                        return "Dynamixのイベントへようこそ！";
                    case "_tutorial_event_1":
                        return "毎週<color=cyan>時限</color>イベント歌が一つあり。";
                    case "_tutorial_event_2":
                        return "イベント歌は<color=cyan>Credit</color>を消耗します。";
                    case "_tutorial_event_3":
                        return "プレーヤーは時間を経って回復する<color=cyan>Free Credit</color>を持っています。";
                    case "_tutorial_event_4":
                        return "時間を経って回復するFree Creditが足りない場合、 Bitを使って追加の<color=cyan>Gold Credit</color>を手に入れることができます。";
                    case "_tutorial_event_5":
                        return "<color=cyan>Chip</color>を使ってイベントの難易度を下げることができます。";
                    case "_tutorial_event_6":
                        return "クリアするとFragをもらいます，<color=cyan>Frag</color>でストアに限定キャラや歌を交換し、歌レベルをアンロックすることができます。";
                    case "_tutorial_event_7":
                       return "イベントを挑戦した後、追加の<color=cyan>賞品</color>をもらうことがありますよ！";

                    case "_mess_noevent":
                        return "今、イベントはありません。";
                    // The Japanese block ends here. Every case above returns, so nothing falls
                    // through into the English block below.
                    default:
                        return string.Empty;
                }
                #endregion
            // Reached for ELanguage.en and for every value other than zh_tw and jp, including
            // zero. English is therefore the text for any language value that has no block of its
            // own.
            default:
                #region EN
                switch (ID)
                {
                    case "_error_network_error":
                        return "Network failure.";
                    case "_wait_gpg_logining":
                        return "Logging in";
                    case "_wait_gpg_logouting":
                        return "Logging out";
                    case "_wait_gpg_syncing_save":
                        return "Syncing save data";
                    case "_wait_fb_posting":
                        return "Posting";
                    case "_error_entry_format_error":
                        return "Incorrect code format!";
                    case "_error_code_error":
                        return "Error.";
                    case "_error_server_maintenance":
                        return "The Server is undergoing maintenance.";
                    case "_error_code_used":
                        return "The code you entered has already been used.";
                    case "_error_code_used_or_error":
                        return "The code you entered has already been used or Error.";
                    case "_error_not_enough_bits":
                        return "Not enough Bits!";
                    case "_error_bits_overflow":
                        return "Bits overflow!";
                    case "_error_save_corrupted":
                        return "Save corrupted! Whether to re-establish a new save?";
                    case "_mess_wait":
                        return "Please wait.";
                    case "_mess_purchase_succeed":
                        return "Purchase success!";
                    case "_mess_purchase_failed":
                        return "Purchase failed";
                    // _mess_purchase_confrim takes a single {0}. string.Format with no argument
                    // for it throws FormatException, and showing the raw text leaves the braces
                    // visible.
                    case "_mess_purchase_confrim":
                        // With string.Format(text, "X") this reads "Purchase X?".
                        return "Purchase {0}?";
                    case "_mess_rank_lock_FREE":
                        return "Reached top rank in free version. Please purchase Premium to support us!";
                    case "_mess_need_to_unlock_mode":
                        return "Effectors are only available in Premium.";
                    case "_mess_shareFB_succeed":
                        return "Post success!";
                    case "_mess_shareFB_failed":
                        return "Post failure";
                    case "_mess_lock_extra":
                        // The rank number is fixed inside each block's text rather than passed as
                        // {0}, so changing it means editing all three strings.
                        return "Open at Rank 20";
                    case "_mess_lock_event":
                        return "Available on the future update.";
                    case "_mess_owned":
                        return "Purchased";
                    case "_mess_wait_purchase":
                        return "Please wait...";
                    case "_mess_enter_intro":
                        return "Start Introduction?";
                    case "_mess_apply_setting":
                        return "Apply Setting?";
                    case "_mess_go_to_shop":
                        return "Go to store?";
                    case "_mess_unlock_by_up_rank":
                        // Formatted with 20 it reads "Unlock by Rank 20".
                        return "Unlock by Rank {0}";
                    case "_mess_unlock_by_share":
                        return "Unlock it by share";
                    case "_mess_exit_confrim":
                        return "Quit?";
                    case "_mess_logout_confrim":
                        return "Are you sure you want to logout? Achievements, leaderboards and cloud services will be unavailable.";
                    case "_mess_setSync_confrim":
                        return "After using synchronization, the archive will be binding account. Are you sure you want to open?";
                    case "_mess_share_message":
                        return "Dynamix The Mobile Rhythm Game!";
                    case "_mess_unsyn":
                        return "Calibrate in setting page if music and game go sync.";
                    case "_mess_AutoSync_AutoLog":
                        return "You can’t turn off AutoLog while AutoSync is on.";
                    case "_mess_save_recreate_confirm":
                        return "Are you sure you want to re-establish a new save? Data will erase.";
                    case "_mess_sync_retry":
                        return "Save sync fail, retry?";
                    case "_mess_open_cloud_sync_tip":
                        return "Do you want to use Cloud Sync to backup data?";
                    case "_mess_code_added_bit":
                        // No space precedes Bits, so a caller passing 500 gets "500Bits have been
                        // increased."
                        return "{0}Bits have been increased.";
                    case "_mess_code_added_package":
                        return "{0} have been added.";
                    case "_mess_code_added_item":
                        return "{0} have been added.";
                    case "_mess_code_added_premium":
                        return "Upgrade to Premium";
                    case "_mess_code_added_rank":
                        return "Corrected Rank";
                    // _message_checking_server_version is listed only in this block, alongside the
                    // separate _mess_checking_server_version below. Looked up for zh_tw or jp, it
                    // returns string.Empty.
                    case "_message_checking_server_version":
                        return "Checking system version...";
                    case "_article_screenShot_share":
                        // Argument indices are out of reading order. string.Format(text, "Song",
                        // "HARD", "S", 987654) gives "S grade in Song[HARD]. Score 0987654" on the
                        // first line, followed by two more lines.
                        return "{2} grade in {0}[{1}]. Score {3:0000000}\nhttp://download.example\n#Dynamix";
                    case "_article_screenShot_share_pure":
                        return "{2} grade in {0}[{1}]. Score {3:0000000}";

                    case "_setting_BGA_Enable":
                        return "Enable Background Animation";
                    case "_setting_Effect_Enable":
                        return "Enable Hit Effect";
                    case "_setting_calibration":
                        return "Calibration";
                    case "_setting_GPG_Autologin":
                        return "Auto Login GooglePlay Service";
                    case "_setting_GPG_AutoSync":
                        return "Cloud Sync";
                    case "_setting_introduction":
                        return "Gameplay introduction";
                    case "_setting_restore_purchase":
                        return "Restore purchase";
                    case "_setting_download_all":
                        return "Download all data";
                    case "_setting_clear_all":
                        return "Delete all downloaded data";
                    case "_error_plz_upgrade_to_sync":
                        return "Please update the game before sync save.";
                    case "_error_sync_fail":
                        return "save sync fail";
                    case "_mess_plz_login_iCloud":
                        return "Please login iCloud to sync save";
                    case "_mess_sync_fail_buy":
                        return "Save sync failed, Do you want to buy it without save sync?";
                    case "_mess_checking_server_version":
                        return "Checking server version...";
                    case "_mess_check_file":
                        return "Checking file completeness...";
                    case "_mess_downloading":
                        return "Downloading...";
                    case "_mess_downloading_tip":
                        return "You can download all game data in setting";
                    case "_mess_download_alldata":
                        return "Confirm to download all data";
                    case "_mess_clear_alldata":
                        return "Confirm to delete all downloaded data (Player data will not be deleted)";
                    // Formatted with "Song" this reads "Confirm to download music Song".
                    case "_mess_download_song":
                        return "Confirm to download music {0}";
                    case "_download_error_message":
                    case "_error_download_fail":
                        return "Download fail! Please check your network connection and storage space. Retry?";
                    case "_error_download_fail_essential":
                        return "Download fail! Please check your network connection and storage space. You can play offline after downloaing.";
                    case "_error_plz_upgrade":
                        return "Please update the game before playing.";
                    case "_mess_download_complete":
                        return "Download complete!";
                    case "_mess_clear_complete":
                        return "Delete complete!";

                    case "_mess_shop_avator_desc":
                        return "Equip a character to assist, see ability in <color=\"cyan\">Detail</color>.\n(Equip by the character in music-select page)";
                    case "_mess_networking":
                        return "Connecting";

                    case "_tracklock_clear":
                        return "Unlocked by clearing the charts below in the Event mode:\n";
                    case "_tracklock_locked":
                        return "Locked";
                        case "_tracklock_clear_time":
                        // With "Song", "HARD", 3 and 1 it reads "Unlock by clearing Song [HARD] 3
                        // times in Event mode (Current clear count:1)". No digit padding is
                        // applied to {2} or {3}.
                        return "Unlock by clearing {0} [{1}] {2} times in Event mode (Current clear count:{3})";
                    case "_tracklock_score":
                        // {2} and {3} use default formatting here, so 900000 and 875000 print
                        // unpadded, unlike {3:0000000} in the share texts.
                        return "Unlock by clearing {0} [{1}] and scoring {2} (Current high score: {3})";
                    case "_error_not_enough_frags":
                        return "Not enough Frags!";
                    case "_mess_purchase_confrim_credit":
                        // Formatted with 50 it reads "Refill Gold Credit using 50 Bits?".
                        return "Refill Gold Credit using {0} Bits?";
                    case "_mess_event_unlock_time":
                        return "Unlock at {0:dd/MM/yyyy HH:mm:ss}";
                    case "_error_not_enough_chips":
                        return "Not enough Chips!";
                    case "_error_not_enough_credit":
                        return "Not enough Credits!";
                    case "_mess_back_to_manu":
                        return "Back to menu?";

                    case "_tutorial_event_0":
                        return "Welcome to Dynamix Event!";
                    case "_tutorial_event_1":
                        return "There is a time-limited event song once a week.";
                    case "_tutorial_event_2":
                        // The tutorial texts write <color=cyan> without quotes, while the shop
                        // description writes the colour in quotes; both forms appear in this
                        // table, and the tags print as written wherever rich text is not parsed.
                        return "Players can spend <color=cyan>Credit</color> to join the event.";
                    case "_tutorial_event_3":
                        return "Each player has time-rechargable <color=cyan>Free Credit</color>.";
                    case "_tutorial_event_4":
                        return "Use bit to purchase <color=cyan>Gold Credit</color> if you want more credit.";
                    case "_tutorial_event_5":
                        return "Use <color=cyan>Chip</color> to make game easier.";
                    case "_tutorial_event_6":
                        return "Completing the Event song to earn <color=cyan>Frag</color>, use Frag to unlock different songs and levels and to redeem character in Store.";
                    case "_tutorial_event_7":
                        return "You may receive <color=cyan>bonus gift</color> after completing the song!";

                    case "_mess_noevent":
                        return "No Event now.";
                    // string.Empty is also what an unlisted ID gets for ELanguage.en, so a blank
                    // English label means the ID matches no case label above.
                    default:
                        return string.Empty;
                }
                #endregion
        }
    }
}
