/*
 * Holds the state of a Unity MonoBehaviour that runs a drag racing game and also acts as a Unity
 * Purchasing store listener. Public fields are serialized by Unity, so the gauges, pedals, tree,
 * results, shop, season, dyno graph and other UI pieces can be wired in the editor. Private fields
 * are not serialized and start from their declared or default values. Flags, timers and counters
 * track the race, the tree, reaction timing, brackets, the season and network challenges. Three
 * static fields hold the purchasing controller, its extensions and a result callback, and every
 * instance shares them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System;

public partial class DragRaceGame : MonoBehaviour, IStoreListener {
	/// <summary>
	/// These progress counters start at zero in a fresh component, as do won, lost and points
	/// below. Being private, none of them is restored from serialized data.
	/// </summary>
	int level = 0, level_point_count = 0;
	float pct = 0.0f;
	int won = 0, lost = 0, points = 0;
	Light DirectionalLight;
	GameObject PlayerObject;
	bool net_race = false;
	Light PlayerLight;
	/// <summary>
	/// Each needle is a separate RawImage. The z rotations for rpm, speed and temperature, declared
	/// further down, all start at zero.
	/// </summary>
	public RawImage ndl_speed, ndl_rpm, ndl_temp;
	public Text damage_indicator;
	public RawImage lpedal, rpedal;
	/// <summary>
	/// Most labels here pair with a _bg twin. Each is its own Text component, so setting one leaves
	/// its twin unchanged unless both are written.
	/// </summary>
	public Text clutch_text, accel_text, clutch_text_bg, accel_text_bg, 
		lane1_rt_text, lane1_rt_bg_text, lane2_rt_text, lane2_rt_bg_text,
		lane1_et_text, lane1_et_bg_text, lane2_et_text, lane2_et_bg_text,
		lane1_speed_text, lane1_speed_bg_text, lane2_speed_text, lane2_speed_bg_text;
	public RawImage lane1_img, lane2_img;

	public Text lane1_name, lane2_name, lane1_name_bg, lane2_name_bg;
	public Text clutch_helper_text, accel_helper_text;
	public RawImage nitrous_button;
	public RawImage shift_button;
	public RawImage race_over_bg;
	public RectTransform race_over_rt;
	public RawImage lane1_race_over_img, lane2_race_over_img;
	public Text lane1_race_over_name, lane2_race_over_name;
	public Text lane1_race_over_et, lane2_race_over_et, lane1_race_over_rt, lane2_race_over_rt;
	public Text race_over_exit, race_over_again, best_et_bg, best_et;

	public RawImage tree_overlay;
	public RawImage tire_temp_cool;
	public RectTransform tire_temp_cool_rt;
	public RawImage tire_temp_warm;
	public RectTransform tire_temp_warm_rt;
	public RawImage tire_temp_hot;
	public RectTransform tire_temp_hot_rt;
	public RawImage tire_life_overlay;
	public RawImage tire_life;
	public RectTransform tire_life_rt;
	public RawImage tire_overlay;
	public RawImage cam_lock_img;
	public RawImage cam_img;
	public RawImage zoom_img;
	public RectTransform zoom_img_rt;
	public Text money_play_bg, money_play;
	public Text pit_text_bg, pit_text;
	public RawImage location_img;
	public Text location_text_bg, location_text;
	public RawImage tutorial_gas;
	public RawImage tutorial_clutch;
	public RawImage tutorial_stop;
	public RawImage tutorial_gas_pedal;
	public RawImage tutorial_clutch_pedal;
	public RectTransform tutorial_gas_rt;
	public RectTransform tutorial_clutch_rt;
	public RectTransform tutorial_gas_pedal_rt;
	public RectTransform tutorial_clutch_pedal_rt;
	public RawImage shift_bubble;
	public Text shift_bubble_text;

	public RawImage season_tourn_img;
	public Text season_tourn_name, season_tourn_name_bg, season_tourn_location, season_tourn_location_bg,
		season_tourn_fee, season_tourn_fee_bg, season_tourn_prize, season_tourn_prize_bg, season_points_bg, season_points,
		season_standings_bg, season_standings;

	public RawImage no_ads;
	public Text no_ads_text;

	public Text competition_text, competition_text_bg;

	public RawImage sponsor_payout_img;
	public Text sponsor_payout_text, sponsor_payout_text_bg;

	public Text money_text_bg, money_text;

	public RawImage payout_img;
	public Text payout_name, payout_name_bg, payout_amt, payout_amt_bg;

	public Text stand_heading;
	public RawImage bg_bg;

	// Dyno graph
	public GameObject graph_go;
	public RawImage graph;
	public RectTransform graph_rt;
	/// <summary>
	/// Bars, grid lines and labels are held as parallel arrays of GameObject, RawImage and
	/// RectTransform. Their lengths come from the inspector, and nothing in these declarations ties
	/// one array's length to another's.
	/// </summary>
	public GameObject[] graph_bar_go;
	public RawImage[] graph_bar;
	public RectTransform[] graph_bar_rt;
	public GameObject[] last_graph_bar_go;
	public RawImage[] last_graph_bar;
	public RectTransform[] last_graph_bar_rt;
	public GameObject graph_vert_go;
	public RawImage graph_vert;
	public RectTransform graph_vert_rt;
	public GameObject graph_hor_go;
	public RawImage graph_hor;
	public RectTransform graph_hor_rt;
	public GameObject[] graph_grid_go;
	public RawImage[] graph_grid;
	public RectTransform[] graph_grid_rt;
	public GameObject[] graph_text_go;
	public Text[] graph_text;
	public RectTransform[] graph_text_rt;
	public GameObject graph_hp_go;
	public Text graph_hp;
	public RectTransform graph_hp_rt;
	public GameObject graph_rpm_go;
	public Text graph_rpm;
	public RectTransform graph_rpm_rt;
	public GameObject graph_hp_last_go;
	public Text graph_hp_last;
	public RectTransform graph_hp_last_rt;
	public GameObject graph_rpm_last_go;
	public Text graph_rpm_last;
	public RectTransform graph_rpm_last_rt;

	public RawImage damage_bg, damage_type;
	public Text damage_text, damage_cost;
	public RawImage indicator_track;

	public RawImage shop_larrow, shop_rarrow;
	public RawImage shop_atm_img;
	public Text shop_atm_text, shop_atm_text_bg;

	public Text auto_practice_text, auto_practice_text_bg;
	public RawImage auto_practice_bg;
	/// <summary>
	/// This field is private, so Unity does not serialize it. It stays null until code assigns it,
	/// unlike the public auto practice image declared beside it; the selector's RectTransform below
	/// behaves the same way.
	/// </summary>
	RectTransform auto_practice_bg_rt;
	public RawImage auto_practice_selector;
	RectTransform auto_practice_selector_rt;

	public Text auto_practice_four_hour;
	public Text restore_shop_text, restore_shop_text_bg;
	public Text settings_steer, settings_shift, settings_tree;
	public RawImage showroom_atm_img;
	public Text showroom_atm_text, showroom_atm_text_bg;
	public RawImage showroom_no_ads;
	public Text showroom_no_ads_text;
	public Text restore_showroom_text, restore_showroom_text_bg;

	public Text main_points, main_points_bg;
	public RawImage sponsor_plate;
	public RawImage sponsor_icon;
	public Text sponsor_name, sponsor_bonus;
	/// <summary>
	/// Like the canvases declared further down, these private GameObjects are not serialized and
	/// are null until code assigns them.
	/// </summary>
	GameObject sponsor_plate_go;
	GameObject sponsor_tease_go;
	public RawImage sponsor_tease;
	
	public Text driver_rank_bg, driver_rank, driver_level_bg, driver_level;
	public RawImage driver_img;
	public RawImage standings_heading;
	public RectTransform standings_heading_rt;
	public Text quality_level;
	public RawImage net_game_larrow, net_game_rarrow;
	public Text net_challenge;

	GameObject finish_line, building, start_line, tree;
	Texture2D finish_t, tree_t, asphalt_overlay_t;
	Rigidbody PlayerRigidbody;
	MeshRenderer venue_mr;
	Material mat;
	int type;
	float time = 0.0f;

	// ui & sounds
	GameObject bg_ui_go;
	Canvas bg_ui;
	GameObject play_ui_go;
	Canvas play_ui;
	GameObject season_ui_go;
	Canvas season_ui;
	GameObject seasonend_ui_go;
	Canvas seasonend_ui;
	GameObject menubutton_ui_go;
	Canvas menubutton_ui;
	GameObject payout_ui_go;
	Canvas payout_ui;
	GameObject standings_ui_go;
	Canvas standings_ui;
	GameObject bracket_canvas_go;
	Canvas bracket_canvas;
	GameObject shop_ui_go;
	Canvas shop_ui;
	GameObject pit_ui_go;
	Canvas pit_ui;
	GameObject showroom_ui_go;
	Canvas showroom_ui;
	GameObject settings_ui_go;
	Canvas settings_ui;
	GameObject main_ui_go;
	Canvas main_ui;
	GameObject net_ui_go;
	Canvas net_ui;
	AudioSource audio;
	AudioClip money_ad, money_rm, light_buzz, click, partbought, wrench, nitro_fill, levelup, blip;

	bool fb_img_set = false;
	/// <summary>
	/// This reference has the component's own type and is null until set.
	/// </summary>
	DragRaceGame game_ref;

	bool ads_stopped = false;
	Material bumped, terrain, transparent;

	bool got_rank = false;
	int standings_next_name = 0, standings_next_pic = 0;
	/// <summary>
	/// It starts at -1, so before assignment it differs from any non-negative id. The fields
	/// opD_net_id, accepting_challenge_number and net_final_wager below use the same starting
	/// value.
	/// </summary>
	int net_id = -1;
	Net net, playnet;
	AudioSource menudra;
	Texture opD_texture;
	int net_race_id = 0;
	Texture skybox_t;
	float timeAmt = 0;
	int fps = 0, fps_total = 0;

	int money_to_add = 0;
	bool money_add = false;
	float money_sound_timer = 0.0f;

	bool go_get_next_standing = false;
	bool slide_rank = false;

	bool filling_nitrous = false;

	GameObject showroom_floor;
	MeshRenderer showroom_floor_mr;
	GameObject showroom_wall;
	MeshRenderer showroom_wall_mr;
	bool created_showroom_dragsters = false;
	int showroom_dC = 0;

	int net_game_op_dC = 0, net_game_op_dI = 0;
	bool recieved_accepted_challenge_accept = false;
	bool recieved_challenge_accept = false;
	bool accepting_accepted_challenge = false;
	float peak_hp = 0;
	bool run_dyno = false;
	float foot_on_the_clutch_timer = 0;
	/// <summary>
	/// It is initialized to an empty array rather than null, so reading its Length before any
	/// assignment gives zero instead of throwing.
	/// </summary>
	string[] net_string = { };

	/// <summary>
	/// Both buffers start as a single space, not an empty string or null.
	/// </summary>
	string playnet_in = " ";
	string playnet_out = " ";

	float tree_timer_fix = 0;

	int blink_rotation = 0;

	bool triggered_slide_result = false;

	float results_scroll_target = 0, results_scroll_x = 0;
	int opponentIndex = 0;
	bool did_play_AI_burnout_stop = false, did_play_AI_doppler = false;
	float nitrous_wait = 0.0f;
	bool opponent_drop_clutch = false;

	// gauge rotations
	float 	ndl_rpm_rotation_z = 0, 
			ndl_speed_rotation_z = 0,
			ndl_temp_rotation_z = 0;

	int tutorial_step = 0;
	bool damage_indicator_on = false;
	bool showing_nitrous = false;
	int next_track_piece_to_move = 0;

	int ground_type;

	bool venue_loaded = false;
	Texture terrain_big_t, terrain_big_t_normal;
	Texture scene_object_texture;
	Rigidbody start_rb;
	BoxCollider start_bc_0, start_bc_1;

	GameObject shop, shop_floor;

	/// <summary>
	/// The new modifier hides an inherited member of the same name, so inside this class camera
	/// names this field. The Camera component is kept in the separate cam field.
	/// </summary>
	new GameObject camera;
	Camera cam;

	int cam_type = 0;
	bool cam_lock = false;
	float cam_pos_offset = 6.95f;
	int camera_type_default = 0;

	float moving_to_cam_pos_offset = 0;
	/// <summary>
	/// This flag starts true while the offset beside it starts at zero. It is one of the few flags
	/// here that does not default to false.
	/// </summary>
	bool moving_to_cam_pos_offset_done = true;
	float camera_stop_doppler_go = 0;
	int cam_show = 0;
	int cam_last = 0;

	bool indrfinished = false;

	bool showing_season_standings = false;
	bool showing_season_over = false;
	int season_number = 0;

	bool dyno_ran = false;
	bool start_dyno = false;

	bool menudrs_down = false;

	/// <summary>
	/// Touch is a struct, so this field holds a default value rather than null before any touch is
	/// stored in it.
	/// </summary>
	Touch CurrentTouch;
	bool show_repair = false;
	bool show_bracket_repair_warning_before_race = false;
	bool ok_explode_restart = false;
	/// <summary>
	/// ok_restart starts true, while the restart and failure flags around it start false.
	/// part_that_failed starts at -1, so it matches no non-negative index until set.
	/// </summary>
	bool ok_restart = true;
	int part_that_failed = -1;
	bool part_failed = false;
	bool exploded = false;
	bool load_first_bracket = false;
	bool done = false;
	bool bought_ads = false;
	bool signed_in = false;
	bool foot_on_the_clutch = false;
	Vector2 tilt = Vector2.zero;
	int go_show_int_ad = 0;
	bool in_pit_from_practice = false;
	bool touch_for_pit_cancelled = false;
	/// <summary>
	/// this_race starts at the first venue, whose skybox the menu and practice use; the other two
	/// start at -1, so a fresh state holds no bracket position.
	/// </summary>
	int this_race = 0, next_race = -1, my_tournament_position = -1;
	float bracket_timer = 0.0f;
	bool show_bracket = false;
	/// <summary>
	/// my_last_bracket starts at -1 for the same reason, instead of pointing at slot zero;
	/// my_opponent starts at the first driver, whose reaction a practice tree reads.
	/// </summary>
	int my_last_bracket = -1, my_opponent = 0;
	bool warn_about_quitting = false, warn_about_quitting_tournament = false;
	float bracket_time = 0;
	bool count_bracket_time = false;
	bool race_over = false;
	/// <summary>
	/// opD_to_set_in_goToRace starts at -1 rather than at a real index; myD_to_set_in_goToRace starts
	/// at the first car, whose tyres the standings view reads before any tournament is entered.
	/// </summary>
	int myD_to_set_in_goToRace = 0, opD_to_set_in_goToRace = -1;
	bool steer_touched_off = false;

	float dr_delta_pct = 0.0f, secondRacerAmount = 0.0f, firstRacerAmount = 0.0f;

	int season_winnings = 0;
	bool season_winner = false;
	bool tutorial_on = false;
	float season_y_scroll_stop = 0.0f;
	bool season_y_scroll_auto = false, season_y_scroll_dir = false;
	float season_tournament_gap = 0.0f;
	bool season_over = false;

	int max_season_points = 0;

	bool did_a_level_up = false;
	/// <summary>
	/// The league whose tournaments the season runs; both leagues hold the same tournaments.
	/// </summary>
	int league = 0;
	int my_best_round = 0;
	int sponsors_are_interested = 3;
	bool show_sponsors_are_interested = false, show_sponsor_achieved = false;
	Vector2 last_tch = Vector2.zero;
	bool showing_an_ad = false;
	bool touch_started_in_season = false;
	bool checking_standings = false;

	int competition_level = 0;

	bool received_challenger = false;
	bool accepting_challenge = false;
	int accepting_challenge_number = -1;
	int net_final_wager = -1;

	int opD_net_id = -1;

	bool auto_practice_opened = false;
	bool showing_tires = false, showing_engines = false;

	/// <summary>
	/// It is not initialized, so it starts at the int default of zero. That matches last_state and
	/// last_other below, which are set to zero explicitly.
	/// </summary>
	int GAME_PLAY;

	int last_state = 0;
	int last_other = 0;

	Light main;
	bool turn_on_shop_lights = false;

	GameObject menudrs_go;
	DragsterController menudrs;

	int shop_view = 0;
	bool showing_dyno = false;

	int REAR = 0;
	int playerIndex = 0;

	bool practice = false;
	bool created_finish_go = false;
	bool tree_timer_started = false;
	bool dr_both_at_start = false;
	bool show_result = false;
	bool drag_started = false;
	bool drag_done = false;

	int opD_net_race = 0;

	// Christmas Tree
	bool tree_lights_out = false;
	string time_display = "";

	// Reaction Time
	float sub = 0.0f, sec = 0.0f, reaction_timer = 0.0f;
	float rt_sec = 0.0f, rt_sub = 0.0f;
	float christmas_tree_counter = 0.0f;
	/// <summary>
	/// It starts at -1, so it matches no non-negative index until it is set. The counters and
	/// timers around it start at zero.
	/// </summary>
	int tree_light_on = -1;
	bool start_reaction_timer = false;
	bool start_opD_reaction_timer = false;
	float opd_reaction_time = 0.0f;
	bool pro_tree = false;

	int MyClass = 0, MyDragsterIndex = 0, op_dC = 0, op_dI = 0;

	// End of Drag Presentation
	bool slide_results = false;
	bool result_calculated = false;
	bool start_reaction_time_myD = false;
	bool start_reaction_time_opD = false;
	bool do_practice_bonus = false;
	int practice_bonus = 0;
	/// <summary>
	/// comp starts at -1 while win_amt starts at zero.
	/// </summary>
	int comp = -1, win_amt = 0;
	bool do_payout = false;
	bool payout_popup_on = false;
	int myDriverWon = 3;
	float et_sec = 0.0f, et_sub = 0.0f;

	/// <summary>
	/// The public bracket pieces are wired in the inspector. The private bracket_canvas_rt below
	/// must be assigned in code, and bracket_scroll starts at zero.
	/// </summary>
	public GameObject bracket_bg_go;
	public RawImage bracket_bg;
	public RectTransform bracket_bg_rt;
	public GameObject bracket_go;
	public RawImage bracket;
	public RectTransform bracket_rt;
	bool bracket_scroll_done = false;
	float bracket_scroll = 0.0f;
	RectTransform bracket_canvas_rt;

	int season_trophy_to_move = 0;

	/// <summary>
	/// This field is static, so every instance of the class shares one controller. Clearing or
	/// replacing it from any instance affects them all, and it remains after a single instance is
	/// destroyed.
	/// </summary>
	private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
	/// <summary>
	/// It starts null, so invoking it before a callback is stored throws a NullReferenceException.
	/// Because it is static, a callback set through one instance is the one every instance sees.
	/// </summary>
	private static Action<bool> ResultCallback = null;
}
