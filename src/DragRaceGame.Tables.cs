/*
 * Declares the data side of the DragRaceGame component: lookup tables for levels, venues,
 * tournaments, sponsors, payouts and AI racers, arrays of UI and scene references, and the mutable
 * state that the rest of the partial class reads and writes. Most tables are parallel arrays, so
 * one index selects matching entries across several fields. A venue number, for example, picks a
 * skybox, track, guardrail and grandstand style from the small per-style tables further down.
 * Unity can replace SerializeField and public fields with values saved in the scene, but jagged
 * arrays and ArrayList fields keep the values set here because its serializer does not store them.
 * The class also implements IStoreListener from Unity's purchasing library, so it can receive
 * store callbacks.
 */
using UnityEngine;						
using System.Collections;

using UnityEngine.UI;

using UnityEngine.Purchasing;

public partial class DragRaceGame : MonoBehaviour , IStoreListener
{
	/// <summary>
	/// Six quality labels, from "very low" to "best". As a public field, its contents may come from
	/// the scene rather than from this initialiser.
	/// </summary>
	[SerializeField]
	public string[] quality_level_string = {"very low","low","med","high","better","best"};

	private int quality = 1;

	/// <summary>
	/// Point thresholds for the career levels, rising strictly with index. A score of 9000, for
	/// example, lies between the 8800 and 12500 entries.
	/// </summary>
	[SerializeField]
	private int[] level_points={
		0,  // NOVICE
		1500, // BEGINNER
		4500, // AMATUER
		8800, // ROOKIE
		12500, // PROFESSIONAL D
		26000,  // PROFESSIONAL C
		66000,  // PROFESSIONAL B
		125000, // VETERAN
		250000,  // LEGEND
		500000
	};

	/// <summary>
	/// Short level labels that line up by index with level_points; index 3 pairs "ROOK" with 8800.
	/// </summary>
	[SerializeField]
	private string[] level_name={
		"NOVICE",
		"BEGNNR",
		"AMATR",
		"ROOK",
		"PRO:D",
		"PRO:C"	,
		"PRO:B"	,	
		"VET"	,
		"LEGEND"
	};

	private int shop_rotation = 260;

	/// <summary>
	/// Starting cash balance.
	/// </summary>
	private int money = 33000;

	/// <summary>
	/// Four network challenge slots. Every net_game_* array below uses the same slot index, so slot
	/// 2's panel, image, name, ET, wager and go text all sit at index 2. The _bg arrays hold a
	/// second Text for each slot.
	/// </summary>
	[SerializeField]
	public GameObject[] net_game_panel_go = new GameObject[4];

	[SerializeField]
	public RawImage[] net_game_panel = new RawImage[4];

	[SerializeField]
	public RawImage[] net_game_img = new RawImage[4];

	[SerializeField]
	public Text[] net_game_name = new Text[4];
	[SerializeField]
	public Text[] net_game_name_bg = new Text[4];	
	[SerializeField]
	public Text[] net_game_et = new Text[4];
	[SerializeField]
	public Text[] net_game_et_bg =  new Text[4];		
	[SerializeField]
	public Text[] net_game_wager = new Text[4];
	[SerializeField]
	public Text[] net_game_wager_bg =  new Text[4];		
	[SerializeField]
	public Text[] net_game_go = new Text[4];
	[SerializeField]
	public Text[] net_game_go_bg = new Text[4];	
	[SerializeField]
	public Text[] net_game_no_bg = new Text[4];	
	[SerializeField]
	public Text[] net_game_no = new Text[4];

	private bool load_net_first = true;

	/// <summary>
	/// Defaults for a custom outgoing challenge: a wager of 20000 here and a target ET of 4.44
	/// below.
	/// </summary>
	[SerializeField]
	private int net_game_custom_wager = 20000;

	[SerializeField]
	private float net_game_custom_et=4.44f;

	/// <summary>
	/// Per-slot data for received challenges, indexed like the panel arrays. Only the net id array
	/// starts at -1 in every slot; the others start at false, 0 or null.
	/// </summary>
	[SerializeField]
	private bool[] net_game_rx = new bool[4];

	[SerializeField]
	private float[] net_game_rx_et = new float[4];
	[SerializeField]
	private string[] net_game_rx_fb_id = new string[4];
	[SerializeField]
	private int[] net_game_rx_wager = new int[4];
	[SerializeField]
	private int[] net_game_rx_net_id = new int[]{-1,-1,-1,-1};

	/// <summary>
	/// Starts at -1, which is outside the slot range 0–3.
	/// </summary>
	[SerializeField]
	private int accepted_challenge = -1;

	/// <summary>
	/// Non-generic ArrayList, so entries come back as object and need a cast. Unity does not
	/// serialize ArrayList, so SerializeField leaves this as the new empty list.
	/// </summary>
	[SerializeField]
	private ArrayList challenge_autodeny_list = new ArrayList();

	[SerializeField]
	private ArrayList accept_autodeny_list = new ArrayList();

	/// <summary>
	/// Network text buffers start empty rather than null, so string operations on them work before
	/// any text arrives.
	/// </summary>
	[SerializeField]
	private string net_in = string.Empty;

	[SerializeField]
	private string net_out = string.Empty;

	[SerializeField]
	private bool ok_to_change_net_game_img_panel_to_set = true;
	
	/// <summary>
	/// Starts at -1, outside the four panel indices.
	/// </summary>
	[SerializeField]
	private int net_game_img_panel_to_set = -1;
	
	/// <summary>
	/// Wait lengths in seconds, most of them 2 or 4.2.
	/// </summary>
	private float[] net_game_offer_timer={4.2f, 4.2f,4.2f};
	private float received_challenge_accept_timer = 4.2f;
	private float sending_game_wait = 2f;
	private float accepting_challenge_wait=2f;
	private float accepting_accepted_challenge_wait=2f;

	private bool slide_results_overshoot = true;
	private float results_scroll_target_loc = 546f;
	private float results_scroll_x_loc = -165f;
	
	/// <summary>
	/// Three shop lights. Flicker times 6, 10 and 8 pair by index with waits of 0.05, 0.1 and 0.2,
	/// and with shop_light_go and shop_light.
	/// </summary>
	private float[]	shop_light_flicker_times = {6f,10f,8f};
	private float[]	shop_light_flicker_wait = {0.05f,0.1f,0.2f};

	private float dyno_next_wait=.1f;

	private int show_graph_bar=10;

	/// <summary>
	/// Separator for network text. It is a one-element array because String.Split's
	/// string-separator overloads take a string[].
	/// </summary>
	private string[] split_string = {"<~>"};

	private float playnet_not_received_holddown = 5f;

	/// <summary>
	/// One entry per track piece, PIECES long. Index i in each of these four arrays refers to the
	/// same piece and its components.
	/// </summary>
	private GameObject[] track_piece = new GameObject[PIECES];
	private Rigidbody[] track_piece_rb = new Rigidbody[PIECES];
	private MeshRenderer[] track_piece_mr = new MeshRenderer[PIECES];
	private BoxCollider[] track_piece_bc = new BoxCollider[PIECES];	

	/// <summary>
	/// The outer arrays hold one slot per piece, and each inner array stays null until a row is
	/// assigned. guardrail_bc has a third level, so each rail can own several colliders.
	/// </summary>
	private GameObject[][] guardrail = new GameObject[PIECES][];
	private Rigidbody[][] guardrail_rb = new Rigidbody[PIECES][];
	private MeshRenderer[][] guardrail_mr = new MeshRenderer[PIECES][];
	private BoxCollider[][][] guardrail_bc = new BoxCollider[PIECES][][];

	/// <summary>
	/// Eight grandstand rows, whose inner arrays start unallocated like the guardrail rows.
	/// </summary>
	private GameObject[][] grandstand = new GameObject[8][];
	private Rigidbody[][] grandstand_rb = new Rigidbody[8][];
	private MeshRenderer[][] grandstand_mr = new MeshRenderer[8][];
	private BoxCollider[][] grandstand_bc = new BoxCollider[8][];	

	private GameObject[][] grass = new GameObject[PIECES][];
	private MeshRenderer[][] grass_mr = new MeshRenderer[PIECES][];

	/// <summary>
	/// Fixed pool of 50 overrun track pieces, with matching component arrays at the same index.
	/// </summary>
	private GameObject[] overrun_track_piece = new GameObject[50];
	private Rigidbody[] overrun_track_piece_rb = new Rigidbody[50];
	private MeshRenderer[] overrun_track_piece_mr = new MeshRenderer[50];
	private BoxCollider[] overrun_track_piece_bc = new BoxCollider[50];	

	private GameObject[][] overrun_grass = new GameObject[10][];
	private Rigidbody[][] overrun_grass_rb = new Rigidbody[10][];
	private MeshRenderer[][] overrun_grass_mr = new MeshRenderer[10][];
	private BoxCollider[][][] overrun_grass_bc = new BoxCollider[10][][];

	private GameObject[] finish_board = new GameObject[2];

	private Vector3 track_piece_v = new Vector3(0 , 0 , TRACK_START_Z);
	private int grandstand_z = 10;
	private float track_piece_last = TRACK_PIECE_LAST_START;
	private float car_pos_z_boundary = 12f;
	/// <summary>
	/// Sign pair: index 0 gives +1 and index 1 gives -1, so multiplying by the entry for a side
	/// mirrors a value.
	/// </summary>
	private int[] multiplicator = {1,-1};

	private GameObject[] scene_objects = new GameObject[50];
	private Rigidbody[] scene_objects_rb = new Rigidbody[50];
	private BoxCollider[] scene_objects_bc = new BoxCollider[50];	

	/// <summary>
	/// Two season rows with nine image names each, one per tournament. The rows are identical, so
	/// either season index gives the same name.
	/// </summary>
	private string[][] season_img_string = {
		new string[]{"shamrock","shotgun","vegas","twister","peach","route","mountaintop","pinetop","texas"},
		new string[]{"shamrock","shotgun","vegas","twister","peach","route","mountaintop","pinetop","texas"}
	};

	public RawImage[] tree_overlay_light = new RawImage[4];
	public RawImage[] tree_overlay_red = new RawImage[2];
	/// <summary>
	/// Five light colours that pair by index with the texture y offsets below: three yellow stages
	/// at offset 0, then green at 0.75 and red at 0.5.
	/// </summary>
	[SerializeField]
	private Color[] tree_light_color = {Color.yellow,Color.yellow,Color.yellow,Color.green,Color.red};
	[SerializeField]
	private float[] tree_y_textureOffset = {0f,0f,0f,.75f,.5f};

	/// <summary>
	/// Jagged float tables. Unity's serializer skips jagged arrays, so these keep the values
	/// written here despite SerializeField. In each table, row 0 and row 1 carry opposite signs.
	/// </summary>
	[SerializeField]
	private float[][] tree_small_x_offset = { 	new[] {0.1f,0.18f} , new[] {-0.12f,-0.2f    } };

	[SerializeField]
	private float[][] tree_big_x_offset = new float[][] { new[] {-0.18f,-0.3f} , new[] {0.12f,0.24f    } };

	/// <summary>
	/// The second row mirrors the first, so 45 becomes -45.
	/// </summary>
	[SerializeField]
	private float[][] tree_big_bulb_rotation = new float[][] { new float[]{0,45} , new float[]{0,-45} };

	/// <summary>
	/// Outer size 2, with inner levels null until built.
	/// </summary>
	private GameObject[][][] tree_bulb_small = new GameObject[2][][];
	private GameObject[][][] tree_bulb_big = new GameObject[2][][];
	private MeshRenderer[][][] tree_bulb_small_mr = new MeshRenderer[2][][];
	private MeshRenderer[][][] tree_bulb_big_mr = new MeshRenderer[2][][];
	
	/// <summary>
	/// Three shop lights, matching the three flicker entries above.
	/// </summary>
	private GameObject[] shop_light_go = new GameObject[3];
	private Light[] shop_light = new Light[3];
	private GameObject[][][] tree_light_go = new GameObject[2][][];
	private Light[][][] tree_light = new Light[2][][];

	/// <summary>
	/// Tournament names in two identical season rows of nine, indexed like season_img_string and
	/// season_tournament_locations. Index 2, for example, is "APEX NATIONALS" with image "vegas"
	/// and location "Las Vegas, NV".
	/// </summary>
	private string[][] season_tournament_names = {
		new[] {"O'DUBS INTERNATIONAL", "INSANITY SHOOTOUT", "APEX NATIONALS", "TWISTER SHOWDOWN", "PEACH NATIONALS", "ROUTE 66 SHOOTOUT", "MILE HIGH CLASSIC", "NORTHWEST NATIONALS", "TEJAS FINAL"},
		new[] {"O'DUBS INTERNATIONAL", "INSANITY SHOOTOUT", "APEX NATIONALS", "TWISTER SHOWDOWN", "PEACH NATIONALS", "ROUTE 66 SHOOTOUT", "MILE HIGH CLASSIC", "NORTHWEST NATIONALS", "TEJAS FINAL"}
	};
	
	
	private int venue=1;
	
	/// <summary>
	/// One dragster object, audio source and controller for each of the two racers.
	/// </summary>
	private GameObject[] DragsterObjects = new GameObject[2];
	private AudioSource[] DragsterAudio = new AudioSource[2];
	private DragsterController[] racers =  new DragsterController[2];
	
	[SerializeField]
	private Vector3 cam_pos = new Vector3();

	[SerializeField]
	private Vector3 cam_target_pos = new Vector3();

	[SerializeField]
	private Vector3 cam_ang = new Vector3();

	[SerializeField]
	private Vector3 cam_vel = new Vector3();
	
	/// <summary>
	/// Two field-of-view values, 25 and 39.
	/// </summary>
	[SerializeField]
	private int[] camera_type_field_of_view = {25,39};
	
	[SerializeField]
	private float[] cam_pos_offsets = { -5f , 0 , 0 , -1f  };
	
	private float zoomOut = 14f;
	private float steps = 200f;
	
	private float cam_start_radius = CAMERA_START_RADIUS;
	private float cam_start_angle = CAMERA_START_ANGLE;
	
	/// <summary>
	/// Five camera rows of two vectors each, kept as written because Unity skips jagged arrays.
	/// Rows 1 and 2 are equal, and rows 3 and 4 hold -1 in every component.
	/// </summary>
	[SerializeField]
	private Vector3[][] camera_view = {
		new[] { new Vector3(7.2f , 3.9f , 0) , new Vector3( 18.920F , 317.700F , 0.337F ) },
		new[] { new Vector3(13.44f , 7.21f , 0) , new Vector3( 25.325F , 270 , 0 ) },
		new[] { new Vector3(13.44f , 7.21f , 0) , new Vector3( 25.325F , 270 , 0 ) },
		new[] { new Vector3(-1,-1,-1) , new Vector3(-1,-1,-1) },
		new[] { new Vector3(-1,-1,-1) , new Vector3(-1,-1,-1) }
	};
	
	private Vector3 cam_start = new Vector3(0,CAMERA_START_Y,0);
	private Vector3 cam_crash = new Vector3(0,6,8);
	private Vector3 cam_eye=new Vector3(0,0,0);

	// 0 = mountains, 1 = desert, 2 = tornado, 3 = vegas
	private string[] skybox_texture_string = 
	{"skybox_mountain",
		"skybox_desert",
		"skybox_tornado",
		"skybox_vegas"
	};
	
	/// <summary>
	/// Pairs by index with the texture names below: tree with tree1 at indices 0 and 2, and cactus
	/// with cactus at 1 and 3.
	/// </summary>
	private string[] scene_object_model_string = {"scene_tree","scene_cactus","scene_tree","scene_cactus"};
	
	private string[] scene_object_texture_string = {"tree1","cactus","tree1","cactus"};
	
	private string[] scene_object_texture_speedtree_string = { "Conifer_Desktop","Broadleaf_Mobile","Palm_Desktop" };
	
	
	/// <summary>
	/// Each per-venue table from here on has nine entries, one per tournament index 0–8. These
	/// values lie in 0–3, the range of skybox_texture_string; venue 2 reads 3, which is
	/// "skybox_vegas".
	/// </summary>
	[SerializeField]
	private int[] skybox_type = {0,2,3,2,2,1,0,0,2};
	
	/// <summary>
	/// Values 0–3 match the four venue_texture_string names and the four venue_t textures.
	/// </summary>
	[SerializeField]
	private int[] venue_texture_type = {3,1,2,0,2,1,2,1,0};
	
	/// <summary>
	/// Values 0–2 select among the three guardrail models, the three guardrail_offset_x values and
	/// the three rows of guardrail_box_colliders.
	/// </summary>
	[SerializeField]
	private int[] venue_guardrail = {0,1,2,0,2,1,2,1,0};
	
	/// <summary>
	/// Values 0–1 fit the two asphalt_texture_string names and the two track textures.
	/// </summary>
	[SerializeField]
	private int[] venue_track = {0,1,1,0,1,0,0,1,0};
	
	/// <summary>
	/// Values 0–3 select one of four grandstand styles, and each grandstand_* table below has four
	/// entries. Style 2, for example, is "grandstand_pomona" with z mult 0.68, rotation 10, y
	/// offset 0 and x offset 4.0.
	/// </summary>
	[SerializeField]
	private int[] venue_grandstand = {2,0,1,1,3,1,0,1,0};
	
	/// <summary>
	/// Both this table and venue_terrain fit the two-entry name tables. Venues 2 and 5 pick entry
	/// 1, which is "sand_one" for terrain.
	/// </summary>
	[SerializeField]
	private int[] venue_ground = {0,0,1,0,0,1,0,0,0};
	
	[SerializeField]
	private int[] venue_terrain = {0,0,1,0,0,1,0,0,0};
	
	
	/// <summary>
	/// Infield z range per venue. In all nine venues min is no greater than max; venue 0, for
	/// example, spans 5 to 15.
	/// </summary>
	[SerializeField]
	private int[] infield_max_z = {15,100,12,12,15,100,12,12,80};
	
	[SerializeField]
	private int[] infield_min_z = {5,0,0,0,2,5,0,0,0};

	/// <summary>
	/// Only venue 0 picks entry 1, "building_pomona"; every other venue picks "building".
	/// </summary>
	[SerializeField]
	private int[] venue_building = {1,0,0,0,0,0,0,0,0};
	
	private string[] building_model_string={"building","building_pomona"};
	private string[] grandstand_m_string={"grandstand","grandstand_noroof","grandstand_pomona","grandstand_noroof"};
	private string[] venue_texture_string={"venue_one","venue_two","venue_three","venue_four" };
	private string[] asphalt_texture_string={"asphalt_one","asphalt_two"};
	private string[] guard_m_string={"guardwall","guardrail","gaurdfence"};
	private string[] ground_m_string={"grass_one","grass_one"};
	private string[] venue_terrain_string={"grass_one","sand_one"};
	
	[SerializeField]
	private float[] grandstand_z_mult={.75f,.75f,.68f,.6f};

	[SerializeField]
	private float[] grandstand_rotate={10,0,10,0};
	
	[SerializeField]
	private float[] grandstand_offset_y = {0f,0.5f,0f,0.5f};

	[SerializeField]
	private float[] grandstand_offset_x={3.5f,4.0f,4.0f,1.6f};

	[SerializeField]
	private float[] guardrail_offset_x={3.2f,3.2f,3.2f};
	
	[SerializeField]
	private float[] track_x_scale={1.3f,1.3f,1.3f,1.3f};

	// 2 vectors for each type of wall
	[SerializeField]
	private Vector3[][] guardrail_box_colliders = {
		new[] { new Vector3(-0.010F, 0.175F, 0.0007F) ,  new Vector3(0.097F, 0.350F, 4.920F) },
		new[] { new Vector3(-0.011F, 0.175F, 0.0007F) ,  new Vector3(0.097F, 0.350F, 4.920F) },
		new[] { new Vector3(-0.012F, 0.175F, 0.0007F) ,  new Vector3(0.097F, 0.350F, 4.920F) }
	};

	[SerializeField]
	private float grandstand_rotation_x_fix = 2.0f;
	
	[SerializeField]
	private float grandstand_rotation=22.5f;

	[SerializeField]
	private int[] venue_track_type = {0,1,1,0};
	/// <summary>
	/// Overrun layout values: counts of 3 and 8 pieces, a start at x -178 and z -83, and grass size
	/// 36 with spacing 178.
	/// </summary>
	[SerializeField]
	private int x_overrun_pieces=3;
	[SerializeField]
	private int y_overrun_pieces=8;
	[SerializeField]
	private float overrun_x_start=-178f;
	[SerializeField]
	private float overrun_z_start=-83f;
	[SerializeField]
	private float overrun_grass_size=36;
	[SerializeField]
	private float overrun_grass_spacing=178;

	/// <summary>
	/// Nine tournament images and trophies, one per tournament. The trophy y start, final and
	/// velocity arrays share the same index.
	/// </summary>
	public RawImage[] season_tournament_img = new RawImage[9];
	public RawImage[] season_tournament_trophy_img = new RawImage[9];

	public RectTransform[] season_tournament_trophy_img_rt = new RectTransform[9];

	[SerializeField]
	public float[] season_tournament_trophy_y_final = new float[ 9 ];
	[SerializeField]
	public float[] season_tournament_trophy_y_start = new float[ 9 ];	
	[SerializeField]
	public float[] season_tournament_trophy_y_vel = new float[ 9 ];

	public Text[] season_tournament_points = new Text[ 9 ];
	public Text[] season_tournament_points_bg = new Text[ 9 ];


	/// <summary>
	/// Entry fee and prize per tournament, in the same two-row season layout; Unity skips these
	/// jagged arrays. Every prize exceeds its fee: index 0 pays 500 for a 100 fee, and index 8 pays
	/// 2000 for 900.
	/// </summary>
	[SerializeField]
	private int[][] season_tournament_fee= {
		new []{100,200,300,400,500,600,700,800,900},
		new[] {100,200,300,400,500,600,700,800,900}
	};

	[SerializeField]
	private int[][] season_tournament_prize={
		new[] {500,600,700,1000,1200,1300,1400,1700,2000},
		new[] {500,600,700,1000,1200,1300,1400,1700,2000}
	};

	[SerializeField]
	private string[][] season_tournament_locations = {
		new[] {"Pamona, CA", "Bristol, TN", "Las Vegas, NV", "Topeka, KS", "Atlanta, GA", "Phoenix, AZ", "Denver, CO", "Seattle, WA", "Houston, TX"},
		new[] {"Pamona, CA", "Bristol, TN", "Las Vegas, NV", "Topeka, KS", "Atlanta, GA", "Phoenix, AZ", "Denver, CO", "Seattle, WA", "Houston, TX"}
	};

	public RawImage[] winner_img = new RawImage[3];
	public Text[] winner_name = new Text[3];
	public Text[] winner_amt = new Text[3];
	public Text[] winner_name_bg = new Text[3];
	public Text[] winner_amt_bg = new Text[3];
	public Text[] menubutton_text_bg = new Text[3];
	public Text[] menubutton_text = new Text[3];
	public Text[] menubutton_top_left = new Text[2];

	/// <summary>
	/// Five rows of end messages. Row 1 holds a single string, and the others hold three each.
	/// </summary>
	[SerializeField]
	private string[][] tourn_end_string = {
		new []{"Not bad.","Okay...","that's it"},
		new []{"Not very good."},
		new []{ "Not bad." , "Okay..." , "that's it"},
		new []{ "Good" , "So, close." , "next" },
		new []{ "Great" , "Savage" , "Top dog!" }
	};

	private bool tutorial_run = false;
	private bool tutorial_show=true;
	private float tutorial_gas_pedal_y = tutorial_gas_pedal_y_start;
	private float tutorial_clutch_pedal_y = -1000;

	/// <summary>
	/// Eight standings rows, each with an image, a name, points and background texts.
	/// </summary>
	public RawImage[] stand_img = new RawImage[8];
	public Text[] stand_name = new Text[8];
	public Text[] stand_points =new Text[8];
	public Text[] stand_name_bg = new Text[8];
	public Text[] stand_points_bg =new Text[8];
	
	[SerializeField]
	private float stand_text_x = 250f;
	[SerializeField]
	private float stand_text_y = 350f;
	[SerializeField]
	private float stand_y_mult = -43f;	

	[SerializeField]
	private Vector3[] tod_rotation =
		{new Vector3(59f,261f,173f),new Vector3(50f,222f,141f),new Vector3(44f,323f,225f)};
	
	private bool first_grandstand = true;

	/// <summary>
	/// Starts at 8, the value of GAME_MAIN.
	/// </summary>
	private int state=8;
	private float car_rate = 0.1f;
	private bool main_slide_in = true;
	/// <summary>
	/// The two slide positions mirror each other at -579 and 579.
	/// </summary>
	private float main_left_x = -579f;
	private float main_right_x = 579f;
	private float main_rate = 30f;
	private bool slide_rank_in = true;
	private float standings_x_loc=-657f;

	public RawImage[] p_bg = new RawImage[4];
	public RawImage[] p_type = new RawImage[4];
	public Text[] p_name = new Text[4];
	public Text[] p_cost = new Text[4];
	public RawImage[] p_img = new RawImage[4];

	public RawImage[] part_selected_bg = new RawImage[4];
	public Text[] part_selected_name = new Text[4];
	public Text[] part_selected_cost = new Text[4];

	public RawImage[] PartBlockSet0 = new RawImage[4];
	public RawImage[] PartBlockSet1 = new RawImage[4];
	public RawImage[] PartBlockSet2 = new RawImage[4];
	public RawImage[] PartBlockSet3 = new RawImage[4];

	/// <summary>
	/// Jagged, so Unity does not serialize it even though it is public with SerializeField. It
	/// starts as four null rows, while PartBlockSet0–3 above are four separate four-entry arrays.
	/// </summary>
	[SerializeField]
	public RawImage[][] PartButtons = new RawImage[4][];
	public RawImage[] engine_bg = new RawImage[4];
	public RawImage[] engine_img = new RawImage[4];
	public Text[] engine_name = new Text[4];
	public Text[] engine_cost = new Text[4];

	public RawImage[] tire_bg = new RawImage[3];
	public RawImage[] tire_img = new RawImage[3];
	public Text[] tire_name = new Text[3];
	public Text[] tire_cost = new Text[3];

	public RawImage[] indicator_dr = new RawImage[2];

	private Vector3[] indicator_dr_v = new Vector3[2];

	/// <summary>
	/// Six pit slots; pit_condition_amt keeps one value per slot.
	/// </summary>
	public RawImage[] pit_bg = new RawImage[6];
	public RawImage[] pit_type = new RawImage[6];
	public Text[] pit_name = new Text[6];
	public Text[] pit_cost = new Text[6];

	public RawImage[] pit_condition_gauge = new RawImage[6];
	public RawImage[] pit_condition_gauge_needle = new RawImage[6];

	public RawImage[] pit_tire_bg_alt = new RawImage[2];
	public RawImage[] pit_tire_img_alt = new RawImage[2];
	public Text[] pit_tire_amt_alt = new Text[2];

	public Text[] showroom_name = new Text[3];
	public Text[] showroom_cost = new Text[3];

	public Text[] showroom_action_text = new Text[3];
	public RawImage[] showroom_action = new RawImage[3];
	
	public Text[] showroom_sell_text = new Text[3];
	public RawImage[] showroom_sell = new RawImage[3];

	public RawImage[] main_plate = new RawImage[8];
	private RectTransform[] main_plate_rt = new RectTransform[8];

	public RawImage[] sponsor = new RawImage[5];

	public Text[] main_setting_text = new Text[3];
	public Text[] main_setting_text_bg = new Text[3];	
	
	public RawImage[] standings_img = new RawImage[10];
	public Text[] standings_name = new Text[10];
	public Text[] standings_level = new Text[10];
	public Text[] standings_pct = new Text[10];		

	/// <summary>
	/// One row per dragster model, sized by DLib.model_type.Length, with showroomdrs_created
	/// holding a flag for each model.
	/// </summary>
	private GameObject[][] showroom_dragster = new GameObject[DLib.model_type.Length][];
	private DragsterController[][] showroomdrs = new DragsterController[DLib.model_type.Length][];
	private AudioSource[][] showroomdra = new AudioSource[DLib.model_type.Length][];
	private bool[] showroomdrs_created = new bool[DLib.model_type.Length];

	private float[] showroomdrs_rot=	{25,40,78};

	/// <summary>
	/// Load flags that pair by index with the four venue textures below.
	/// </summary>
	private bool[] venue_t_loaded= new bool[4];
	private bool[] asphalt_t_loaded = new bool[4];

	private Texture2D[] venue_t = new Texture2D[4];
	private Texture2D[] venue_t_normal = new Texture2D[4];
	private Texture2D[] asphalt_t = new Texture2D[2];
	private Texture2D[] track_t = new Texture2D[2];
	private Texture2D[] track_t_normal = new Texture2D[2];

	private string last_response = string.Empty;

	private bool is_android = true;

	private int stock_racer = -1;

	private int myIndex = 5;

	/// <summary>
	/// Delays of 10, 7, 5 and 5 seconds line up with the four round stages. tourn holds eight
	/// players, then four, two and one slot, halving the field each stage, and round_points gives
	/// 50, 100, 200 and 300 across the same four stages.
	/// </summary>
	private float[] time_to_next_race={10f, 7f, 5f, 5f};
	private int[][] tourn = { new[] {0,1,2,3,4,5,6,7} , new int[4] , new int[2] , new []{0} };
	/// <summary>
	/// Two rows of eight, one value per player.
	/// </summary>
	private int[][] race_points = {  new int[8], new int[8] };
	private int[] round_points = { 50, 100, 200, 300  };

	private ArrayList holder = new ArrayList();

	private int[][] leaders = {
		new int[8],
		new int[8]
	};
	/// <summary>
	/// Entries start as empty strings, not null.
	/// </summary>
	private string[][] leaders_show = {
		new []{"","","","","","","",""},
		new []{"","","","","","","",""}
	};
	private int[] season_winners = new int[8];
	
	private int[] difficulty=new int[8];

	/// <summary>
	/// Nine entries, one per tournament, all -1 before any result. trophy uses the same layout, and
	/// season_trophy_string has three medal names.
	/// </summary>
	private int[] my_race_record = {-1,-1,-1,-1,-1,-1,-1,-1,-1};
	private string[] current_menu_string = new string[3];

	private string opD_name = "???";
	private int[] trophy = {-1,-1,-1,-1,-1,-1,-1,-1, -1};

	private string[] season_trophy_string={"gold","silver","bronze"};

	/// <summary>
	/// Four payout tiers, each with three amounts in falling order to match the three medal names.
	/// Tier 0, for example, pays 10000, 7500 and 3500. Unity does not serialize this jagged array.
	/// </summary>
	[SerializeField]
	private int[][] season_payout = {
		new[]{10000, 7500, 3500},
		new[]{20000, 10000, 6000},
		new[]{30000, 15000, 7500},
		new[]{48000, 24000, 12000}
	};

	/// <summary>
	/// Five sponsors in parallel arrays: icon, name, points needed, signing bonus and tournament
	/// pay. Index 2 is "Omega Performance" at 20000 points, with a bonus of 100000 and pay of
	/// 20000. Required points rise with index.
	/// </summary>
	[SerializeField]
	private string[] sponsor_icon_string = {"healy","spitfire","omega","snakecharmer","ad"};
	private string[] sponsor_names = {"Healy Motorsports","Spitfire Plugs","Omega Performance","Snakecharmer","A.D. MotorSports"};

	[SerializeField]

	private int[] sponsor_points = {1600,6000,20000,50000,100000};
	private int[] sponsor_sign_bonus = {25000,50000,100000,150000,250000};
	private int[] sponsor_tournament_pay = {15000,17000,20000,22500,25000};

	/// <summary>
	/// -1 lies below the first sponsor index.
	/// </summary>
	private int sponsor_level = -1;

	private bool waiting_for_challenger = true;

	private float[] auto_practice_arrow_loc= {400F,500F};

	private bool can_still_win_season = true;

	private int shop_level=-1;
	
	private int[] tire_amount = new int[3];
	
	private int engine_state=-1;

	/// <summary>
	/// Screen codes 1–8, held as instance ints rather than const.
	/// </summary>
	int GAME_BRACKET = 1;
	int GAME_SEASON = 2;
	int GAME_SHOP = 3;
	int GAME_NET = 4;
	int GAME_SHOWROOM = 5;
	int GAME_PIT = 6;
	int GAME_SETTING = 7;
	int GAME_MAIN = 8;

	
	string[] other_type = {"GARAGE","STORE"};
	
	
	private float[] pit_condition_amt = new float[6];
	private int[] pit_tire_alt_type = new int[2];
	private int[] blink_times = {8,3,3};
	/// <summary>
	/// Two shop camera setups mirrored in x: positions at ±3.22 and look-at points at ±4.12.
	/// </summary>
	private Vector3[] shop_view_cam_pos = {new Vector3(3.22f,1.39f,2.78f),new Vector3(-3.22f,1.39f,2.78f)};
	private Vector3[] shop_view_cam_lookAt = {new Vector3(4.12f,0f,0f),new Vector3(-4.12f,0f,0f)};
	
	int FRONT = 1;
	int opponentIndex2 = 1;
	
	float tree_timer = 3f;
	private bool[] show_foul_start = new bool[2];
	private float WHEEL_WIDTH = .1f;
	private bool[] rt_set = new bool[2];
	
	string substring = string.Empty;
	
	string my_fb_name = string.Empty;		
	/// <summary>
	/// Holds the text "null", not a null reference, so a null check does not treat it as unset.
	/// </summary>
	string my_fb_id = "null";

	private float drag_start_wait = 2f;
	private int christmas_tree_light = -1;
	private float[] player_reaction_time = new float[8];
	private bool[] sound_do_idle = new bool[] {true,true};
	private float[] sound_idle_hold = new float[2];
	private bool first_race = true;
	private float hold_for_reset=3f;

	private float repair_timer=.5f;

	private string[] player_img_string = 
	{
		"mathers","mike","phil","drchow","lester","danny","jesse","bear"
	};
	
	/// <summary>
	/// Hundred-entry buffers for the current and last dyno graphs.
	/// </summary>
	private float[] graph_bar_rotation_z = new float[ 100 ];
	private float[] graph_bar_rotation_w = new float[ 100 ];
	private float[] graph_bar_pct = new float[ 100 ];
	private float[] last_dyno_rotation_z = new float[ 100 ];
	private float[] last_dyno_rotation_w = new float[ 100 ];
	private float[] last_dyno_pct = new float[100];
	
	/// <summary>
	/// Display names in the same order as player_img_string; index 3, for example, is "DR.CHOW"
	/// with image "drchow".
	/// </summary>
	private string[] players = { "MATHERS" , "MIKE" , "PHIL" , "DR.CHOW" , "LESTER" , "DANNY" , "JESSE" , "BEAR" };
	
	private int myAccountId = -1;
	private bool new_race = true;
	
	private float[] plr_hp_mult = new float[8];
	private float[] plr_power = new float[8];
	private float[] plr_reaction = new float[8];
	
	private string[] plr_et = new string[]{string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty};

	[SerializeField]
	private int[] plr_ride_class = new int[8];

	/// <summary>
	/// Ride index cycles through 0, 1 and 2 across the eight players.
	/// </summary>
	[SerializeField]
	private int[] plr_ride_index = {0,1,2,0,1,2,0,1};
	
	[SerializeField]
	private float[] plr_wheel_cool_rate = new float[8];
	[SerializeField]
	private float[] plr_max_wheel_cool = new float[8];
	/// <summary>
	/// Falls from 0.008 at player 0 to 0.001 at player 6, with player 7 back at 0.008.
	/// </summary>
	[SerializeField]
	private float[] plr_improve_amts = {
		0.008F,
		0.0075F,
		0.006F,
		0.004F,
		0.003F,
		0.002F,
		0.001F,
		0.008F
	};
	[SerializeField]
	private float[] plr_improve_amt = new float[8];
	[SerializeField]
	private float[] plr_clutch_drop =  new float[]{ 0.4F, 0.48F, 0.5F, 0.56F, 0.54F, 0.6F, 0.52f, 0.58f};
	[SerializeField]
	private int[] plr_nitrous = new int[8];
	[SerializeField]
	private float[] plr_steering_skill = new float[8];
	
	
	[SerializeField]
	private string[] skill_level_string = { "EASY" , "MEDIUM" , "HARD","BACKBREAK" };	
	
	private int round = 1;
	/// <summary>
	/// Bracket UI per round, with eight, four and two entries. These are the same sizes as
	/// bracket_round_text_array_sizes and the rows of bracket_text_y and tourn_opponent_name.
	/// </summary>
	public GameObject[][] bracket_img_go = {new GameObject[8],new GameObject[4],new GameObject[2] };
	public RawImage[][] bracket_img={new RawImage[8],new RawImage[4],new RawImage[2] };
	public RectTransform[][] bracket_img_rt = { new RectTransform[8],new RectTransform[4],new RectTransform[2] };
	public GameObject[][] bracket_name_go = {new GameObject[8],new GameObject[4],new GameObject[2] };
	public Text[][] bracket_name ={new Text[8],new Text[4],new Text[2] };
	public RectTransform[][] bracket_name_rt = {new RectTransform[8],new RectTransform[4],new RectTransform[2] };
	public GameObject[][] bracket_et_go = {new GameObject[8],new GameObject[4],new GameObject[2] };
	public Text[][] bracket_et ={new Text[8],new Text[4],new Text[2] };
	public RectTransform[][] bracket_et_rt = {new RectTransform[8],new RectTransform[4],new RectTransform[2] };
	private string[][] tourn_opponent_name={
		new []{string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty,string.Empty},
		new []{string.Empty,string.Empty,string.Empty,string.Empty},
		new []{string.Empty,string.Empty}
	};
	
	/// <summary>
	/// One x position for each of the three bracket columns.
	/// </summary>
	[SerializeField]
	private float[] bracket_text_x = {-491,-198,96.9F};
	[SerializeField]
	private float[] bracket_img_x={-529,-237,59.4F};
	/// <summary>
	/// y positions per slot, one row per round, kept as written because Unity skips jagged arrays.
	/// </summary>
	[SerializeField]
	private float[][] bracket_text_y=
	{
		new[]{345f,311,265,230,181,147,101,66},
		new[]{326.5f,246,163.5f,83.5f},
		new[]{285f,121}
	};
	private bool bracket_scroll_past = true;
	private float bracket_scroll_speed = 10F;
	private float bracket_camera_scroll = -605f;
	/// <summary>
	/// Three scroll stops, one per bracket column.
	/// </summary>
	[SerializeField]
	private float[] bracket_scroll_stop=
	{
		-40f,
		-320f,
		-625f
	};
	
	[SerializeField]
	private int[] bracket_round_text_array_sizes={8,4,2};

	private string font="SERPNTB";

	private string bracket_time_string = string.Empty;

	private float new_best_blink = 0.5f;

	private float totalForce=60f;

	/// <summary>
	/// Unity creates MonoBehaviour instances itself. This constructor adds nothing to the field
	/// initialisers, and Unity applies serialized scene values after it runs.
	/// </summary>
	public DragRaceGame() {
	}
}
