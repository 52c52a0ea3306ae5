/* Stand-in for the native battle library (battle5-android): a plain stand-in with the functions BattleDllImport
   imports; it computes no battle: results are empty, parameters are left as given. */

void battle5_api_init(int p1, int p2, int p3) { }
void battle5_api_final(void) { }
const char * battle5_api_user_set(int p1, void *p2) { return ""; }
const char * battle5_api_user_card_set(int p1, int p2, void *p3) { return ""; }
const char * battle5_api_user_card_extra_skill_set(int p1, int p2, int p3, void *p4) { return ""; }
const char * battle5_api_sphr_set(int p1, void *p2) { return ""; }
const char * battle5_api_buddy_set(int p1, int p2, void *p3) { return ""; }
const char * battle5_api_enemy_set(int p1, void *p2) { return ""; }
void battle5_api_enemy_clear_all(void) { }
const char * battle5_api_enemy_skill_set(int p1, int p2, void *p3) { return ""; }
const char * battle5_api_enemy_call_skill_set(int p1, int p2, void *p3) { return ""; }
void battle5_api_awake_take_over_set(void *p1) { }
void battle5_api_trance_gauge_set(void *p1) { }
const char * battle5_api_npc_ai_add(void *p1) { return ""; }
const char * battle5_api_start(int p1) { return ""; }
const char * battle5_api_user_card_play(int p1, void *p2) { return ""; }
const char * battle5_api_cpu_card_play(int p1) { return ""; }
const char * battle5_api_user_attack(void) { return ""; }
const char * battle5_api_user_phase(void) { return ""; }
const char * battle5_api_chalice_sphr_exec_user_phase(void) { return ""; }
const char * battle5_api_enemy_phase(void) { return ""; }
const char * battle5_api_chalice_sphr_exec_enemy_phase(void) { return ""; }
const char * battle5_api_turn_phase(void) { return ""; }
const char * battle5_api_continue(int p1) { return ""; }
const char * battle5_api_gameover(int p1) { return ""; }
const char * battle5_api_continue_set(int p1) { return ""; }
const char * battle5_api_input_cmd_get(void) { return ""; }
void battle5_api_input_cmd_reset(void) { }
const char * battle5_api_passive_skill_set(int p1, void *p2) { return ""; }
const char * battle5_api_field_skill_set(void *p1) { return ""; }
const char * battle5_api_field_skill_clear_all(void) { return ""; }
const char * battle5_api_continue_data_get(void) { return ""; }
const char * battle5_api_play_log_set(const char *p1, int p2) { return ""; }
const char * battle5_api_chalice_sphr_reserve(int p1, int p2) { return ""; }
void battle5_api_limit_turn_set(int p1) { }
const char * battle5_api_burst_skill_exec(int p1, int p2, void *p3, int p4) { return ""; }
void battle5_api_burst_gauge_set(void *p1) { }
const char * battle5_api_burst_gauge_value_set(int p1, int p2) { return ""; }
const char * battle5_api_story_battle_end_order(void *p1) { return ""; }
const char * battle5_api_story_help_card_set(void *p1, int p2) { return ""; }
const char * battle5_api_story_deck_shuffle_off(void) { return ""; }
const char * battle5_api_pvp_start(void) { return ""; }
const char * battle5_api_pvp_user_attack(void) { return ""; }
const char * battle5_api_pvp_user_phase(void) { return ""; }
const char * battle5_api_pvp_turn_phase(void) { return ""; }
const char * battle5_api_pvp_user_card_play(int p1, void *p2) { return ""; }
const char * battle5_api_pvp_cpu_card_play(int p1) { return ""; }
const char * battle5_api_pvp_max_turn_set(int p1) { return ""; }
const char * battle5_api_pvp_member_gameover(int p1) { return ""; }
const char * battle5_api_admin_cmd(const char *p1) { return ""; }
const char * battle5_api_get_skill_info_param(void *p1) { return ""; }
int battle5_api_get_skill_extend_index(int p1, void *p2) { return 0; }
int battle5_api_support_skill_index_get(void *p1, int p2) { return 0; }
void battle5_api_card_param_calc(int p1, int p2, void *p3, int p4, void *p5, void *p6) { }
int battle5_api_leader_card_param_calc(int p1) { return 0; }
void battle5_api_support_card_param_calc(void *p1, void *p2, int p3, void *p4) { }
