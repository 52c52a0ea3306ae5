/* Stand-in for the native battle library (battle5-android): a plain stand-in with the functions BattleDllImport
   imports. It keeps the HP of the members and enemies the game sets and answers each command with result lines
   "cmd,arg,...\n" (BATTLE5_RESULT_CMD TURN 1 turn,side; END 2 end; HP 3 member,max,now,reason; CARD_DEAL 13;
   CARD_PLAY 14 member,card,target,skill,dependency; CARD_PASS 108 member; ENEMY_BREAK 50 member,0,0,0,valid dead bit, as the server
   stand-in's battle writes them): the user's
   attack takes the first standing enemy down, each enemy phase takes the user members down, until one side falls
   (END USER_WIN 1 / ENEMY_WIN 2). Where the game has set continues on (continue_set), the user members' fall is the
   continue phase instead (CONTINUE_PHASE 7): a continue stands the members up again at full HP, a game over of a
   member waiting for it (GAME_OVER 51 member) ends the battle lost. A member with a buddy has its first burst skill
   (BUDDY_SLOT 36), at the gauge cost its BuddyData gives (BURST_SKILL_PLAY_CONDITION 34), and a burst gauge
   (USER_BURST_GAUGE_STATE 55 member,state,gauge) of the game's definition (burst_gauge_set): each user attack raises
   it by one until the normal maximum puts the member in burst with the burst maximum, and each burst skill used takes
   one off (its effect is not computed). A deck's chalice (a sphere of type CHALICE in the game's sphr_set) is playable
   after each user attack while its uses (its count) last (CHALICE_SPHR_PLAYABLE 33 member,slot); reserved (CHALICE_SPHR_RESERVE 110 member,slot), the next chalice phase plays
   it as its skill (SPHR_SKILL 82 member,slot,sphere,target,lv,...) on the first standing enemy, hit as by an attack.
   Skills, cards, other spheres and buddies are not computed otherwise. The commands given (card plays, attack, phases,
   continue, game over) make the input log that input_cmd_get reads back, a line "turn,api" each. */
#include <stdio.h>
#include <string.h>

enum { CMD_TURN = 1, CMD_END = 2, CMD_HP = 3, CMD_CONTINUE_PHASE = 7, CMD_CARD_DEAL = 13, CMD_BUDDY_SLOT = 36, CMD_GAME_OVER = 51,
	CMD_USER_BURST_GAUGE_STATE = 55, CMD_CARD_PLAY = 14, CMD_CARD_PASS = 108, CMD_CHALICE_SPHR_PLAYABLE = 33,
	CMD_SPHR_SKILL = 82, CMD_CHALICE_SPHR_RESERVE = 110, CMD_ENEMY_BREAK = 50, CMD_BURST_SKILL_PLAY_CONDITION = 34 };
enum { SPHR_SLOT_MAX = 3, SPHR_TYPE_CHALICE = 2 };
/* SphrData (battle/SphrData.cs) in the game's sequential layout: sphrid, count, type, then its skill (SkillData, whose
   skill_base starts with skillid; its physics_type, target and lv at these offsets); SphrSetData holds three. */
enum { SPHR_DATA_SIZE = 7536, SPHR_SKILL_OFS = 16, SKILL_PHYSICS_OFS = 24, SKILL_TARGET_OFS = 44, SKILL_LV_OFS = 2496, BUDDY_SKILL1_GAUGE_OFS = 5016 };
enum { HAND1 = 1, HAND_DEAL = 5, HAND_DECK = 10 };
enum { END_USER_WIN = 1, END_ENEMY_WIN = 2 };
enum { BUDDY1 = 1, DECK_BUDDY_MAX = 5, BURST_SKILL_MAX = 3 };
enum { BURST_NORMAL = 1, BURST_BURST = 2 };	/* USER_BURST_GAUGE_STATE */
enum { USER1 = 1, USER_MAX = 4, ENEMY1 = 5, ENEMY_MAX = 4 };
#define DEFAULT_HP 1000

/* The leading fields of the game's structs (battle/UserData.cs, battle/EnemyData.cs), in their sequential layout. */
typedef struct { int userid, hp, hp_max, atkp; } user_head;
typedef struct { int enemyid, tribalid; long long hp, hp_max; int hp_rate; long long atkp; } enemy_head;

typedef struct { int set; long long hp, hp_max, atkp; int buddy, burst, gauge; } member;

static member users[USER_MAX], enemies[ENEMY_MAX];
/* a member's chalices by slot (its uses left) and the slot reserved for the next chalice phase */
typedef struct { int sphrid, left, physics, target, lv; } chalice;
static chalice chalices[USER_MAX][SPHR_SLOT_MAX];
static int reserved[USER_MAX];
/* a member's deck (the cards the game set of HAND1..HAND10), its hand in the order drawn and its next draw */
static int decks[USER_MAX][HAND1 + HAND_DECK], hands[USER_MAX][HAND_DEAL], draw_next[USER_MAX];
static int turn, over, pvp;	/* pvp: a PvP battle (pvp_start), whose rivals are members, not enemies with a break */
static int continue_on, continue_wait;
static int gauge_normal_max, gauge_burst_max;	/* the game's burst gauge definition (BurstGaugeSetData's first fields) */	/* continues set on by the game; the user members fallen, waiting for one */
static char out[8192];
static size_t len;
/* the input log since the game last read it (input_cmd_get): a line "turn,api" for each command it gave (BATTLE_PROTO_API) */
enum { API_USER_CARD_PLAY = 5, API_CPU_CARD_PLAY, API_USER_ATTACK, API_USER_PHASE, API_ENEMY_PHASE, API_TURN_PHASE, API_CONTINUE, API_GAMEOVER };
static char inputs[4096];
static size_t inputs_len;
static void input(int api) { if (inputs_len < sizeof inputs - 32) inputs_len += snprintf(inputs + inputs_len, sizeof inputs - inputs_len, "%d,%d\n", turn, api); }

static void reset(void) { len = 0; out[0] = 0; }
static void line(int cmd, int n, long long a, long long b, long long c, long long d, long long e)
{
	long long v[5] = { a, b, c, d, e };
	len += snprintf(out + len, sizeof out - len, "%d", cmd);
	for (int i = 0; i < n; i++) len += snprintf(out + len, sizeof out - len, ",%lld", v[i]);
	len += snprintf(out + len, sizeof out - len, "\n");
}
static void hp_line(int type, member *m) { line(CMD_HP, 4, type, m->hp_max, m->hp, 0, 0); }
/* An enemy's HP after a hit; fallen, its break (ENEMY_BREAK member,0,0,0,valid dead bit) counts it defeated. */
static void enemy_hp_line(int type, member *m) { hp_line(type, m); if (m->hp <= 0 && !pvp) line(CMD_ENEMY_BREAK, 5, type, 0, 0, 0, 1); }
static void gauge_line(int type, member *m) { line(CMD_USER_BURST_GAUGE_STATE, 3, type, m->burst ? BURST_BURST : BURST_NORMAL, m->gauge, 0, 0); }
/* The member's buddies (BUDDY1 in the first of DECK_BUDDY_MAX slots) and its burst skills released (the first). */
static void buddy_line(int type)
{
	len += snprintf(out + len, sizeof out - len, "%d,%d", CMD_BUDDY_SLOT, type);
	for (int i = 0; i < DECK_BUDDY_MAX; i++) len += snprintf(out + len, sizeof out - len, ",%d", i == 0 ? BUDDY1 : 0);
	for (int i = 0; i < BURST_SKILL_MAX; i++) len += snprintf(out + len, sizeof out - len, ",%d", i == 0 ? 1 : 0);
	len += snprintf(out + len, sizeof out - len, "\n");
}
/* The gauge of a member with a buddy: value, and burst once it reaches the normal maximum. */
static void gauge_set(int type, member *m, int value)
{
	if (!m->buddy) return;
	m->gauge = value;
	if (!m->burst && gauge_normal_max > 0 && m->gauge >= gauge_normal_max) { m->burst = 1; m->gauge = gauge_burst_max; }
	if (m->burst && m->gauge <= 0) { m->burst = 0; m->gauge = 0; }
	gauge_line(type, m);
}
static void hp_all(void)
{
	for (int i = 0; i < USER_MAX; i++) if (users[i].set) hp_line(USER1 + i, &users[i]);
	for (int i = 0; i < ENEMY_MAX; i++) if (enemies[i].set) hp_line(ENEMY1 + i, &enemies[i]);
}
static int standing(member *ms, int n) { int c = 0; for (int i = 0; i < n; i++) if (ms[i].set && ms[i].hp > 0) c++; return c; }
static void set_member(member *m, long long hp, long long hp_max, long long atkp)
{
	m->set = 1;
	m->hp_max = hp_max > 0 ? hp_max : (hp > 0 ? hp : DEFAULT_HP);
	m->hp = hp > 0 ? hp : m->hp_max;
	m->atkp = atkp;
}
static member *user_of(int type) { return type >= USER1 && type < USER1 + USER_MAX ? &users[type - USER1] : NULL; }
static member *enemy_of(int type) { return type >= ENEMY1 && type < ENEMY1 + ENEMY_MAX ? &enemies[type - ENEMY1] : NULL; }
static void end_if_fallen(void)
{
	if (over) return;
	if (standing(enemies, ENEMY_MAX) == 0) { over = 1; line(CMD_END, 1, END_USER_WIN, 0, 0, 0, 0); }
	else if (standing(users, USER_MAX) == 0 && continue_on && !continue_wait) { continue_wait = 1; line(CMD_CONTINUE_PHASE, 0, 0, 0, 0, 0, 0); }
	else if (standing(users, USER_MAX) == 0 && !continue_wait) { over = 1; line(CMD_END, 1, END_ENEMY_WIN, 0, 0, 0, 0); }
}

/* The user members' attack: the first standing enemy loses the members' attack, at least a third of its maximum. */
static const char *attack(void)
{
	reset();
	if (over) return out;
	long long atk = 0;
	for (int i = 0; i < USER_MAX; i++) if (users[i].set && users[i].hp > 0) atk += users[i].atkp;
	for (int i = 0; i < ENEMY_MAX; i++) {
		member *e = &enemies[i];
		if (!e->set || e->hp <= 0) continue;
		long long dmg = atk > (e->hp_max + 2) / 3 ? atk : (e->hp_max + 2) / 3;
		e->hp = e->hp > dmg ? e->hp - dmg : 0;
		enemy_hp_line(ENEMY1 + i, e);
		break;
	}
	/* the gauges rise while the battle goes on; the chalices with uses left are playable */
	if (standing(enemies, ENEMY_MAX) > 0)
		for (int i = 0; i < USER_MAX; i++) if (users[i].set && users[i].hp > 0) {
			if (!users[i].burst) gauge_set(USER1 + i, &users[i], users[i].gauge + 1);
			for (int k = 0; k < SPHR_SLOT_MAX; k++) if (chalices[i][k].left > 0) line(CMD_CHALICE_SPHR_PLAYABLE, 2, USER1 + i, k + 1, 0, 0, 0);
		}
	end_if_fallen();
	return out;
}

/* The chalice phase: each reserved chalice of a standing member is played (one use) as its skill on the first standing
   enemy, which loses what an attack takes (the member's attack, at least a third of its maximum). */
static const char *chalice_exec(void)
{
	reset();
	for (int i = 0; i < USER_MAX && !over; i++) {
		int slot = reserved[i];
		reserved[i] = 0;
		chalice *c = slot > 0 ? &chalices[i][slot - 1] : NULL;
		if (!c || c->left <= 0 || !users[i].set || users[i].hp <= 0) continue;
		for (int e = 0; e < ENEMY_MAX; e++) {
			member *m = &enemies[e];
			if (!m->set || m->hp <= 0) continue;
			c->left--;
			/* member,slot,sphere,target,skill lv,target kind,cutin,chain,physics,delay,force heal */
			len += snprintf(out + len, sizeof out - len, "%d,%d,%d,%d,%d,%d,%d,0,0,%d,0,0\n", CMD_SPHR_SKILL, USER1 + i, slot, c->sphrid,
				ENEMY1 + e, c->lv, c->target, c->physics);
			long long dmg = users[i].atkp > (m->hp_max + 2) / 3 ? users[i].atkp : (m->hp_max + 2) / 3;
			m->hp = m->hp > dmg ? m->hp - dmg : 0;
			enemy_hp_line(ENEMY1 + e, m);
			break;
		}
	}
	end_if_fallen();
	return out;
}

/* The enemies' phase: each standing user member loses the standing enemies' attack (at least 1). */
static const char *enemy_attack(void)
{
	reset();
	if (over) return out;
	long long atk = 0;
	for (int i = 0; i < ENEMY_MAX; i++) if (enemies[i].set && enemies[i].hp > 0) atk += enemies[i].atkp;
	if (atk < 1) atk = 1;
	for (int i = 0; i < USER_MAX; i++) {
		member *u = &users[i];
		if (!u->set || u->hp <= 0) continue;
		u->hp = u->hp > atk ? u->hp - atk : 0;
		hp_line(USER1 + i, u);
	}
	end_if_fallen();
	return out;
}

static const char *next_turn(void)
{
	reset();
	if (!over) { turn++; line(CMD_TURN, 2, turn, 0, 0, 0, 0); }
	return out;
}

static const char *none(void) { reset(); return out; }
static const char *hp_now(void) { reset(); hp_all(); return out; }

void battle5_api_init(int p1, int p2, int p3)
{
	memset(users, 0, sizeof users);
	memset(enemies, 0, sizeof enemies);
	memset(chalices, 0, sizeof chalices);
	memset(reserved, 0, sizeof reserved);
	turn = 0; over = 0; pvp = 0; continue_on = 0; continue_wait = 0;
	inputs_len = 0; inputs[0] = 0;
	reset();
}
void battle5_api_final(void) { }
const char * battle5_api_user_set(int p1, void *p2)
{
	const user_head *u = p2;
	member *m = user_of(p1);
	reset();
	/* an empty member slot (no HP at all) takes no part */
	if (m && u && (u->hp > 0 || u->hp_max > 0)) { set_member(m, u->hp, u->hp_max, u->atkp); hp_line(p1, m); }
	if (m) { memset(decks[p1 - USER1], 0, sizeof decks[0]); memset(hands[p1 - USER1], 0, sizeof hands[0]); draw_next[p1 - USER1] = 0; }
	return out;
}
/* CardData starts with the card's id: a deck card (HAND1..HAND10) with one is in the member's deck. */
const char * battle5_api_user_card_set(int p1, int p2, void *p3)
{
	if (user_of(p1) && p2 >= HAND1 && p2 < HAND1 + HAND_DECK) decks[p1 - USER1][p2] = p3 && *(const int *)p3 > 0;
	return none();
}
const char * battle5_api_user_card_extra_skill_set(int p1, int p2, int p3, void *p4) { return none(); }
/* The member's spheres: those of type CHALICE are kept, with their count of uses and their skill. */
const char * battle5_api_sphr_set(int p1, void *p2)
{
	member *m = user_of(p1);
	if (m && p2)
		for (int k = 0; k < SPHR_SLOT_MAX; k++) {
			const char *d = (const char *)p2 + k * SPHR_DATA_SIZE, *sk = d + SPHR_SKILL_OFS;
			const int *h = (const int *)d;
			chalice *c = &chalices[p1 - USER1][k];
			memset(c, 0, sizeof *c);
			if (h[0] <= 0 || h[2] != SPHR_TYPE_CHALICE) continue;
			c->sphrid = h[0]; c->left = h[1];
			c->physics = *(const int *)(sk + SKILL_PHYSICS_OFS);
			c->target = *(const int *)(sk + SKILL_TARGET_OFS); c->lv = *(const int *)(sk + SKILL_LV_OFS);
		}
	return none();
}
/* BuddyData starts with the buddy's id; its first burst skill's gauge cost is at BUDDY_SKILL1_GAUGE_OFS (BurstSkillData.gauge),
   given as the skill's play condition (BURST_SKILL_PLAY_CONDITION 34 member,slot,enable,turn,gauge). */
const char * battle5_api_buddy_set(int p1, int p2, void *p3)
{
	member *m = user_of(p1);
	reset();
	if (m && p2 == BUDDY1 && p3 && *(const int *)p3 > 0)
	{
		m->buddy = *(const int *)p3; buddy_line(p1); gauge_line(p1, m);
		line(CMD_BURST_SKILL_PLAY_CONDITION, 5, p1, 1, 1, 0, *(const int *)((const char *)p3 + BUDDY_SKILL1_GAUGE_OFS));
	}
	return out;
}
const char * battle5_api_enemy_set(int p1, void *p2)
{
	const enemy_head *e = p2;
	member *m = enemy_of(p1);
	reset();
	if (m && e && e->enemyid > 0) { set_member(m, e->hp, e->hp_max, e->atkp); hp_line(p1, m); }
	return out;
}
void battle5_api_enemy_clear_all(void) { memset(enemies, 0, sizeof enemies); over = 0; }
const char * battle5_api_enemy_skill_set(int p1, int p2, void *p3) { return none(); }
const char * battle5_api_enemy_call_skill_set(int p1, int p2, void *p3) { return none(); }
void battle5_api_awake_take_over_set(void *p1) { }
void battle5_api_trance_gauge_set(void *p1) { }
const char * battle5_api_npc_ai_add(void *p1) { return none(); }
const char * battle5_api_start(int p1) { over = 0; pvp = 0; return none(); }
/* A member's play: CARD_PLAY member,card,target,skill,dependency of the card chosen, else the first of its hand (HAND1
   when it holds none), at the first standing enemy, and its HP as it stands (the cards' skills are not computed); the card
   leaves the hand; the attack follows. */
static const char *member_play(int type, int card)
{
	member *m = user_of(type);
	int target = ENEMY1;
	reset();
	if (!m) return out;
	/* a member slot that takes no part passes (CARD_PASS member), so the attack follows the others' plays */
	if (!m->set) { line(CMD_CARD_PASS, 1, type, 0, 0, 0, 0); return out; }
	int *hand = hands[type - USER1], h = 0;
	if (card <= 0) card = hand[0] > 0 ? hand[0] : HAND1;
	while (h < HAND_DEAL && hand[h] != card) h++;
	for (; h < HAND_DEAL; h++) hand[h] = h + 1 < HAND_DEAL ? hand[h + 1] : 0;
	while (target < ENEMY1 + ENEMY_MAX - 1 && !(enemies[target - ENEMY1].set && enemies[target - ENEMY1].hp > 0)) target++;
	line(CMD_CARD_PLAY, 5, type, card, target, 0, 0);
	hp_line(type, m);
	return out;
}
static const char *member_hp(int type) { return member_play(type, 0); }
/* The next card of the member's deck in its order (the deck goes round again), not in its hand: 0 if none. */
static int draw(int i)
{
	for (int k = 0; k < HAND_DECK; k++) {
		int c = HAND1 + (draw_next[i] + k) % HAND_DECK, held = 0;
		for (int h = 0; h < HAND_DEAL; h++) held |= hands[i][h] == c;
		if (decks[i][c] && !held) { draw_next[i] = (c - HAND1 + 1) % HAND_DECK; return c; }
	}
	return 0;
}
/* The user phase fills the hand of each standing user member from its deck: CARD_DEAL member,card of each card drawn. */
static const char *deal(void)
{
	reset();
	for (int i = 0; i < USER_MAX; i++)
		if (users[i].set && users[i].hp > 0)
			for (int h = 0, c; h < HAND_DEAL; h++)
				if (!hands[i][h] && (c = draw(i)) > 0) { hands[i][h] = c; line(CMD_CARD_DEAL, 2, USER1 + i, c, 0, 0, 0); }
	return out;
}
const char * battle5_api_user_card_play(int p1, void *p2) { input(API_USER_CARD_PLAY); return member_play(p1, p2 ? *(const int *)p2 : 0); }
const char * battle5_api_cpu_card_play(int p1) { input(API_CPU_CARD_PLAY); return member_hp(p1); }
const char * battle5_api_user_attack(void) { input(API_USER_ATTACK); return attack(); }
const char * battle5_api_user_phase(void) { input(API_USER_PHASE); return deal(); }
const char * battle5_api_chalice_sphr_exec_user_phase(void) { return chalice_exec(); }
const char * battle5_api_enemy_phase(void) { input(API_ENEMY_PHASE); return enemy_attack(); }
const char * battle5_api_chalice_sphr_exec_enemy_phase(void) { return chalice_exec(); }
const char * battle5_api_turn_phase(void) { input(API_TURN_PHASE); return next_turn(); }
/* A continue stands every user member up again at full HP; the battle goes on. */
const char * battle5_api_continue(int p1)
{
	input(API_CONTINUE);
	for (int i = 0; i < USER_MAX; i++) if (users[i].set) users[i].hp = users[i].hp_max;
	over = 0; continue_wait = 0;
	return hp_now();
}
/* A member's game over (GAME_OVER member): down for good; while the fallen members wait for a continue, the battle
   ends lost. */
const char * battle5_api_gameover(int p1)
{
	member *m = user_of(p1);
	input(API_GAMEOVER);
	reset();
	if (m) { m->hp = 0; line(CMD_GAME_OVER, 1, p1, 0, 0, 0, 0); }
	if (continue_wait) { continue_wait = 0; over = 1; line(CMD_END, 1, END_ENEMY_WIN, 0, 0, 0, 0); }
	else end_if_fallen();
	return out;
}
const char * battle5_api_continue_set(int p1) { continue_on = p1 != 0; return none(); }
const char * battle5_api_input_cmd_get(void) { reset(); len = snprintf(out, sizeof out, "%s", inputs); inputs_len = 0; inputs[0] = 0; return out; }
const char * battle5_api_passive_skill_set(int p1, void *p2) { return none(); }
const char * battle5_api_field_skill_set(void *p1) { return none(); }
const char * battle5_api_continue_data_get(void) { return hp_now(); }
const char * battle5_api_play_log_set(const char *p1, int p2) { return none(); }
/* A member's chalice reserved for the next chalice phase (slot 0: none). */
const char * battle5_api_chalice_sphr_reserve(int p1, int p2)
{
	member *m = user_of(p1);
	reset();
	if (!m || p2 < 0 || p2 > SPHR_SLOT_MAX || (p2 > 0 && chalices[p1 - USER1][p2 - 1].left <= 0)) return out;
	reserved[p1 - USER1] = p2;
	line(CMD_CHALICE_SPHR_RESERVE, 2, p1, p2, 0, 0, 0);
	return out;
}
void battle5_api_limit_turn_set(int p1) { }
/* A burst skill used: one off the gauge of the member in burst. */
const char * battle5_api_burst_skill_exec(int p1, int p2, void *p3, int p4)
{
	member *m = user_of(p1);
	reset();
	if (m && m->burst && m->gauge > 0) gauge_set(p1, m, m->gauge - 1);
	return out;
}
void battle5_api_burst_gauge_set(void *p1) { const int *d = p1; if (d) { gauge_normal_max = d[0]; gauge_burst_max = d[1]; } }
const char * battle5_api_burst_gauge_value_set(int p1, int p2)
{
	member *m = user_of(p1);
	reset();
	if (m) gauge_set(p1, m, p2);
	return out;
}
const char * battle5_api_story_battle_end_order(void *p1) { return none(); }
const char * battle5_api_story_help_card_set(void *p1, int p2) { return none(); }
const char * battle5_api_story_deck_shuffle_off(void) { return none(); }
const char * battle5_api_pvp_start(void) { over = 0; pvp = 1; return none(); }
const char * battle5_api_pvp_user_attack(void) { return attack(); }
const char * battle5_api_pvp_user_phase(void) { return none(); }
const char * battle5_api_pvp_turn_phase(void) { return next_turn(); }
const char * battle5_api_pvp_user_card_play(int p1, void *p2) { return member_hp(p1); }
const char * battle5_api_pvp_cpu_card_play(int p1) { return enemy_of(p1) ? enemy_attack() : member_hp(p1); }
const char * battle5_api_pvp_max_turn_set(int p1) { return none(); }
const char * battle5_api_pvp_member_gameover(int p1) { return battle5_api_gameover(p1); }
const char * battle5_api_admin_cmd(const char *p1) { return none(); }
/* A skill's info parameters (the values its text's format takes, comma-separated): skills are not computed, so one, 0. */
const char * battle5_api_get_skill_info_param(void *p1) { return "0"; }
int battle5_api_get_skill_extend_index(int p1, void *p2) { return 0; }
int battle5_api_support_skill_index_get(void *p1, int p2) { return 0; }
/* A card's stats at level p1 (CardParamBaseData p3: each stat's first-level value, its limit and love bonus, then lv_max; into
   CardParamCalcResultData p6: HP, attack, intelligence, mind): each rises evenly from its first-level value to its limit at lv_max;
   love and fame add nothing. */
void battle5_api_card_param_calc(int p1, int p2, void *p3, int p4, void *p5, void *p6)
{
	const int *b = p3;
	int *r = p6, lv_max;
	if (!b || !r) return;
	lv_max = b[12];
	if (p1 < 1) p1 = 1;
	if (p1 > lv_max) p1 = lv_max;
	for (int i = 0; i < 4; i++) r[i] = b[i * 3] + (lv_max > 1 ? (b[i * 3 + 1] - b[i * 3]) * (p1 - 1) / (lv_max - 1) : 0);
}
/* A deck leader's stat (DeckUtility.GetMainDeckParam passes its HP, attack, intelligence and mind in turn): no leader bonus is
   computed, the stat as it is. */
int battle5_api_leader_card_param_calc(int p1) { return p1; }
void battle5_api_support_card_param_calc(void *p1, void *p2, int p3, void *p4) { }
