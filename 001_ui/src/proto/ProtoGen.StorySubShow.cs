/*
 * Builds the STORYSUBSHOW request and decodes its reply into a tree of characters, their sections
 * and each section's stories. The reply is split into common, contents and popup lines. A failing
 * common or popup line, or empty contents, sends an empty StorySubShowReceiveData straight to the
 * hook. Otherwise the contents object is copied key by key, and the filled object goes to
 * onStorySubShow, whose return value becomes the receive method's result.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;

namespace proto {
    
	/// <summary>
	/// 【STORYSUBSHOW】サブストーリー一覧表示
	/// <summary>
	public partial class ProtoGen {

        /// <summary>
        /// 【STORYSUBSHOW】サブストーリー一覧表示 受信処理
        /// </summary>
        public int StorySubShowReceive (string str)
		{
            // 文字列を[\n]で分割
		    string[] result_line = str.Split( '\n' );
            // 1行目：共通部受信データ
		    string contents_json_common = result_line[0];
            // 2行目：個別部受信データ
		    string contents_json = result_line.Length > 1 ? result_line[1] : string.Empty;
            // 3行目：ポップアップ受信データ
		    string popup_json = result_line.Length > 2 ? result_line[2] : string.Empty;

            // 受信データクラス生成
		    StorySubShowReceiveData recvData = new StorySubShowReceiveData ();

            // パースエラーチェック
            if ( CommonReceive( contents_json_common ) < 0
                 || PopupReceive( popup_json ) < 0
                 || contents_json.Length == 0 )
            {
                // Either a negative result from CommonReceive (which skips PopupReceive), a
                // negative result from PopupReceive, or an empty second line ends parsing here,
                // e.g. a reply with no newline at all.
                return onStorySubShow( recvData );
            }

            // 個別部分を辞書化
            IDictionary dict_contents = (IDictionary) Json.Deserialize( contents_json );

            // 戻り値：キャラクター
            IList contents_characters = (IList) dict_contents[ "characters" ];
            // The characters list is optional. When it is missing, null or empty, the hook
            // receives the data object without a characters array being created here.
            if( contents_characters != null && contents_characters.Count > 0 )
            {
                recvData.characters = new StorySubCharaInfo [ contents_characters.Count ];
                for ( int i = 0; i < contents_characters.Count; i++ )
                {
                    recvData.characters[ i ] = new StorySubCharaInfo();
                    IDictionary dict = (IDictionary) contents_characters[ i ];
                    // Each character needs an int id, a name string and a picture id; a null id or
                    // picture id becomes 0.
                    recvData.characters[ i ].story_main_charaid = Convert.ToInt32 ( dict["story_main_charaid"] );
                    recvData.characters[ i ].name = (string) dict["name"];
                    recvData.characters[ i ].pictid = Convert.ToInt32 ( dict["pictid"] );
                    // 戻り値：章
                    IList character_sections = (IList) dict[ "sections" ];
                    // Sections are nested in each character and allocated only when the
                    // character's list is present and non-empty.
                    if( character_sections != null && character_sections.Count > 0 )
                    {
                        recvData.characters[ i ].sections = new StorySubSectionInfo [ character_sections.Count ];
                        for ( int j = 0; j < character_sections.Count; j++ )
                        {
                            recvData.characters[ i ].sections[ j ] = new StorySubSectionInfo();
                            IDictionary dict2 = (IDictionary) character_sections[ j ];
                            // Section ids and types are read as int, and the title is a plain
                            // string cast.
                            recvData.characters[ i ].sections[ j ].story_sub_sectionid = Convert.ToInt32 ( dict2["story_sub_sectionid"] );
                            recvData.characters[ i ].sections[ j ].story_sub_section_type = Convert.ToInt32 ( dict2["story_sub_section_type"] );
                            recvData.characters[ i ].sections[ j ].section_title = (string) dict2["section_title"];
                            recvData.characters[ i ].sections[ j ].pictid = Convert.ToInt32 ( dict2["pictid"] );
                            // 戻り値：サブストーリー
                            IList section_stories = (IList) dict2[ "stories" ];
                            // Stories form the third level, indexed by k inside each section j of
                            // character i.
                            if( section_stories != null && section_stories.Count > 0 )
                            {
                                recvData.characters[ i ].sections[ j ].stories = new StorySubInfo [ section_stories.Count ];
                                for ( int k = 0; k < section_stories.Count; k++ )
                                {
                                    recvData.characters[ i ].sections[ j ].stories[ k ] = new StorySubInfo();
                                    IDictionary dict3 = (IDictionary) section_stories[ k ];
                                    recvData.characters[ i ].sections[ j ].stories[ k ].story_subid = Convert.ToInt32 ( dict3["story_subid"] );
                                    // state_flag is kept as a raw int; no bits or values are
                                    // interpreted here.
                                    recvData.characters[ i ].sections[ j ].stories[ k ].state_flag = Convert.ToInt32 ( dict3["state_flag"] );
                                    recvData.characters[ i ].sections[ j ].stories[ k ].title = (string) dict3["title"];
                                    recvData.characters[ i ].sections[ j ].stories[ k ].unlock_text = (string) dict3["unlock_text"];
                                    // 戻り値：付与報酬情報
                                    IDictionary dict3_feature_reward = (IDictionary) dict3[ "feature_reward" ];
                                    // Every story must include a feature_reward object, because it
                                    // is indexed without a null check.
                                    recvData.characters[ i ].sections[ j ].stories[ k ].feature_reward.type = Convert.ToInt32 ( dict3_feature_reward["type"] );
                                    recvData.characters[ i ].sections[ j ].stories[ k ].feature_reward.num = Convert.ToInt32 ( dict3_feature_reward["num"] );
                                    recvData.characters[ i ].sections[ j ].stories[ k ].feature_reward.reward_typeid = Convert.ToInt32 ( dict3_feature_reward["reward_typeid"] );
                                    recvData.characters[ i ].sections[ j ].stories[ k ].feature_reward.card_lv = Convert.ToInt16 ( dict3_feature_reward["card_lv"] );
                                    recvData.characters[ i ].sections[ j ].stories[ k ].feature_reward.card_fame = Convert.ToInt16 ( dict3_feature_reward["card_fame"] );
                                    recvData.characters[ i ].sections[ j ].stories[ k ].feature_reward.card_love = Convert.ToInt32 ( dict3_feature_reward["card_love"] );
                                    IList feature_reward_card_skill_lv = (IList) dict3_feature_reward[ "card_skill_lv" ];
                                    if( feature_reward_card_skill_lv != null && feature_reward_card_skill_lv.Count > 0 )
                                    {
                                        recvData.characters[ i ].sections[ j ].stories[ k ].feature_reward.card_skill_lv = new short [ feature_reward_card_skill_lv.Count ];
                                        // The skill-level list is the fourth nesting level, so it
                                        // uses l as its index. Each element becomes a short.
                                        for ( int l = 0; l < feature_reward_card_skill_lv.Count; l++ )
                                        {
                                            recvData.characters[ i ].sections[ j ].stories[ k ].feature_reward.card_skill_lv[ l ] = Convert.ToInt16 ( feature_reward_card_skill_lv[ l ] );
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Parsing ends here; any conversion exception above propagates out instead of reaching
            // the hook.
            return onStorySubShow( recvData );
		}

        /// <summary>
        /// Override point for consuming the parsed list. The base ignores the data and returns 0,
        /// which becomes StorySubShowReceive's result.
        /// </summary>
        protected virtual int onStorySubShow ( StorySubShowReceiveData recvData )
		{
            return 0;
		}

        /// <summary>
        /// 【STORYSUBSHOW】サブストーリー一覧表示送信処理
        /// </summary>
        public int StorySubShowSend ( StorySubShowSendData sendData )
		{
            Dictionary<string,object> dict = new Dictionary<string,object>();

            string contents_json = null;

            // With a null sendData, the empty dictionary serializes to {} and is sent with
            // StorySubShowReceive as the reply handler.
            if ( sendData == null ) {
                contents_json = Json.Serialize( dict );
                return SendCall( contents_json, PROTO_METHOD_DEF.STORYSUBSHOW, (ProtoRecvFunc) StorySubShowReceive );
            }

            // With a non-null sendData, none of its fields are read, and an empty string is passed
            // as the contents instead of {}.
            contents_json = string.Empty;

            return SendCall( contents_json, PROTO_METHOD_DEF.STORYSUBSHOW, (ProtoRecvFunc) StorySubShowReceive );
		}
	}
	
}
