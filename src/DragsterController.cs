/*
 * Builds, simulates and tears down one drag-racing car in Unity: its body, engine add-ons, wheels,
 * parachutes, skid marks, sparks, smoke, flame effects and engine sound. SetDragster builds the
 * full race version from library tables and PlayerPrefs, and LoadDragster builds a lighter preview
 * that it hides straight away. SetHorsePower and SetDamage turn bought parts and part condition
 * into the horsepower table and a repair cost. Each FixedUpdate either runs the local simulation,
 * where updateMove and updatePower turn pedal state into force, wheel spin and speed before the
 * body, wheels and effects are placed, or copies a networked car's state out of net_string. When
 * the attached dr_collider reports a crash, SetCrashed hands the body, engine and wheels to Unity
 * physics, and later steps play crash sounds, sparks and particles until reset restores the
 * starting state. Start builds curves and gradients that are copied into particle systems created
 * later, so it has to run before them.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Per-car state lives in fields that the methods below read and write directly instead of passing
/// values, so the order in which methods run within one physics step decides what each of them
/// sees.
/// </summary>
public class DragsterController : MonoBehaviour {
	public GameObject DragsterObject;
	/// <summary>
	/// Loaded in SetDragster from PlayerPrefs, with 10000 as the default when no time is stored for
	/// this car.
	/// </summary>
	public float best_et;
	public bool best;
	/// <summary>
	/// Two parachute objects, created hidden in SetDragster and shown and animated by FixedUpdate
	/// once chute_opened is set.
	/// </summary>
	public GameObject [] chute=new GameObject [2];
	public MeshRenderer [] chute_mr=new MeshRenderer [2];
	/// <summary>
	/// Starts at 0.1 on each axis and is multiplied by 1.4 per step after the chute opens until x
	/// reaches 1.5; reset puts it back to 0.1.
	/// </summary>
	public Vector3 chute_scale=new Vector3(0.1f,0.1f,0.1f);
	/// <summary>
	/// One row per rear wheel: row 0 follows wheel[0][0] and row 1 follows wheel[0][1]. The pieces
	/// are reused in a ring through next_skid_piece.
	/// </summary>
	public GameObject [][] skid=new GameObject [2][];
	public MeshRenderer [][] skid_mr=new MeshRenderer [2][];
	/// <summary>
	/// Pool sizes for skid marks, sparks and smoke emitters; SetDragster lowers tire_smoke_pieces
	/// to 3 for a jet and sets it to 20 otherwise.
	/// </summary>
	int skid_pieces=20;
	int spark_pieces=20;
	int tire_smoke_pieces=20;
	/// <summary>
	/// Runs from 0.1 after reset up to a cap of 1 in updateMove. It is the chance that a smoke
	/// emitter is added, and it reduces spin and the shift kick.
	/// </summary>
	public float tire_temp=0.1f;
	/// <summary>
	/// 1 means new tires. It is worn by heat and wheel spin in updateMove, and reaching 0 outside
	/// practice ends the run as a crash with tires_failed set.
	/// </summary>
	public float tire_condition=1f;
	public GameObject [] spark;
	public MeshRenderer [] spark_mr;
	/// <summary>
	/// Per-step displacement of each spark, added to its local position in updateCrashSpark, with
	/// gravity taken off the y part each step.
	/// </summary>
	public Vector3 [] spark_v;
	public GameObject [][] wheel;
	public Vector3 [][] wheel_ang_pos=new Vector3 [2][];
	/// <summary>
	/// Holder objects for the two point lights in l, one per exhaust bank; updateFlame and
	/// updateStack move them to whichever emitter is firing.
	/// </summary>
	GameObject [] flame_light=new GameObject [2];
	public GameObject [][] tire_smoke_ps_go=new GameObject [2][];
	public ParticleSystem [][] tire_smoke_ps=new ParticleSystem [2][];
	/// <summary>
	/// Unity particle modules are structs that write through to their particle system, so keeping
	/// them in arrays lets later code change rate, color or size without fetching the module again.
	/// </summary>
	ParticleSystem.VelocityOverLifetimeModule [][] tire_smoke_ps_volm=new ParticleSystem.VelocityOverLifetimeModule [2][];
	ParticleSystem.EmissionModule [][] tire_smoke_ps_em=new ParticleSystem.EmissionModule [2][];
	ParticleSystem.ColorOverLifetimeModule [][] tire_smoke_ps_colm=new ParticleSystem.ColorOverLifetimeModule [2][];
	ParticleSystem.ShapeModule [][] tire_smoke_ps_sm=new ParticleSystem.ShapeModule [2][];
	ParticleSystem.SizeOverLifetimeModule [][] tire_smoke_ps_solm=new ParticleSystem.SizeOverLifetimeModule [2][];
	/// <summary>
	/// Scratch curves whose constantMax is set just before each assignment; the struct is copied
	/// into the module when assigned, so a later change affects only later assignments.
	/// </summary>
	ParticleSystem.MinMaxCurve tire_smoke_emission_rate=new ParticleSystem.MinMaxCurve();
	ParticleSystem.MinMaxCurve flame_emission_rate=new ParticleSystem.MinMaxCurve();
	ParticleSystem.MinMaxCurve tiresmoke_emission_rate=new ParticleSystem.MinMaxCurve();
	public GameObject [][] engineflame=new GameObject [2][];
	public MeshRenderer [][] flame_mr=new MeshRenderer [2][];
	public MeshFilter [][] flame_mf=new MeshFilter [2][];
	public GameObject [][] engineflame_ps_go=new GameObject [2][];
	public ParticleSystem [][] engineflame_ps=new ParticleSystem [2][];
	ParticleSystem.EmissionModule [][] engineflame_ps_em=new ParticleSystem.EmissionModule [2][];
	ParticleSystem.ColorOverLifetimeModule [][] engineflame_ps_colm=new ParticleSystem.ColorOverLifetimeModule [2][];
	ParticleSystem.ShapeModule[][] engineflame_ps_sm=new ParticleSystem.ShapeModule [2][];
	ParticleSystem.SizeOverLifetimeModule [][] engineflame_ps_solm=new ParticleSystem.SizeOverLifetimeModule [2][];
	MeshRenderer mr;
	bool me;
	public dr_collider Collider;
	public GameObject engine;
	public GameObject engine_boost;
	public GameObject engine_ram;
	public GameObject engine_nos;
	public GameObject engine_bar;
	public GameObject engine_ignition;
	public int DragsterClass;
	public int DragsterIndex;
	public int MotorClass;
	public int MotorIndex;
	public bool practice;
	public bool gas;
	public bool clutch;
	public float DynoRpm;
	public float ThrottlePosition;
	public AudioSource audio;
	Rigidbody rb;
	Rigidbody d_rb;
	MeshRenderer d_mr;
	Rigidbody e_rb;
	MeshRenderer e_mr;
	Rigidbody e_r_rb;
	MeshRenderer e_r_mr;
	Rigidbody e_b_rb;
	MeshRenderer e_b_mr;
	Rigidbody e_n_rb;
	MeshRenderer e_n_mr;
	Rigidbody e_ba_rb;
	MeshRenderer e_ba_mr;
	Rigidbody e_ig_rb;
	MeshRenderer e_ig_mr;
	Texture smokeflame_t;
	Texture wheel_t;
	Texture dragster_t;
	Texture dragster_t_normalmap;
	Texture smoke_t;
	BoxCollider [] d_bc;
	BoxCollider e_bc;
	Rigidbody [][] w_rb;
	MeshRenderer [][] w_mr;
	BoxCollider [][] w_bc;
	HingeJoint [][] w_hj;
	public bool crashed;
	public bool run_crash;
	public float center;
	public float Horsepower;
	public float extra_hp;
	public float DamageMultiplier;
	public float Torque;
	public float mass;
	public int bore;
	string [] engine_flame_resources={"engineflame","engineflame_two","engineflame_three"};
	public int dragster_t_index;
	public bool manual_m_type;
	float temp_rate_holder;
	public float damage_repair_amt;
	public float damage_repair_cost;
	/// <summary>
	/// -1 is reverse, 0 neutral, and 1 to 3 are driving gears; updatePower clamps the driving range
	/// against shift_rpm.Length.
	/// </summary>
	public int gear=1;
	public bool automatic=true;
	/// <summary>
	/// Kept on a small scale: the update methods reset it to 3 whenever it falls below 1.5, reverse
	/// sets it to -8.5, and shifting compares it with shift_rpm (60).
	/// </summary>
	public float EngineRpm=3f;
	int engine_sound=0;
	/// <summary>
	/// Engine heat added per step while throttle is applied (updatePower adds another 0.1 on top);
	/// SetTempRate adds part contributions to it.
	/// </summary>
	public float temp_rate=0.05f;
	/// <summary>
	/// SetHorsePower uses this to mark part groups that are already ranked; group indices are boxed
	/// ints, so Contains compares by value.
	/// </summary>
	ArrayList holder=new ArrayList();
	/// <summary>
	/// damage_propensity counts bought parts per group, damage_priority lists groups from most to
	/// fewest, and damage_priority_weight raises the chance that a group takes heat damage.
	/// </summary>
	public int [] damage_propensity=new int [4];
	public int [] damage_priority=new int [4];
	public float [] damage_priority_weight=new float[4];
	public bool loaded;
	public bool sound;
	/// <summary>
	/// Clips chosen by toPlay in playSound; LoadAudio fills them from the car's sound-type row.
	/// </summary>
	public AudioClip anfobg,anfo,afostart,AfoClip,doppler,stop,alcohol;
	public AudioClip explode;
	public AudioClip [] crash=new AudioClip [3];
	public AudioClip scrape;
	public AudioClip burning;
	
	string [] crash_audio_string={"crash","crash_two","crash_three"};
	
	public bool burn_out_touched_up;
	public bool nitrous_bought;
	public bool do_nitrous;
	public bool played_doppler;
	public bool did_afo_start;
	
	bool exploded;
	
	public bool jet;
	
	public bool moto;
	
	public bool menu=true;
	
	/// <summary>
	/// idle_hold delays the first idle sound; the pop and bg pairs are timer and target intervals
	/// that presentSound counts up and reloads.
	/// </summary>
	public float idle_hold=1f;
	public float alcohol_pop_timer;
	public float alcohol_pop=1f;
	public float alcohol_bg_timer;
	public float alcohol_bg=1f;
	
	float idle_rate;
	float gas_rate;
	
	public bool do_idle=true;
	bool do_idle_bg;
	
	float rate;
	
	float engine_sound_rate;
	float engine_sound_hold;
	
	public float afo_timer=1f;
	public float afo_wait;
	public int purpose;
	public int toPlay;
	
	/// <summary>
	/// Values of toPlay that playSound dispatches on; SOUND_ANFOBG keeps the int default of 0.
	/// </summary>
	public int SOUND_ANFOBG,SOUND_ANFO=1,SOUND_AFOSTART=2,SOUND_AFO=3,SOUND_AFONITROUS=4,SOUND_AFODOPPLER=5,SOUND_AFOSTOP=6,SOUND_ALCOHOL=7;
	
	public int play;
	int playIndex;
	int toStop;
	
	public int STOP=1,VOLUME=2;
	
	int [] soundId=new int[7];
	
	float lvol;
	float rvol;
	float pitch;
	
	AudioReverbFilter reverb;

	public float lookAtZ=2f;

	/// <summary>
	/// Between 0 and 1; for cars other than the player's car it sets the volume and pitch in
	/// playSound.
	/// </summary>
	public float distance_for_volume=0f;
	
	/// <summary>
	/// Engine temperature; updatePower gives full power between 45 and 75 and starts heat damage at
	/// 75.
	/// </summary>
	public float temp;
	public float damage;
	
	public bool damage_on;
	public bool is_damage;
	
	/// <summary>
	/// Drive per step from updatePower; updateMove splits it into wheel spin, and FixedUpdate adds
	/// what is left to movement_radius.
	/// </summary>
	public float force;
	public float spin_amt;
	
	/// <summary>
	/// Pedal amounts from 0 to 1; updateMove decays them toward 0 once the pedal flags are off.
	/// </summary>
	public float clutch_amt;
	public float accel_amt;
	public bool burnout_started,burnout_done;
	public bool moving_to_line,moving_to_line_in_front;
	
	public bool dr_at_line;
	
	public bool foulStart;
	
	public bool chute_opened;
	
	public float time;
	
	public float ReactionTime;
	public float ElapsedTime;
	public string et_display;
	public string rt_display;
	
	public float damageStart;
	
	public bool crossed_finish;
	
	bool add_tire_smoke;
	public bool running=false;
	
	int next_smoke_piece=0;
	int next_skid_piece=0;
	int next_smoke_piece_l=0;
	int next_smoke_piece_r=0;
	int tire_smokes_to_add=0;
	
	Vector3 sp0;
	Vector3 sp1;
	
	/// <summary>
	/// Forward distance covered per physics step; FixedUpdate splits it into Velocity.x and
	/// Velocity.z using the yaw angle.
	/// </summary>
	public float movement_radius=0f;
	/// <summary>
	/// Networked car state: FixedUpdate parses fields by fixed index when net_drs is set, for
	/// example [2], [3] and [4] for position.
	/// </summary>
	public string [] net_string;
	public bool net_drs=false;
	
	int rp_run=0;
	
	bool did_explosion;
	
	int next_spark;
	bool add_spark;
	public float [] spark_a;
	public bool hit_track_done=false;
	public bool stopped_after_crash=false;
	GameObject crash_ps_go;
	ParticleSystem crash_ps;
	
	GameObject exp_ps_go;
	ParticleSystem exp_ps;
	
	/// <summary>
	/// Random repair price set to between 500 and 15500 each time an explosion or crash particle
	/// system is built.
	/// </summary>
	public int fix_cost;

	Gradient flame_gradient;
	Gradient smoke_gradient;
	Gradient crash_gradient;
	Gradient tiresmoke_gradient;
	Gradient jet_smoke_gradient;
	Gradient jet_exhaust_gradient;
	Gradient jet_fire_gradient;
	
	ParticleSystem.MinMaxGradient flame_minmax_gradient;
	ParticleSystem.MinMaxGradient smoke_minmax_gradient;
	ParticleSystem.MinMaxGradient crash_minmax_gradient;
	ParticleSystem.MinMaxGradient tiresmoke_minmax_gradient;
	ParticleSystem.MinMaxGradient jet_smoke_minmax_gradient;
	ParticleSystem.MinMaxGradient jet_exhaust_minmax_gradient;
	ParticleSystem.MinMaxGradient jet_fire_minmax_gradient;
	
	AnimationCurve particle_lifetime_size_curve;
	AnimationCurve particle_crash_lifetime_size_curve;
	AnimationCurve particle_crash_limit_velocity_lifetime_curve;
	AnimationCurve particle_tiresmoke_burnout_lifetime_size_curve;
	AnimationCurve particle_tiresmoke_lifetime_size_curve;
	AnimationCurve jet_lifetime_size_curve;
	AnimationCurve jet_smoke_lifetime_size_curve;
	AnimationCurve jet_exhaust_velocity_lifetime_curve;
	AnimationCurve explosion_velocity_lifetime_curve;
	AnimationCurve explosion_size_lifetime_curve;
	
	ParticleSystem.MinMaxCurve lifetime_size_minmax_curve;
	ParticleSystem.MinMaxCurve crash_lifetime_size_minmax_curve;
	ParticleSystem.MinMaxCurve crash_limit_velocity_lifetime_minmax_curve;
	ParticleSystem.MinMaxCurve tiresmoke_burnout_lifetime_size_minmax_curve;
	ParticleSystem.MinMaxCurve tiresmoke_lifetime_size_minmax_curve;
	ParticleSystem.MinMaxCurve jet_lifetime_size_minmax_curve;
	ParticleSystem.MinMaxCurve jet_smoke_lifetime_size_minmax_curve;
	ParticleSystem.MinMaxCurve jet_exhaust_velocity_lifetime_minmax_curve;
	ParticleSystem.MinMaxCurve explosion_velocity_lifetime_minmax_curve;
	ParticleSystem.MinMaxCurve explosion_lifetime_size_minmax_curve;

	MeshFilter [] engineflame_mesh_filter=new MeshFilter [3];
	
	/// <summary>
	/// Countdown in seconds per exhaust bank and header. The -1 makes header [0][0] fire on the
	/// first updateFlame call, and the other values stagger the rest.
	/// </summary>
	public float [][] flame_delay_start=new float [][]{new float []{-1f,0.14f,0.1f,0.04f},new float []{0.02f,0.08f,0.12f,0.06f}};
	public float [][] flame_delay=new float [][]{new float []{-1f,0.14f,0.1f,0.04f},new float []{0.02f,0.08f,0.12f,0.06f}};
	public float [][] flame_offset=new float [][]{new float []{128f,128f,128f,128f},new float []{128f,128f,128f,128f}};
	public float flame_scale=1f;
	
	public Vector3 Velocity=new Vector3(0f,0f,0f);
	public Vector3 pos=new Vector3(0f,0f,0f);
	public Vector3 dir=new Vector3(0f,0f,0f);
	public Vector3 ang_pos=new Vector3(0f,0f,0f);
	public Vector3 AngularVelocity=new Vector3(0f,0f,0f);
	
	public float burnout_time=2f;
	
	public string time_display=string.Empty,speed_display=string.Empty;
	
	public bool do_finish_stuff=true;
	
	/// <summary>
	/// Lane 0 starts at x = 1.6 and lane 1 at x = -1.6; SetDragster copies the lane's x into
	/// center, which FixedUpdate adds to the body position.
	/// </summary>
	Vector3 [] lane_position_start={new Vector3(1.6f,0f,0f),new Vector3(-1.6f,0f,0f)};
	
	Vector3 t_tmp;
	Color t_col;
	
	string [] wheel_object_string={"wheel_one","wheel_moto"};
	string [] wheel_texture_string={"wheel_one","wheel_two"};

	/// <summary>
	/// Eleven horsepower samples across the RPM range, filled by SetHorsePower and read by
	/// updateHorsepower through index (int)(rpm/5.45).
	/// </summary>
	public float [] hp_map=new float [11];
	/// <summary>
	/// Indexed [group][part][rpm sample]: the horsepower each bought part adds at each of the 11
	/// samples.
	/// </summary>
	public float [][][] hp_part_map=new float [4][][];
	public float [][][] hp_part_map_condition=new float [4][][];
	
	public int in_type=-1;
	
	AnimationCurve accel_amt_flame_emission=new AnimationCurve();

	/// <summary>
	/// Indexed [group][part]: -1 means not bought. SetHorsePower and SetEngineComponentLocations
	/// treat only 1 as installed, while MenuShow shows any value above -1.
	/// </summary>
	public int [][] part_bought = {new int [4]{-1,-1,-1,-1},new int [4]{-1,-1,-1,-1},new int [4]{-1,-1,-1,-1},new int [4]{-1,-1,-1,-1}};
	
	/// <summary>
	/// Condition of each of the four part groups from 0 to 1; it scales part horsepower and repair
	/// cost and is saved per car.
	/// </summary>
	public float [] part_condition=new float []{1f,1f,1f,1f};
	
	public float [] partC=new float []{1f,1f,1f,1f,1f,1f};
	public int [] partL=new int []{1,1,1,1,1,1};
	
	public float partCT=1f;
	
	public float left_rear_tread=1f;
	public float right_rear_tread=1f;
	
	public int [] motor_part=new int []{1,1};
	
	public int [][] motor_part_health=new int [][]{new int []{1,1,1,1,1,1,1,1},new int []{1,1,1,1,1,1,1,1}};
	
		public int d_type;
		public int w_type;
		public int m_type;
		public int t_type;
		
		public int lane;

	Light [] l=new Light [2];
	
	float last_tire_smoke_add_z=-10f;
	
	/// <summary>
	/// Ratio of the real step time to delta_target (0.016 s); it scales speed gain so motion keeps
	/// pace when the physics step differs.
	/// </summary>
	float delta_fix=1f;
	float delta_target=0.016f;
	
	public bool steering=true;
	public float plr_steer_rate=0.999f;
	
	/// <summary>
	/// Count how often each priority slot took heat damage in updatePower; reset clears them.
	/// </summary>
	int damage_0;
	int damage_1;
	int damage_2;
	int damage_3;
	float damaged_part;
	int rpm_int;
	public float steered;
	float smoke_size_comparer;

	/// <summary>
	/// Loads the flame meshes, then builds shared curves and the explosion emitter.
	/// </summary>
	void Start () {
		engineflame_mesh_filter[0]=Resources.Load("engineflame") as MeshFilter;
		engineflame_mesh_filter[1]=Resources.Load("engineflame_two") as MeshFilter;
		engineflame_mesh_filter[2]=Resources.Load("engineflame_three") as MeshFilter;
		// The emission rate that updateTireSmoke gives each smoke emitter it reuses.
		tire_smoke_emission_rate.constantMax=3f;
		// Must come before the explosion system, which copies explosion and crash curves and
		// gradients at assignment; in the other order it would get empty default curves.
		CreateParticleSystemCurves();
		CreateExplosionParticleSystem();
	}

	/// <summary>
	/// Builds one reusable explosion emitter and leaves it stopped; SetCrashed places it 3 units in
	/// front of the car and plays it, and the local crash branch of FixedUpdate replays it on first
	/// ground contact.
	/// </summary>
	void CreateExplosionParticleSystem() {
		exp_ps_go=new GameObject();
		exp_ps_go.name="explosion_particles";
		exp_ps=exp_ps_go.AddComponent<ParticleSystem>();
		// A -90 degree turn about x points the emitter's forward (+z) axis straight up.
		exp_ps.transform.rotation=Quaternion.Euler(270f,0f,0f);
		exp_ps.Stop();
		exp_ps.loop=false;
		exp_ps.startSpeed=0.1f;
		exp_ps.startSize=1f;
		exp_ps.startLifetime=0.1f;
		// Random.value is between 0 and 1 inclusive, so the cost lands between 500 and 15500;
		// SetCrashed draws a new value.
		fix_cost=(int)(500f+(Random.value*15000f));
		Renderer exp_renderer=exp_ps.GetComponent<Renderer>();
		exp_renderer.sharedMaterial=Resources.Load("Materials/mobile_particle") as Material;
		ParticleSystem.EmissionModule exp_emission_rate=exp_ps.emission;
		// Sets the shared scratch curve to 10 before copying it into the emission module, leaving
		// it at 10 for the next user.
		flame_emission_rate.constantMax=10f;
		exp_emission_rate.rate=flame_emission_rate;
		ParticleSystem.ShapeModule exp_shape=exp_ps.shape;
		exp_shape.enabled=true;
		exp_shape.shapeType=ParticleSystemShapeType.Sphere;
		exp_shape.radius=0.2f;
		ParticleSystem.SizeOverLifetimeModule exp_lifetime_size=exp_ps.sizeOverLifetime;
		exp_lifetime_size.enabled=true;
		exp_lifetime_size.size=explosion_lifetime_size_minmax_curve;
		ParticleSystem.LimitVelocityOverLifetimeModule exp_velocity=exp_ps.limitVelocityOverLifetime;
		exp_velocity.enabled=true;
		exp_velocity.limit=explosion_velocity_lifetime_minmax_curve;
		ParticleSystem.ColorOverLifetimeModule exp_color=exp_ps.colorOverLifetime;
		exp_color.enabled=true;
		exp_color.color=crash_minmax_gradient;
	}
	
	/// <summary>
	/// Creates every gradient and curve used by the particle systems and wraps each in a
	/// MinMaxGradient or MinMaxCurve; the number given to a MinMaxCurve multiplies the curve's
	/// values.
	/// </summary>
	public void CreateParticleSystemCurves() {
		flame_gradient=new Gradient();
		flame_gradient.SetKeys(new GradientColorKey[] {new GradientColorKey(Color.yellow, 0.0f), new GradientColorKey(Color.white, 0.885f)}, new GradientAlphaKey[] {new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(1.0f, 0.926f), new GradientAlphaKey(0.0f, 1.0f)});
		smoke_gradient=new Gradient();
		smoke_gradient.SetKeys(new GradientColorKey[] {new GradientColorKey(new Color(0.43f,0.43f,0.43f), 0.0f), new GradientColorKey(Color.white, 0.724f)}, new GradientAlphaKey[] {new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(1.0f, 0.809f), new GradientAlphaKey(0.0f, 1.0f)});
		crash_gradient=new Gradient();
		crash_gradient.SetKeys(new GradientColorKey[] {new GradientColorKey(new Color(0.86f,0.55f,0f), 0.0f), new GradientColorKey(new Color(1f,0.97f,0.18f), 0.247f), new GradientColorKey(Color.black, 0.374f)}, new GradientAlphaKey[] {new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(1.0f, 0.926f), new GradientAlphaKey(0.0f, 1.0f)});
		tiresmoke_gradient=new Gradient();
		tiresmoke_gradient.SetKeys(new GradientColorKey[] {new GradientColorKey(Color.white, 0.0f),  new GradientColorKey(Color.black, 0f)}, new GradientAlphaKey[] {new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(0.0f, 0.5f)});
		jet_smoke_gradient=new Gradient();
		jet_smoke_gradient.SetKeys(new GradientColorKey[] {new GradientColorKey(Color.grey, 0.0f),  new GradientColorKey(Color.white, 1f)}, new GradientAlphaKey[] {new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(0.1f, 1f)});
		jet_exhaust_gradient=new Gradient();
		jet_exhaust_gradient.SetKeys(new GradientColorKey[] {new GradientColorKey(Color.grey, 0.0f),  new GradientColorKey(Color.white, 1f)}, new GradientAlphaKey[] {new GradientAlphaKey(0.1f, 1f), new GradientAlphaKey(0.3f, 0f)});
		jet_fire_gradient=new Gradient();
		jet_fire_gradient.SetKeys(new GradientColorKey[] {new GradientColorKey(Color.blue, 0.0f),new GradientColorKey(Color.yellow, 0.5f),  new GradientColorKey(Color.red, 1f)}, new GradientAlphaKey[] {new GradientAlphaKey(1.0f, 0.0f), new GradientAlphaKey(0.75f, 0.75f), new GradientAlphaKey(0.0f, 1.0f)});
		
		flame_minmax_gradient=new ParticleSystem.MinMaxGradient(flame_gradient);
		smoke_minmax_gradient=new ParticleSystem.MinMaxGradient(smoke_gradient);
		crash_minmax_gradient=new ParticleSystem.MinMaxGradient(crash_gradient);
		tiresmoke_minmax_gradient=new ParticleSystem.MinMaxGradient(tiresmoke_gradient);
		jet_smoke_minmax_gradient=new ParticleSystem.MinMaxGradient(jet_smoke_gradient);
		jet_exhaust_minmax_gradient=new ParticleSystem.MinMaxGradient(jet_exhaust_gradient);
		jet_fire_minmax_gradient=new ParticleSystem.MinMaxGradient(jet_fire_gradient);
		
		particle_lifetime_size_curve=new AnimationCurve();
		particle_lifetime_size_curve.AddKey(0.003f,0.5f);
		particle_lifetime_size_curve.AddKey(0.261f,0.48f);
		particle_lifetime_size_curve.AddKey(0.851f,0.01f);
		
		// Multiplier 2 on the curve: size is about 1.0 at birth, 0.96 at a quarter of the
		// lifetime, and 0.02 at 85%.
		lifetime_size_minmax_curve=new ParticleSystem.MinMaxCurve(2f,particle_lifetime_size_curve);
		
		particle_crash_lifetime_size_curve=new AnimationCurve();
		particle_crash_lifetime_size_curve.AddKey(0f,0.25f);
		particle_crash_lifetime_size_curve.AddKey(0.5f,1f);
		
		// Crash smoke grows from 0.25 × 20 = 5 at birth to 1 × 20 = 20 by half its lifetime.
		crash_lifetime_size_minmax_curve=new ParticleSystem.MinMaxCurve(20f,particle_crash_lifetime_size_curve);
		
		particle_crash_limit_velocity_lifetime_curve=new AnimationCurve();
		particle_crash_limit_velocity_lifetime_curve.AddKey(0.005f,1f);
		particle_crash_limit_velocity_lifetime_curve.AddKey(0.446f,0.45f);
		particle_crash_limit_velocity_lifetime_curve.AddKey(0.81f,0.9f);
		
		// Caps crash particle speed at 2 early in life, 0.9 near the middle and 1.8 late.
		crash_limit_velocity_lifetime_minmax_curve=new ParticleSystem.MinMaxCurve(2f,particle_crash_limit_velocity_lifetime_curve);
		
		particle_tiresmoke_burnout_lifetime_size_curve=new AnimationCurve();
		particle_tiresmoke_burnout_lifetime_size_curve.AddKey(0.1f,0.3f);
		particle_tiresmoke_burnout_lifetime_size_curve.AddKey(1f,1f);
		
		tiresmoke_burnout_lifetime_size_minmax_curve=new ParticleSystem.MinMaxCurve(2f,particle_tiresmoke_burnout_lifetime_size_curve);
		
		particle_tiresmoke_lifetime_size_curve=new AnimationCurve();
		particle_tiresmoke_lifetime_size_curve.AddKey(0.1f,0.3f);
		particle_tiresmoke_lifetime_size_curve.AddKey(1f,0.5f);
		
		tiresmoke_lifetime_size_minmax_curve=new ParticleSystem.MinMaxCurve(1.5f,particle_tiresmoke_lifetime_size_curve);
	
		jet_lifetime_size_curve=new AnimationCurve();
		jet_lifetime_size_curve.AddKey(0.1f,1f);
		jet_lifetime_size_curve.AddKey(1f,0.5f);
		
		jet_lifetime_size_minmax_curve=new ParticleSystem.MinMaxCurve(1.5f,jet_lifetime_size_curve);
		
		jet_smoke_lifetime_size_curve=new AnimationCurve();
		jet_smoke_lifetime_size_curve.AddKey(0.1f,0.3f);
		jet_smoke_lifetime_size_curve.AddKey(0.99f,1f);
		
		jet_smoke_lifetime_size_minmax_curve=new ParticleSystem.MinMaxCurve(8.5f,jet_smoke_lifetime_size_curve);
		
		jet_exhaust_velocity_lifetime_curve=new AnimationCurve();
		jet_exhaust_velocity_lifetime_curve.AddKey(0.1f,1f);
		jet_exhaust_velocity_lifetime_curve.AddKey(1f,0.2f);
		
		jet_exhaust_velocity_lifetime_minmax_curve=new ParticleSystem.MinMaxCurve(1.5f,jet_exhaust_velocity_lifetime_curve);
		
		explosion_velocity_lifetime_curve=new AnimationCurve();
		explosion_velocity_lifetime_curve.AddKey(0.1f,1f);
		explosion_velocity_lifetime_curve.AddKey(0.2f,0.1f);
	
		// Explosion particles may move at up to 15 at 10% of their life, dropping to 1.5 by 20%,
		// so they burst out and then hang.
		explosion_velocity_lifetime_minmax_curve=new ParticleSystem.MinMaxCurve(15f,explosion_velocity_lifetime_curve);
		
		explosion_size_lifetime_curve=new AnimationCurve();
		explosion_size_lifetime_curve.AddKey(0f,0.25f);
		explosion_size_lifetime_curve.AddKey(0.5f,1f);
			
		explosion_lifetime_size_minmax_curve=new ParticleSystem.MinMaxCurve(20f,explosion_size_lifetime_curve);
	}
	
	public void LoadDragster(bool menu) {
		menu=false;
		DragsterObject=Instantiate(Resources.Load(DLib.dragster_m_string[DragsterClass][DragsterIndex]),new Vector3(0f,0f,0f),new Quaternion(0,0,0,0)) as GameObject;
		Collider=DragsterObject.AddComponent<dr_collider>();
		pos=new Vector3(0f,0f,0f);
		DragsterObject.transform.position=pos;
		d_type=DLib.model_type[DragsterClass][DragsterIndex];
		// Wheel and motor types come from PlayerPrefs per class and index, falling back to the
		// library defaults.
		w_type=PlayerPrefs.GetInt("wheel_type["+DragsterClass+"]["+DragsterIndex+"]",DLib.wheel_default[DragsterClass][DragsterIndex]);
		m_type=PlayerPrefs.GetInt("motor_type["+DragsterClass+"]["+DragsterIndex+"]",DLib.motor_default[DragsterClass][DragsterIndex]);
		smokeflame_t=Resources.Load ("Texture/fire_smoke") as Texture;
		wheel_t=Resources.Load("Texture/"+wheel_texture_string[DLib.wheel_texture_default[DragsterClass][DragsterIndex]]) as Texture;
		pos=DragsterObject.transform.position;
		d_mr=DragsterObject.GetComponentInChildren<MeshRenderer>();
		// ChangeDragsterTexture loads this paint scheme and saves the index back.
		dragster_t_index=PlayerPrefs.GetInt("dr_paint_scheme["+DragsterClass+"]["+DragsterIndex+"]",DLib.dragster_default_texture[DragsterClass][DragsterIndex]);
		ChangeDragsterTexture();
		d_bc=new BoxCollider[DLib.box_collider_info[d_type].Length];
		for(int i=0;i<d_bc.Length;i++) {
			d_bc[i]=DragsterObject.AddComponent<BoxCollider>();
			d_bc[i].center=DLib.box_collider_info[d_type][i][0];
			d_bc[i].size=DLib.box_collider_info[d_type][i][1];
		}
		// x and z are offsets from the body, but y is taken from motor_offset as an absolute
		// height.
		engine=Instantiate(Resources.Load("motor_one"),new Vector3(DragsterObject.transform.position.x+DLib.motor_offset[d_type].x,	DLib.motor_offset[d_type].y,	DragsterObject.transform.position.z+DLib.motor_offset[d_type].z),new Quaternion(0f,0f,0f,0f)) as GameObject;
		engine.transform.localScale=DLib.motor_scale[d_type];
		e_mr=engine.GetComponentInChildren<MeshRenderer>();
		e_mr.sharedMaterial=Resources.Load("Materials/motor_one") as Material;
		
		// Reads the saved parts grid before SetEngineComponentLocations decides which part models
		// to show.
		for(int i=0;i<4;i++) {
			for(int j=0;j<4;j++) {
				part_bought[i][j]=PlayerPrefs.GetInt("part_bought["+DragsterClass+"]["+DragsterIndex+"]["+i+"]["+j+"]",-1);
			}
		}
		
		engine_boost=Instantiate(Resources.Load("motor_one"),new Vector3(0f,0f,0f),new Quaternion(0,0,0,0)) as GameObject;
		engine_ram=Instantiate(Resources.Load("motor_one"),new Vector3(0f,0f,0f),new Quaternion(0,0,0,0)) as GameObject;
		engine_nos=Instantiate(Resources.Load("motor_one"),new Vector3(0f,0f,0f),new Quaternion(0,0,0,0)) as GameObject;
		engine_bar=Instantiate(Resources.Load("wheeliebar"),new Vector3(0f,0f,0f),new Quaternion(0,0,0,0)) as GameObject;
		engine_ignition=Instantiate(Resources.Load("motor_ignition"),new Vector3(0f,0f,0f),new Quaternion(0,0,0,0)) as GameObject;
		
		// Needs engine and all five part objects to exist, because it toggles and places each of
		// them.
		SetEngineComponentLocations();

		engine.transform.parent=DragsterObject.transform;
		// One row per axle, with the row count taken from the library for this model type and two
		// wheels per row; the per-wheel angle arrays follow the same shape.
		wheel=new GameObject[DLib.wheels_axle[d_type]][];
		wheel_pos=new Vector3[DLib.wheels_axle[d_type]][];
		w_rb=new Rigidbody[DLib.wheels_axle[d_type]][];
		w_mr=new MeshRenderer[DLib.wheels_axle[d_type]][];
		w_bc=new BoxCollider[DLib.wheels_axle[d_type]][];
		w_hj=new HingeJoint[DLib.wheels_axle[d_type]][];
		wheel_add=new Vector3[DLib.wheels_axle[d_type]][];
		wheel_angle_total_y=new float[DLib.wheels_axle[d_type]][];
		wheel_angle_total_last_y=new float[DLib.wheels_axle[d_type]][];
		wheel_angle_change_y=new float[DLib.wheels_axle[d_type]][];
		for(int i=0;i<wheel.Length;i++) {
			wheel[i]=new GameObject[2];
			wheel_pos[i]=new Vector3[2];
			w_rb[i]=new Rigidbody [2];
			w_mr[i]=new MeshRenderer [2];
			w_bc[i]=new BoxCollider [2];
			w_hj[i]=new HingeJoint[2];
			wheel_add[i]=new Vector3[2];
			wheel_angle_total_y[i]=new float[2];
			wheel_angle_total_last_y[i]=new float[2];
			wheel_angle_change_y[i]=new float[2];
			for(int j=0;j<2;j++) {
				wheel_pos[i][j]=DragsterObject.transform.position+DLib.wheel_offset[d_type][i][j];
				// Same placement rule as the engine: x and z relative to the body, y from the
				// offset table.
				wheel[i][j]=Instantiate(Resources.Load("wheel_one"),new Vector3(DragsterObject.transform.position.x+DLib.wheel_offset[d_type][i][j].x,	DLib.wheel_offset[d_type][i][j].y,	DragsterObject.transform.position.z+DLib.wheel_offset[d_type][i][j].z),new Quaternion(0,0,0,0)) as GameObject;
				wheel[i][j].isStatic=true;
				w_rb[i][j]=wheel[i][j].AddComponent<Rigidbody>();
				w_rb[i][j].isKinematic=true;
				w_mr[i][j]=wheel[i][j].GetComponentInChildren<MeshRenderer>();
				w_mr[i][j].material.mainTexture=wheel_t;
				wheel[i][j].transform.localScale=new Vector3(DLib.wheel_scale[d_type][i].x,	DLib.wheel_scale[d_type][i].y	,DLib.wheel_scale[d_type][i].z);
				w_hj[i][j]=wheel[i][j].AddComponent<HingeJoint>();
				w_hj[i][j].anchor=new Vector3(0f,0f,0f);
				w_hj[i][j].connectedBody=d_rb;
				w_hj[i][j].breakForce=1000f;
				w_bc[i][j]=wheel[i][j].AddComponent<BoxCollider>();
				w_bc[i][j].center=new Vector3(0f,0f,0f);
				// A wheel with y scale 1.2 gets a collider 0.42 tall and deep here: 1.2 / 2 × 0.7.
				w_bc[i][j].size=new Vector3(0.3f,DLib.wheel_scale[d_type][i].y/2f*0.7f,DLib.wheel_scale[d_type][i].y/2f*0.7f);
				w_bc[i][j].transform.rotation=Quaternion.Euler(new Vector3(0f,0f,0f));
			}
		}
		audio=GetComponent<AudioSource>();
		loaded=true;
		Hide();
	}

	/// <summary>
	/// Destroys every object and component the build methods created. All calls share one try
	/// block, so the first exception silently ends the method and leaves the later objects in
	/// place.
	/// </summary>
	public void DestroyDragster() {
		try {
			DestroyImmediate(DragsterObject);
			DestroyImmediate(d_rb);
			DestroyImmediate(d_mr);
			for(int i=0;i<d_bc.Length;i++) {
				DestroyImmediate(d_bc[i]);
			}
			DestroyImmediate(chute[0]);
			DestroyImmediate(chute_mr[0]);
			DestroyImmediate(chute[1]);
			DestroyImmediate(chute_mr[1]);
			DestroyImmediate(engine);
			DestroyImmediate(e_rb);
			DestroyImmediate(e_mr);
			DestroyImmediate(e_bc);
			DestroyImmediate(engine_boost);
			DestroyImmediate(e_b_rb);
			DestroyImmediate(e_b_mr);
			DestroyImmediate(engine_ram);
			DestroyImmediate(e_r_rb);
			DestroyImmediate(e_r_mr);
			DestroyImmediate(engine_nos);
			DestroyImmediate(e_n_rb);
			DestroyImmediate(e_n_mr);
			DestroyImmediate(engine_bar);
			DestroyImmediate(e_ba_rb);
			DestroyImmediate(e_ba_mr);
			DestroyImmediate(engine_ignition);
			DestroyImmediate(e_ig_rb);
			DestroyImmediate(e_ig_mr);
			for(int i=0;i<wheel.Length;i++) {
				for(int j=0;j<2;j++) {
					DestroyImmediate(wheel[i][j]);
					DestroyImmediate(w_mr[i][j]);
					DestroyImmediate(w_rb[i][j]);
					DestroyImmediate(w_bc[i][j]);
					DestroyImmediate(w_hj[i][j]);
				}
			}
			// Skid marks, sparks and tire smoke exist only when SetDragster ran outside the menu.
			if(!menu) {
				for(int i=0;i<2;i++) {
					for(int j=0;j<skid_pieces;j++) {
						DestroyImmediate(skid[i][j]);DestroyImmediate(skid[i][j]);DestroyImmediate(skid_mr[i][j]);DestroyImmediate(skid_mr[i][j]);
					}
				}
				for(int i=0;i<spark_pieces;i++) {
					DestroyImmediate(spark[i]);
					DestroyImmediate(spark_mr[i]);
				}
				for(int i=0;i<2;i++) {
					for(int j=0;j<tire_smoke_pieces;j++) {
						DestroyImmediate(tire_smoke_ps_go[i][j]);
						DestroyImmediate(tire_smoke_ps[i][j]);
					}
				}
			}
			for(int i=0;i<2;i++) {
				DestroyImmediate(flame_light[i]);
				DestroyImmediate(l[0]);
				DestroyImmediate(l[1]);
			}
			for(int i=0;i<engineflame_ps_go.Length;i++) {
				for(int j=0;j<engineflame_ps_go[i].Length;j++) {
					DestroyImmediate(engineflame_ps_go[i][j]);
					DestroyImmediate(engineflame_ps[i][j]);
				}
			}
		} catch {
		}
	}

	/// <summary>
	/// Stops the simulation (FixedUpdate only moves the car while running is true) and deactivates
	/// the car. Pooled objects each have their own try block so missing entries are skipped, but
	/// the engine and part objects must already exist.
	/// </summary>
	public void Hide() {
		running=false;
		try {
			DragsterObject.SetActive(false);
		} catch {
		}
		engine.SetActive(false);
		engine_nos.SetActive(false);
		engine_ram.SetActive(false);
		engine_boost.SetActive(false);
		engine_bar.SetActive(false);
		for(int i=0;i<wheel.Length;i++) {
			try{wheel[i][0].SetActive(false);}catch{}
			try{wheel[i][1].SetActive(false);}catch{}
		}
		// The skid and effect pools are only built outside the menu, so they are only touched
		// then.
		if(!menu) {
			for(int i=0;i<skid[0].Length;i++) {
				try{skid[0][i].SetActive(false);}catch{}
				try{skid[1][i].SetActive(false);}catch{}
			}
			for(int i=0;i<2;i++) {
				for(int j=0;j<tire_smoke_pieces;j++) {
					try{tire_smoke_ps_go[i][j].SetActive(false);}catch{}
				}
			}
			for(int i=0;i<engineflame_ps_go.Length;i++) {
				for(int j=0;j<engineflame_ps_go[i].Length;j++) {
					try{engineflame_ps_go[i][j].SetActive(false);}catch{}
				}
			}
		}
	}
	
	/// <summary>
	/// Reactivates the car for racing. A stack-type motor (motor_type 1) keeps the engine model
	/// hidden. SetEngineComponentLocations shows only the parts marked bought.
	/// </summary>
	public void Show() {
		DragsterObject.SetActive(true);
		if(DLib.motor_type[d_type]!=1) {
			engine.SetActive(true);
		}
		SetEngineComponentLocations();
		for(int i=0;i<wheel.Length;i++) {
			wheel[i][0].SetActive(true);
			wheel[i][1].SetActive(true);
		}
		// A bike-type model hides one wheel per axle, [0][1] and [1][0], leaving a single-track
		// car.
		if(DLib.is_moto[d_type]) {
			wheel[0][1].SetActive(false);
			wheel[1][0].SetActive(false);
		}
		for(int i=0;i<2;i++) {
			flame_light[i].SetActive(true);
		}		
	}
	
	/// <summary>
	/// Menu view: unlike SetEngineComponentLocations, each part is shown when its stored value is
	/// above -1, and nothing is repositioned.
	/// </summary>
	public void MenuShow() {
		DragsterObject.SetActive(true);
		if(DLib.motor_type[d_type]!=1) {
			engine.SetActive(true);
		}
		if(part_bought[PLib.GP_RAM[0]][PLib.GP_RAM[1]]>-1) {
			engine_ram.SetActive(true);
		}
		if(part_bought[PLib.GP_BOOST[0]][PLib.GP_BOOST[1]]>-1) {
			engine_boost.SetActive(true);
		}
		if(part_bought[PLib.GP_NOS[0]][PLib.GP_NOS[1]]>-1) {
			engine_nos.SetActive(true);
		}
		if(part_bought[PLib.GP_BAR[0]][PLib.GP_BAR[1]]>-1) {
			engine_bar.SetActive(true);
		}
		for(int i=0;i<wheel.Length;i++) {
			wheel[i][0].SetActive(true);
			wheel[i][1].SetActive(true);
		}
	}

	/// <summary>
	/// Loads the body texture and its normal map (same name plus "_normalmap"), puts both on a new
	/// Mobile/Bumped Specular material, and saves the chosen index. d_mr must already be set.
	/// </summary>
	public void ChangeDragsterTexture() {
		dragster_t=Resources.Load("Texture/"+DLib.dragster_m_textures_string[DragsterClass][DragsterIndex][dragster_t_index]) as Texture;
		dragster_t_normalmap=Resources.Load("Texture/"+DLib.dragster_m_textures_string[DragsterClass][DragsterIndex][dragster_t_index]+"_normalmap") as Texture;
		d_mr.sharedMaterial=new Material( Shader.Find ("Mobile/Bumped Specular"));
		d_mr.material.SetFloat("_Shininess",1f);
		d_mr.material.mainTexture=dragster_t;
		d_mr.material.SetTexture("_BumpMap",dragster_t_normalmap);
		PlayerPrefs.SetInt("dr_paint_scheme["+DragsterClass+"]["+DragsterIndex+"]",dragster_t_index);
	}

	/// <summary>
	/// Full race build for one car. It resets crash state, reads settings, destroys the previous
	/// build, then creates the body, physics, engine and parts, exhaust effects, wheels and effect
	/// pools before loading sounds.
	/// </summary>
	public void SetDragster(int it) {
		in_type=it;
		print ("setDragster");
		// SetCrashed created this particle object, so it only exists after a crash.
		if(crashed) {
			DestroyImmediate(crash_ps_go);
			DestroyImmediate(crash_ps);
		}
		// in_type 0 marks the player's car, which gets centered sound, steering input and its own
		// object names.
		if(in_type==0) {
			me=true;
		} else {
			me=false;
		}
		crashed=false;
		// Steering is off unless "steer" was saved as 1, because its default is -1; automatic
		// shifting is on unless "automatic" was saved as something other than 1.
		if(PlayerPrefs.GetInt("steer",-1)==1) {
			steering=true;
		} else {
			steering=false;
		}
		if(PlayerPrefs.GetInt("automatic",1)==1) {
			automatic=true;
		} else {
			automatic=false;
		}
		DestroyDragster();
		DragsterObject=Instantiate(Resources.Load(DLib.dragster_m_string[DragsterClass][DragsterIndex]),new Vector3(0f,0f,0f),new Quaternion(0,0,0,0)) as GameObject;
		center=lane_position_start[lane].x;
		best=false;
		best_et=PlayerPrefs.GetFloat("best_et["+DragsterClass+"]["+DragsterIndex+"]",10000f);
		chute[0]=Instantiate(Resources.Load("chute"),new Vector3(0f,0f,0f),new Quaternion(0,0,0,0)) as GameObject;
		chute[1]=Instantiate(Resources.Load("chute"),new Vector3(0f,0f,0f),new Quaternion(0,0,0,0)) as GameObject;
		chute[0].SetActive(false);
		chute[1].SetActive(false);
		d_type=DLib.model_type[DragsterClass][DragsterIndex];
		w_type=PlayerPrefs.GetInt("wheel_type["+DragsterClass+"]["+DragsterIndex+"]",DLib.wheel_default[DragsterClass][DragsterIndex]);
		// manual_m_type is a one-shot override: when set, the m_type already assigned is kept for
		// this build and the flag is cleared.
		if(manual_m_type==false) {
			m_type=PlayerPrefs.GetInt("motor_type["+DragsterClass+"]["+DragsterIndex+"]",DLib.motor_default[DragsterClass][DragsterIndex]);
		} else {
			manual_m_type=false;
		}
		t_type=PlayerPrefs.GetInt("tire_type["+DragsterClass+"]["+DragsterIndex+"]",0);
		tire_condition=PlayerPrefs.GetFloat("tire_condition["+DragsterClass+"]["+DragsterIndex+"]",1f);
		// Motor type 3 is the jet, which changes the engine placement, exhaust, smoke and sound
		// paths below.
		if(m_type==3) {
			jet=true;
		} else {
			jet=false;
		}
		Velocity=new Vector3(0f,0f,0f);
		pos=new Vector3(0,0,0);
		DragsterObject.transform.position=new Vector3(0,0,0);
		AngularVelocity=new Vector3(0,0,0);
		ang_pos=new Vector3(0,0,0);
		DragsterObject.transform.rotation=Quaternion.Euler(ang_pos);
		DragsterObject.transform.localScale=new Vector3(DLib.d_scale[d_type],DLib.d_scale[d_type],DLib.d_scale[d_type]);
		Collider=DragsterObject.AddComponent<dr_collider>();
		// Kinematic while racing, so code moves the body; SetCrashed switches it to physics and
		// sets drag to 0.
		d_rb=DragsterObject.AddComponent<Rigidbody>();
		d_rb.isKinematic=true;
		d_rb.drag=1f;
		// The mass is also used in the force formula in updatePower and restored on the rigidbody
		// in SetCrashed.
		mass=DLib.mass[d_type]*1.5f;
		d_rb.mass=mass;
		d_bc=new BoxCollider[DLib.box_collider_info[d_type].Length];
		for(int i=0;i<d_bc.Length;i++) {
			d_bc[i]=DragsterObject.AddComponent<BoxCollider>();
			d_bc[i].center=DLib.box_collider_info[d_type][i][0];
			d_bc[i].size=DLib.box_collider_info[d_type][i][1];
			// The first collider box is a trigger while racing; SetCrashed makes it solid so the
			// wreck can hit the track.
			if(i==0) {
				d_bc[i].isTrigger=true;
			}
		}
		wheel_t=Resources.Load("Texture/"+WLib.wheel_t_string[DLib.wheel_texture_default[DragsterClass][DragsterIndex]]) as Texture;
		pos=DragsterObject.transform.position;
		d_mr=DragsterObject.GetComponentInChildren<MeshRenderer>();
		d_mr.sharedMaterial=new Material( Shader.Find ("Mobile/Bumped Specular"));
		d_mr.material.mainTexture=dragster_t;
		d_mr.material.SetTexture("_BumpMap",dragster_t_normalmap);
		dragster_t_index=PlayerPrefs.GetInt("dr_paint_scheme["+DragsterClass+"]["+DragsterIndex+"]",DLib.dragster_default_texture[DragsterClass][DragsterIndex]);
		ChangeDragsterTexture();
		// Reading .material gives each chute renderer its own copy of the body material, so
		// retexturing it does not change the body.
		chute_mr[0]=chute[0].GetComponentInChildren<MeshRenderer>();
		chute_mr[0].sharedMaterial=d_mr.material;
		chute_mr[0].material.mainTexture=dragster_t;
		chute_mr[1]=chute[1].GetComponentInChildren<MeshRenderer>();
		chute_mr[1].sharedMaterial=d_mr.material;
		chute_mr[1].material.mainTexture=dragster_t;
		
		// A jet is placed with its own offset and no rotation; other motors use the standard
		// offset and the model's rotation.
		if(jet) {
			engine=Instantiate(Resources.Load(MLib.motor_m_string[m_type]),new Vector3(DragsterObject.transform.position.x+DLib.motor_offset_jet[d_type].x,	DLib.motor_offset_jet[d_type].y,DragsterObject.transform.position.z+DLib.motor_offset_jet[d_type].z),Quaternion.Euler(0,0,0)) as GameObject;
		} else {
			engine=Instantiate(Resources.Load(MLib.motor_m_string[m_type]),new Vector3(DragsterObject.transform.position.x+DLib.motor_offset[d_type].x ,	DLib.motor_offset[d_type].y,DragsterObject.transform.position.z+DLib.motor_offset[d_type].z),Quaternion.Euler(DLib.motor_rotation[d_type])) as GameObject;
		}
		engine.transform.localScale=DLib.motor_scale[d_type];
		e_mr=engine.GetComponentInChildren<MeshRenderer>();
		e_mr.material=Resources.Load("Materials/dragster") as Material;
		e_mr.material.mainTexture=Resources.Load("Texture/enginechrome") as Texture;
		e_rb=engine.AddComponent<Rigidbody>();
		e_rb.isKinematic=true;
		e_bc=engine.AddComponent<BoxCollider>();
		e_bc.center=new Vector3(-0.001f,0.236f,-0.218f);
		e_bc.size=new Vector3(0.408f,0.466f,0.38f);
		// Stack-type cars hide the engine model unless it is a jet.
		if(DLib.motor_type[d_type]==1 && m_type!=3) {
			engine.SetActive(false);
		}
		// SetHorsePower reads part conditions from PlayerPrefs; SetDamage then writes those same
		// values back and works out the repair cost.
		SetHorsePower();
		SetDamage();
		// Part models start hidden; SetEngineComponentLocations shows and places the ones marked
		// bought.
		engine_boost=Instantiate(Resources.Load("motor_boost_one"),new Vector3(0f,0f,0f),new Quaternion(0,0,0,0)) as GameObject;
		engine_ram=Instantiate(Resources.Load("motor_ram_one"),new Vector3(0f,0f,0f),new Quaternion(0,0,0,0)) as GameObject;
		engine_nos=Instantiate(Resources.Load("motor_nos_one"),new Vector3(0f,0f,0f),new Quaternion(0,0,0,0)) as GameObject;
		engine_bar=Instantiate(Resources.Load("wheeliebar"),new Vector3(0f,0f,0f),new Quaternion(0,0,0,0)) as GameObject;
		engine_ignition=Instantiate(Resources.Load("motor_ignition"),new Vector3(0f,0f,0f),new Quaternion(0,0,0,0)) as GameObject;
		
		engine_boost.SetActive(false);
		engine_ram.SetActive(false);
		engine_nos.SetActive(false);
		engine_bar.SetActive(false);
		engine_ignition.SetActive(false);
		
		// Ram and nitrous take the body paint, while boost, wheelie bar and ignition share the
		// engine's chrome material.
		e_r_mr=engine_ram.GetComponentInChildren<MeshRenderer>();
		e_r_mr.sharedMaterial=d_mr.material;
		e_r_mr.material.mainTexture=dragster_t;
		e_r_rb=engine_ram.AddComponent<Rigidbody>();
		e_r_rb.isKinematic=true;
		e_b_mr=engine_boost.GetComponentInChildren<MeshRenderer>();
		e_b_mr.sharedMaterial=e_mr.material;
		e_b_rb=engine_boost.AddComponent<Rigidbody>();
		e_b_rb.isKinematic=true;
		e_n_mr=engine_nos.GetComponentInChildren<MeshRenderer>();
		e_n_mr.sharedMaterial=d_mr.material;
		e_n_mr.material.mainTexture=dragster_t;
		e_n_rb=engine_nos.AddComponent<Rigidbody>();
		e_n_rb.isKinematic=true;
		e_ba_mr=engine_bar.GetComponentInChildren<MeshRenderer>();
		e_ba_mr.sharedMaterial=e_mr.material;
		e_ba_rb=engine_bar.AddComponent<Rigidbody>();
		e_ba_rb.isKinematic=true;
		e_ig_mr=engine_ignition.GetComponentInChildren<MeshRenderer>();
		e_ig_mr.sharedMaterial=e_mr.material;
		e_ig_rb=engine_ignition.AddComponent<Rigidbody>();
		e_ig_rb.isKinematic=true;
		
		SetEngineComponentLocations();

		engine.transform.parent=DragsterObject.transform;
		// Exhaust, skid, spark and smoke effects are only built for racing, not for the menu.
		if(!menu) {
			if(!jet) {
				// Header engine: two banks of four emitters. Each emitter is placed from
				// motor_flame_offset scaled per axis by motor_scale and parented to the engine, so
				// the rocking in updateFlame moves the flames with it.
				if(DLib.motor_type[d_type]==0) {
					for(int i=0;i<2;i++) {
						engineflame_ps_go[i]=new GameObject[4];
						engineflame_ps[i]=new ParticleSystem[4];
						engineflame_ps_em[i]=new ParticleSystem.EmissionModule[4];
						engineflame_ps_colm[i]=new ParticleSystem.ColorOverLifetimeModule[4];
						engineflame_ps_solm[i]=new ParticleSystem.SizeOverLifetimeModule[4];
						engineflame_ps_sm[i]=new ParticleSystem.ShapeModule[4];
						flame_light[i]=new GameObject("engine_flame_light");
						flame_light[i].SetActive(false);
						l[i]=flame_light[i].AddComponent<Light>();
						l[i].type=LightType.Point;
						l[i].shadows=LightShadows.None;
						l[i].color=new Color(1f,1f,0.3f,1f);
						for(int j=0;j<4;j++) {
							engineflame_ps_go[i][j]=Instantiate(Resources.Load("engineflame_ps",typeof(GameObject))) as GameObject;
							engineflame_ps_go[i][j].name="particle_system["+i+"]["+j+"]";
							engineflame_ps_go[i][j].transform.localScale=DLib.motor_scale[d_type];
							engineflame_ps_go[i][j].transform.position=new Vector3(engine.transform.position.x+MLib.motor_flame_offset[m_type][i][j].x*DLib.motor_scale[d_type].x,engine.transform.position.y+MLib.motor_flame_offset[m_type][i][j].y*DLib.motor_scale[d_type].y,engine.transform.position.z+MLib.motor_flame_offset[m_type][i][j].z*DLib.motor_scale[d_type].z);
							engineflame_ps_go[i][j].transform.rotation=Quaternion.Euler(MLib.motor_flame_rotation[m_type][i].x,MLib.motor_flame_rotation[m_type][i].y,MLib.motor_flame_rotation[m_type][i].z);
							engineflame_ps[i][j]=engineflame_ps_go[i][j].GetComponent<ParticleSystem>();
							engineflame_ps_go[i][j].transform.parent=engine.transform;
							engineflame_ps[i][j].startLifetime=0.05f;
							engineflame_ps[i][j].startSize=0.4f;
							
							engineflame_ps_solm[i][j]=engineflame_ps[i][j].sizeOverLifetime;
							engineflame_ps_sm[i][j]=engineflame_ps[i][j].shape;
							engineflame_ps_colm[i][j]=engineflame_ps[i][j].colorOverLifetime;
							engineflame_ps_em[i][j]=engineflame_ps[i][j].emission;
							engineflame_ps_em[i][j].enabled=true;
							// Emission starts at 1; updateFlame and updateStack set the real rates
							// each time a header fires.
							flame_emission_rate.constantMax=1f;
							engineflame_ps_em[i][j].rate=flame_emission_rate;
							engineflame_ps_colm[i][j].enabled=true;
							engineflame_ps_colm[i][j].color=smoke_minmax_gradient;
							engineflame_ps_sm[i][j].enabled=true;
							engineflame_ps_sm[i][j].angle=0.01f;
							engineflame_ps_sm[i][j].radius=0.01f;
							engineflame_ps_solm[i][j].enabled=true;
							engineflame_ps_solm[i][j].size=lifetime_size_minmax_curve;
							Renderer renderer=engineflame_ps[i][j].GetComponent<Renderer>();
							renderer.sharedMaterial=Resources.Load("Materials/engine_flame") as Material;
						}
					}
				} else if(DLib.motor_type[d_type]==1) {
					for(int i=0;i<2;i++) {
						engineflame[i]=new GameObject[4];
						flame_mr[i]=new MeshRenderer[4];
						engineflame_ps_go[i]=new GameObject[4];
						engineflame_ps[i]=new ParticleSystem[4];
						engineflame_ps_em[i]=new ParticleSystem.EmissionModule[4];
						engineflame_ps_colm[i]=new ParticleSystem.ColorOverLifetimeModule[4];
						engineflame_ps_solm[i]=new ParticleSystem.SizeOverLifetimeModule[4];
						engineflame_ps_sm[i]=new ParticleSystem.ShapeModule[4];
						flame_light[i]=new GameObject("engine_flame_light");
						flame_light[i].SetActive(false);
						l[i]=flame_light[i].AddComponent<Light>();
						l[i].type=LightType.Point;
						l[i].shadows=LightShadows.None;
						l[i].color=new Color(1f,1f,0.3f,1f);
						for(int j=0;j<4;j++) {
							engineflame_ps_go[i][j]=Instantiate(Resources.Load("engineflame_ps",typeof(GameObject))) as GameObject;
							engineflame_ps_go[i][j].name="particle_system["+i+"]["+j+"]";
							engineflame_ps_go[i][j].transform.position=new Vector3(DragsterObject.transform.position.x+DLib.stack_flame_offset[d_type][i].x,DragsterObject.transform.position.y+DLib.stack_flame_offset[d_type][i].y,DragsterObject.transform.position.z+DLib.stack_flame_offset[d_type][i].z);
							engineflame_ps_go[i][j].transform.rotation=Quaternion.Euler(270f,0f,0f);
							engineflame_ps[i][j]=engineflame_ps_go[i][j].GetComponent<ParticleSystem>();
							engineflame_ps_go[i][j].transform.parent=DragsterObject.transform;
							engineflame_ps[i][j].startLifetime=0.05f;
							engineflame_ps[i][j].startSize=0.4f;
							
							engineflame_ps_solm[i][j]=engineflame_ps[i][j].sizeOverLifetime;
							engineflame_ps_sm[i][j]=engineflame_ps[i][j].shape;
							engineflame_ps_colm[i][j]=engineflame_ps[i][j].colorOverLifetime;
							engineflame_ps_em[i][j]=engineflame_ps[i][j].emission;
							engineflame_ps_em[i][j].enabled=true;
							flame_emission_rate.constantMax=1f;
							engineflame_ps_em[i][j].rate=flame_emission_rate;
							engineflame_ps_colm[i][j].enabled=true;
							engineflame_ps_colm[i][j].color=smoke_minmax_gradient;
							engineflame_ps_sm[i][j].enabled=true;
							engineflame_ps_sm[i][j].angle=0.01f;
							engineflame_ps_sm[i][j].radius=0.01f;
							engineflame_ps_solm[i][j].enabled=true;
							engineflame_ps_solm[i][j].size=lifetime_size_minmax_curve;
							Renderer renderer=engineflame_ps[i][j].GetComponent<Renderer>();
							renderer.sharedMaterial=Resources.Load("Materials/mobile_particle") as Material;
						}
					}
				}
			} else {
				// Jet: one emitter per bank, placed 1 unit behind and 0.173 above the engine,
				// firing backward at speed 26.
				for(int i=0;i<2;i++) {
					engineflame_ps_go[i]=new GameObject[1];
					engineflame_ps[i]=new ParticleSystem[1];
					engineflame_ps_em[i]=new ParticleSystem.EmissionModule[1];
					engineflame_ps_colm[i]=new ParticleSystem.ColorOverLifetimeModule[1];
					engineflame_ps_solm[i]=new ParticleSystem.SizeOverLifetimeModule[1];
					engineflame_ps_sm[i]=new ParticleSystem.ShapeModule[1];
					flame_light[i]=new GameObject("engine_flame_light");
					flame_light[i].SetActive(false);
					l[i]=flame_light[i].AddComponent<Light>();
					l[i].type=LightType.Point;
					l[i].shadows=LightShadows.None;
					l[i].color=new Color(1f,1f,0.3f,1f);
					for(int j=0;j<engineflame_ps_go[i].Length;j++) {
						engineflame_ps_go[i][j]=new GameObject();
						engineflame_ps_go[i][j].transform.position=new Vector3(engine.transform.position.x,engine.transform.position.y+0.173f,engine.transform.position.z-1f);
						engineflame_ps_go[i][j].transform.rotation=Quaternion.Euler(new Vector3(0f,180f,180f));
						engineflame_ps_go[i][j].transform.parent=engine.transform;
						engineflame_ps[i][j]=engineflame_ps_go[i][j].AddComponent<ParticleSystem>();
						engineflame_ps[i][j].startSpeed=26f;
						engineflame_ps[i][j].startLifetime=0.1f;
						Renderer renderer=engineflame_ps[i][j].GetComponent<Renderer>();
						renderer.sharedMaterial=Resources.Load("Materials/mobile_particle") as Material;
						engineflame_ps_solm[i][j]=engineflame_ps[i][j].sizeOverLifetime;
						engineflame_ps_sm[i][j]=engineflame_ps[i][j].shape;
						engineflame_ps_colm[i][j]=engineflame_ps[i][j].colorOverLifetime;
						engineflame_ps_em[i][j]=engineflame_ps[i][j].emission;
						engineflame_ps_em[i][j].enabled=true;
						engineflame_ps_colm[i][j].enabled=true;
						engineflame_ps_colm[i][j].color=jet_exhaust_minmax_gradient;
						engineflame_ps_sm[i][j].enabled=true;
						engineflame_ps_sm[i][j].angle=0.1f;
						engineflame_ps_sm[i][j].radius=0.1f;
						engineflame_ps_solm[i][j].enabled=true;
						engineflame_ps_solm[i][j].size=jet_lifetime_size_minmax_curve;
					}
				}
				// Only emitter [0][0] is driven by updatePower and releasePedals, so the second
				// jet emitter stays off.
				engineflame_ps_go[1][0].SetActive(false);
			}
		}
		// The wheels are rebuilt from the library's default wheel model for this car, with one row
		// per axle as in LoadDragster.
		wheel=new GameObject[DLib.wheels_axle[d_type]][];
		wheel_pos=new Vector3[DLib.wheels_axle[d_type]][];
		w_rb=new Rigidbody[DLib.wheels_axle[d_type]][];
		w_mr=new MeshRenderer[DLib.wheels_axle[d_type]][];
		w_bc=new BoxCollider[DLib.wheels_axle[d_type]][];
		w_hj=new HingeJoint[DLib.wheels_axle[d_type]][];
		wheel_add=new Vector3[DLib.wheels_axle[d_type]][];
		wheel_angle_total_y=new float[DLib.wheels_axle[d_type]][];
		wheel_angle_total_last_y=new float[DLib.wheels_axle[d_type]][];
		wheel_angle_change_y=new float[DLib.wheels_axle[d_type]][];
		for(int i=0;i<wheel.Length;i++) {
			wheel[i]=new GameObject[2];
			wheel_pos[i]=new Vector3[2];
			w_rb[i]=new Rigidbody [2];
			w_mr[i]=new MeshRenderer [2];
			w_bc[i]=new BoxCollider [2];
			w_hj[i]=new HingeJoint[2];
			wheel_add[i]=new Vector3[2];
			wheel_angle_total_y[i]=new float[2];
			wheel_angle_total_last_y[i]=new float[2];
			wheel_angle_change_y[i]=new float[2];
			for(int j=0;j<2;j++) {
				wheel_pos[i][j]=DragsterObject.transform.position+DLib.wheel_offset[d_type][i][j];
				wheel[i][j]=Instantiate(Resources.Load(WLib.wheel_m_string[DLib.wheel_default[DragsterClass][DragsterIndex]]),new Vector3(DragsterObject.transform.position.x+DLib.wheel_offset[d_type][i][j].x,DLib.wheel_offset[d_type][i][j].y,	DragsterObject.transform.position.z+DLib.wheel_offset[d_type][i][j].z),new Quaternion(0,0,0,0)) as GameObject;
				w_rb[i][j]=wheel[i][j].AddComponent<Rigidbody>();
				w_rb[i][j].isKinematic=true;
				w_mr[i][j]=wheel[i][j].GetComponentInChildren<MeshRenderer>();
				w_mr[i][j].material.mainTexture=wheel_t;
				wheel[i][j].transform.localScale=new Vector3(DLib.wheel_scale[d_type][i].x,	DLib.wheel_scale[d_type][i].y	,DLib.wheel_scale[d_type][i].z);
				w_hj[i][j]=wheel[i][j].AddComponent<HingeJoint>();
				w_hj[i][j].anchor=new Vector3(0f,0f,0f);
				w_hj[i][j].connectedBody=d_rb;
				w_hj[i][j].breakForce=1000f;
				w_bc[i][j]=wheel[i][j].AddComponent<BoxCollider>();
				w_bc[i][j].center=new Vector3(0f,0f,0f);
				// Half the LoadDragster size: a y scale of 1.2 gives 1.2 / 2 / 2 × 0.7 = 0.21.
				w_bc[i][j].size=new Vector3(0.3f,DLib.wheel_scale[d_type][i].y/2f/2f*0.7f,DLib.wheel_scale[d_type][i].y/2f/2f*0.7f);
				w_bc[i][j].transform.rotation=Quaternion.Euler(new Vector3(0f,0f,0f));
			}
		}
		// The skid arrays are made even for the menu so that Hide can read skid[0].Length.
		skid[0]=new GameObject[skid_pieces];
		skid[1]=new GameObject[skid_pieces];
		skid_mr[0]=new MeshRenderer[skid_pieces];
		skid_mr[1]=new MeshRenderer[skid_pieces];
		if(!menu) {
			for(int i=0;i<skid_pieces;i++) {
				// Skid pieces start under the rear wheels at height 0.02, just above the track
				// surface.
				skid[0][i]=Instantiate(Resources.Load("skid"),new Vector3(wheel[0][0].transform.position.x,0.02f,0f),new Quaternion(0,0,0,0)) as GameObject;
				skid[1][i]=Instantiate(Resources.Load("skid"),new Vector3(wheel[0][1].transform.position.x,0.02f,0f),new Quaternion(0,0,0,0)) as GameObject;
				skid[0][i].isStatic=true;
				skid[1][i].isStatic=true;
				skid_mr[0][i]=skid[0][i].GetComponentInChildren<MeshRenderer>();
				skid_mr[0][i].material=new Material( Shader.Find ("Mobile/Bumped Specular"));
				skid_mr[0][i].material.mainTexture=wheel_t;
				skid_mr[1][i]=skid[1][i].GetComponentInChildren<MeshRenderer>();
				skid_mr[1][i].material=new Material( Shader.Find ("Mobile/Bumped Specular"));
				skid_mr[1][i].material.mainTexture=wheel_t;
				skid_mr[0][i].shadowCastingMode=UnityEngine.Rendering.ShadowCastingMode.Off;
				skid_mr[0][i].receiveShadows=false;
				skid_mr[0][i].reflectionProbeUsage=UnityEngine.Rendering.ReflectionProbeUsage.Off;
				skid_mr[0][i].motionVectors=false;
				skid_mr[1][i].shadowCastingMode=UnityEngine.Rendering.ShadowCastingMode.Off;
				skid_mr[1][i].receiveShadows=false;
				skid_mr[1][i].reflectionProbeUsage=UnityEngine.Rendering.ReflectionProbeUsage.Off;
				skid_mr[1][i].motionVectors=false;
				skid[0][0].SetActive(false);
				skid[1][0].SetActive(false);
			}
			spark=new GameObject[spark_pieces];
			spark_mr=new MeshRenderer[spark_pieces];
			spark_a=new float[spark_pieces];
			spark_v=new Vector3[spark_pieces];
			// Sparks reuse the smoke model and show the right quarter of the fire texture (offset
			// 0.75, scale 0.25). Their renderers stay off until updateCrashSpark places them.
			for(int i=0;i<spark_pieces;i++) {
				spark[i]=Instantiate(Resources.Load("smoke"),new Vector3(wheel[0][0].transform.position.x,0f,0f),new Quaternion(Random.value*360,Random.value*360,Random.value*360,0)) as GameObject;
				spark[i].isStatic=true;
				spark_mr[i]=spark[i].GetComponentInChildren<MeshRenderer>();
				spark_mr[i].sharedMaterial= new Material( Shader.Find ("Mobile/Bumped Specular"));
				spark_mr[i].material.mainTexture=smokeflame_t;
				spark_mr[i].material.SetTexture("_BumpMap",dragster_t_normalmap);
				spark_mr[i].material.SetTextureOffset("_MainTex",new Vector2(0.75f,0f));
				spark_mr[i].material.SetTextureScale("_MainTex",new Vector2(0.25f,1f));
				spark_mr[i].shadowCastingMode=UnityEngine.Rendering.ShadowCastingMode.Off;
				spark_mr[i].receiveShadows=false;
				spark_mr[i].reflectionProbeUsage=UnityEngine.Rendering.ReflectionProbeUsage.Off;
				spark_mr[i].motionVectors=false;
				spark_mr[i].enabled=false;
				spark_mr[i].receiveShadows=false;
				spark_mr[i].shadowCastingMode=UnityEngine.Rendering.ShadowCastingMode.Off;
				spark_a[i]=1f;
				spark_v[i].x=1f;
			}
			// Non-jet cars get 20 hidden smoke emitters per rear wheel, used in a ring by
			// updateTireSmoke.
			if(!jet) {
				tiresmoke_emission_rate.constantMax=1f;
				tire_smoke_pieces=20;
				next_smoke_piece_l=0;
				next_smoke_piece_r=0;
				tire_smoke_ps_go[0]=new GameObject[tire_smoke_pieces];
				tire_smoke_ps_go[1]=new GameObject[tire_smoke_pieces];
				tire_smoke_ps[0]=new ParticleSystem[tire_smoke_pieces];
				tire_smoke_ps[1]=new ParticleSystem[tire_smoke_pieces];
				tire_smoke_ps_em[0]=new ParticleSystem.EmissionModule[tire_smoke_pieces];
				tire_smoke_ps_em[1]=new ParticleSystem.EmissionModule[tire_smoke_pieces];
				tire_smoke_ps_sm[0]=new ParticleSystem.ShapeModule[tire_smoke_pieces];
				tire_smoke_ps_sm[1]=new ParticleSystem.ShapeModule[tire_smoke_pieces];
				tire_smoke_ps_colm[0]=new ParticleSystem.ColorOverLifetimeModule[tire_smoke_pieces];
				tire_smoke_ps_colm[1]=new ParticleSystem.ColorOverLifetimeModule[tire_smoke_pieces];
				tire_smoke_ps_solm[0]=new ParticleSystem.SizeOverLifetimeModule[tire_smoke_pieces];
				tire_smoke_ps_solm[1]=new ParticleSystem.SizeOverLifetimeModule[tire_smoke_pieces];
				tire_smoke_ps_volm[0]=new ParticleSystem.VelocityOverLifetimeModule[tire_smoke_pieces];
				tire_smoke_ps_volm[1]=new ParticleSystem.VelocityOverLifetimeModule[tire_smoke_pieces];
				for(int i=0;i<tire_smoke_pieces;i++) {
					flame_emission_rate.constantMax=1f;
					tire_smoke_ps_go[0][i]=new GameObject();
					tire_smoke_ps_go[0][i].transform.position=new Vector3(wheel[0][0].transform.position.x,0f,0f);
					tire_smoke_ps_go[0][i].name="tire_smoke_ps["+me+"][0]["+i+"]";
					tire_smoke_ps_go[0][i].SetActive(false);
					tire_smoke_ps_go[0][i].isStatic=true;
					tire_smoke_ps[0][i]=tire_smoke_ps_go[0][i].AddComponent<ParticleSystem>();
					tire_smoke_ps_go[0][i].transform.rotation=Quaternion.Euler(270f,180f,180f);
					tire_smoke_ps[0][i].startSpeed=0.4f;
					tire_smoke_ps[0][i].startLifetime=2f;
					tire_smoke_ps_em[0][i]=tire_smoke_ps[0][i].emission;
					tire_smoke_ps_em[0][i].rate=tiresmoke_emission_rate;
					tire_smoke_ps_sm[0][i]=tire_smoke_ps[0][i].shape;
					tire_smoke_ps_sm[0][i].angle=1f;
					tire_smoke_ps_sm[0][i].radius=0.1f;
					tire_smoke_ps_colm[0][i]=tire_smoke_ps[0][i].colorOverLifetime;
					tire_smoke_ps_colm[0][i].enabled=true;
					tire_smoke_ps_colm[0][i].color=tiresmoke_minmax_gradient;
					tire_smoke_ps_solm[0][i]=tire_smoke_ps[0][i].sizeOverLifetime;
					tire_smoke_ps_solm[0][i].enabled=true;
					tire_smoke_ps_solm[0][i].size=tiresmoke_lifetime_size_minmax_curve;
					Renderer renderer=tire_smoke_ps[0][i].GetComponent<Renderer>();
					renderer.sharedMaterial=Resources.Load("Materials/mobile_particle") as Material;
					tire_smoke_ps_go[1][i]=new GameObject();
					tire_smoke_ps_go[1][i].transform.position=new Vector3(wheel[0][1].transform.position.x,0f,0f);
					tire_smoke_ps_go[1][i].name="tire_smoke_ps["+me+"][1]["+i+"]";
					tire_smoke_ps_go[1][i].SetActive(false);
					tire_smoke_ps[1][i]=tire_smoke_ps_go[1][i].AddComponent<ParticleSystem>();
					tire_smoke_ps_go[1][i].transform.rotation=Quaternion.Euler(270f,180f,180f);
					tire_smoke_ps_go[1][i].isStatic=true;
					tire_smoke_ps[1][i].startSpeed=0.4f;
					tire_smoke_ps[1][i].startLifetime=2f;
					tire_smoke_ps_em[1][i]=tire_smoke_ps[1][i].emission;
					tire_smoke_ps_em[1][i].rate=tiresmoke_emission_rate;
					tire_smoke_ps_sm[1][i]=tire_smoke_ps[1][i].shape;
					tire_smoke_ps_sm[1][i].angle=1f;
					tire_smoke_ps_sm[1][i].radius=0.1f;
					tire_smoke_ps_colm[1][i]=tire_smoke_ps[1][i].colorOverLifetime;
					tire_smoke_ps_colm[1][i].enabled=true;
					tire_smoke_ps_colm[1][i].color=tiresmoke_minmax_gradient;
					tire_smoke_ps_solm[1][i]=tire_smoke_ps[1][i].sizeOverLifetime;
					tire_smoke_ps_solm[1][i].enabled=true;
					tire_smoke_ps_solm[1][i].size=tiresmoke_lifetime_size_minmax_curve;
					renderer=tire_smoke_ps[1][i].GetComponent<Renderer>();
					renderer.sharedMaterial=Resources.Load("Materials/mobile_particle") as Material;
					renderer.shadowCastingMode=UnityEngine.Rendering.ShadowCastingMode.Off;
					renderer.receiveShadows=false;
					renderer.reflectionProbeUsage=UnityEngine.Rendering.ReflectionProbeUsage.Off;
					renderer.motionVectors=false;
				}
			} else {
				// Jets get 3 emitters per side, which updateJetSmoke uses for the exhaust plume
				// behind the engine.
				tire_smoke_pieces=3;
				next_smoke_piece_l=0;
				next_smoke_piece_r=0;
				tire_smoke_ps_go[0]=new GameObject[tire_smoke_pieces];
				tire_smoke_ps_go[1]=new GameObject[tire_smoke_pieces];
				tire_smoke_ps[0]=new ParticleSystem[tire_smoke_pieces];
				tire_smoke_ps[1]=new ParticleSystem[tire_smoke_pieces];
				tire_smoke_ps_em[0]=new ParticleSystem.EmissionModule[tire_smoke_pieces];
				tire_smoke_ps_em[1]=new ParticleSystem.EmissionModule[tire_smoke_pieces];
				tire_smoke_ps_sm[0]=new ParticleSystem.ShapeModule[tire_smoke_pieces];
				tire_smoke_ps_sm[1]=new ParticleSystem.ShapeModule[tire_smoke_pieces];
				tire_smoke_ps_colm[0]=new ParticleSystem.ColorOverLifetimeModule[tire_smoke_pieces];
				tire_smoke_ps_colm[1]=new ParticleSystem.ColorOverLifetimeModule[tire_smoke_pieces];
				tire_smoke_ps_solm[0]=new ParticleSystem.SizeOverLifetimeModule[tire_smoke_pieces];
				tire_smoke_ps_solm[1]=new ParticleSystem.SizeOverLifetimeModule[tire_smoke_pieces];
				tire_smoke_ps_volm[0]=new ParticleSystem.VelocityOverLifetimeModule[tire_smoke_pieces];
				tire_smoke_ps_volm[1]=new ParticleSystem.VelocityOverLifetimeModule[tire_smoke_pieces];
				for(int i=0;i<tire_smoke_pieces;i++) {
					flame_emission_rate.constantMax=1f;
					tire_smoke_ps_go[0][i]=new GameObject();
					tire_smoke_ps_go[0][i].transform.position=new Vector3(wheel[0][0].transform.position.x,0f,0f);
					tire_smoke_ps_go[0][i].name="tire_smoke_ps["+me+"][0]["+i+"]";
					tire_smoke_ps_go[0][i].SetActive(false);
					tire_smoke_ps[0][i]=tire_smoke_ps_go[0][i].AddComponent<ParticleSystem>();
					tire_smoke_ps_go[0][i].isStatic=true;
					tire_smoke_ps_go[0][i].transform.rotation=Quaternion.Euler(180f,0f,0f);
					tire_smoke_ps_volm[0][i]=tire_smoke_ps[0][i].velocityOverLifetime;
					tire_smoke_ps_volm[0][i].space=ParticleSystemSimulationSpace.Local;
					tire_smoke_ps_volm[0][i].enabled=true;
					// A velocity-over-lifetime curve of 0.1 falling to 0 by 20% of life, times
					// 1.5, gives the plume a brief push before it drifts.
					jet_exhaust_velocity_lifetime_curve=new AnimationCurve();
					jet_exhaust_velocity_lifetime_curve.AddKey(0.1f,0.1f);
					jet_exhaust_velocity_lifetime_curve.AddKey(0.2f,0f);
		
					jet_exhaust_velocity_lifetime_minmax_curve=new ParticleSystem.MinMaxCurve(1.5f,jet_exhaust_velocity_lifetime_curve);
					tire_smoke_ps_volm[0][i].x=jet_exhaust_velocity_lifetime_minmax_curve;
					tire_smoke_ps_volm[0][i].y=jet_exhaust_velocity_lifetime_minmax_curve;
					tire_smoke_ps_volm[0][i].z=jet_exhaust_velocity_lifetime_minmax_curve;
					tire_smoke_ps[0][i].startSpeed=0.4f;
					tire_smoke_ps[0][i].startLifetime=2f;
					tire_smoke_ps_em[0][i]=tire_smoke_ps[0][i].emission;
					tire_smoke_ps_em[0][i].rate=flame_emission_rate;
					tire_smoke_ps_sm[0][i]=tire_smoke_ps[0][i].shape;
					tire_smoke_ps_sm[0][i].angle=1f;
					tire_smoke_ps_sm[0][i].radius=0.1f;
					tire_smoke_ps_colm[0][i]=tire_smoke_ps[0][i].colorOverLifetime;
					tire_smoke_ps_colm[0][i].enabled=true;
					tire_smoke_ps_colm[0][i].color=jet_exhaust_minmax_gradient;
					tire_smoke_ps_solm[0][i]=tire_smoke_ps[0][i].sizeOverLifetime;
					tire_smoke_ps_solm[0][i].enabled=true;
					tire_smoke_ps_solm[0][i].size=tiresmoke_lifetime_size_minmax_curve;
					Renderer renderer=tire_smoke_ps[0][i].GetComponent<Renderer>();
					renderer.sharedMaterial=Resources.Load("Materials/mobile_particle") as Material;
					tire_smoke_ps_go[1][i]=new GameObject();
					tire_smoke_ps_go[1][i].transform.position=new Vector3(wheel[0][1].transform.position.x,0f,0f);
					tire_smoke_ps_go[1][i].name="tire_smoke_ps["+me+"][1]["+i+"]";
					tire_smoke_ps_go[1][i].SetActive(false);
					tire_smoke_ps[1][i]=tire_smoke_ps_go[1][i].AddComponent<ParticleSystem>();
					tire_smoke_ps_go[1][i].isStatic=true;
					tire_smoke_ps_go[1][i].transform.rotation=Quaternion.Euler(180f,0f,0f);
					tire_smoke_ps_volm[1][i]=tire_smoke_ps[1][i].velocityOverLifetime;
					tire_smoke_ps_volm[1][i].enabled=true;
					jet_exhaust_velocity_lifetime_curve=new AnimationCurve();
					jet_exhaust_velocity_lifetime_curve.AddKey(0.1f,0.1f);
					jet_exhaust_velocity_lifetime_curve.AddKey(0.2f,0f);
		
					jet_exhaust_velocity_lifetime_minmax_curve=new ParticleSystem.MinMaxCurve(1.5f,jet_exhaust_velocity_lifetime_curve);
					tire_smoke_ps_volm[1][i].x=jet_exhaust_velocity_lifetime_minmax_curve;
					tire_smoke_ps_volm[1][i].y=jet_exhaust_velocity_lifetime_minmax_curve;
					tire_smoke_ps_volm[1][i].z=jet_exhaust_velocity_lifetime_minmax_curve;
					tire_smoke_ps[1][i].startSpeed=0.4f;
					tire_smoke_ps[1][i].startLifetime=2f;
					tire_smoke_ps_em[1][i]=tire_smoke_ps[1][i].emission;
					tire_smoke_ps_em[1][i].rate=flame_emission_rate;
					tire_smoke_ps_sm[1][i]=tire_smoke_ps[1][i].shape;
					tire_smoke_ps_sm[1][i].angle=1f;
					tire_smoke_ps_sm[1][i].radius=0.1f;
					tire_smoke_ps_colm[1][i]=tire_smoke_ps[1][i].colorOverLifetime;
					tire_smoke_ps_colm[1][i].enabled=true;
					tire_smoke_ps_colm[1][i].color=jet_exhaust_minmax_gradient;
					tire_smoke_ps_solm[1][i]=tire_smoke_ps[1][i].sizeOverLifetime;
					tire_smoke_ps_solm[1][i].enabled=true;
					tire_smoke_ps_solm[1][i].size=tiresmoke_lifetime_size_minmax_curve;
					renderer=tire_smoke_ps[1][i].GetComponent<Renderer>();
					renderer.sharedMaterial=Resources.Load("Materials/mobile_particle") as Material;
					renderer.shadowCastingMode=UnityEngine.Rendering.ShadowCastingMode.Off;
					renderer.receiveShadows=false;
					renderer.reflectionProbeUsage=UnityEngine.Rendering.ReflectionProbeUsage.Off;
					renderer.motionVectors=false;
				}
			}
		}
		// This build hides [0][1] and [1][1] for bike models.
		if(DLib.is_moto[d_type]) {
			wheel[0][1].SetActive(false);
			wheel[1][1].SetActive(false);
		}
		if(DLib.do_z_shake[d_type]) {
			do_z_shake=true;
		} else {
			do_z_shake=false;
		}
		// Only in_type values below 3 get sound; LoadAudio picks clips from
		// d_sound_type[d_type][m_type].
		if(in_type<3) {
			sound=true;
			audio=GetComponent<AudioSource>();
			if(MLib.motor_type[m_type]==0) {
				LoadAudio(d_type);
			} else {
				LoadAudio(9);
			}
		} else {
			sound=false;
		}
		loaded=true;
	}

	/// <summary>
	/// Rebuilds hp_map from the motor's base table plus bought-part gains scaled by part condition,
	/// then ranks part groups for heat damage.
	/// </summary>
	public void SetHorsePower() {
		damage_repair_amt=0f;
		for(int i=0;i<4;i++) {
			hp_part_map[i]=new float[4][];
			damage_propensity[i]=0;
			// damage_repair_amt ends as the sum of the four conditions, from 0 to 4.
			part_condition[i]=PlayerPrefs.GetFloat("part_condition["+DragsterClass+"]["+DragsterIndex+"]["+i+"]",1f);
			damage_repair_amt+=part_condition[i];
			for(int j=0;j<4;j++) {
				hp_part_map[i][j]=new float [11];
				part_bought[i][j]=PlayerPrefs.GetInt("part_bought["+DragsterClass+"]["+DragsterIndex+"]["+i+"]["+j+"]",-1);
				// Each bought part adds one to its group's propensity, so groups with more parts
				// take damage more often.
				if(part_bought[i][j]==1) {
					damage_propensity[i]++;
					for(int k=0;k<11;k++) {
						// A part adds a share of the gap up to 12000: with gain 0.05, condition
						// 0.8 and base 3000 the sample rises by 0.05 × 0.8 × 9000 = 360.
						hp_part_map[i][j][k]=PLib.hp_gain_pct[i][j][k]*(part_condition[i])*(12000f-MLib.hp_table[m_type][k]);
					}
				} else {
					for(int k=0;k<11;k++) {
						hp_part_map[i][j][k]=0f;
					}
				}
			}
		}
		for(int i=0;i<11;i++) {
			hp_map[i]=MLib.hp_table[m_type][i];
		}
		for(int i=0;i<hp_map.Length;i++) {
			for(int j=0;j<4;j++) {
				for(int k=0;k<4;k++) {
					hp_map[i]+=hp_part_map[j][k][i];
				}
			}
			
			// Overall wear scales the table: all four groups at 1 give ×1.0, and a sum of 2 gives
			// 0.9 + 0.1 × 0.5 = ×0.95.
			hp_map[i]*=0.9f+(0.1f*(damage_repair_amt/4f));
		}
		// Selection sort of groups by propensity, highest first; ties go to the lower index
		// because of the strict >. Propensities [1,3,0,3] give priority [1,3,0,2].
		int top_propensity;
		int top_group;
		holder.Clear();
		int damage_prop_total=0;
		for(int i=0;i<4;i++) {
			top_propensity=-1;
			top_group=0;
			for(int j=0;j<4;j++) {
				if(!holder.Contains(j) && damage_propensity[j]>top_propensity) {
					top_group=j;
					top_propensity=damage_propensity[j];
				}
			}
			damage_prop_total+=damage_propensity[top_group];
			holder.Add(top_group);
			damage_priority[i]=top_group;
		}
		// A group's weight ends as 0.1 × (its propensity − the last lower propensity met in
		// priority order), which is the lowest. In the example group 1 gets 0.1 × (3 − 0) = 0.3.
		// Entries are only written for groups larger than some other group.
		for(int i=0;i<4;i++) {
			for(int j=0;j<4;j++) {
				if(damage_propensity[damage_priority[i]]>damage_propensity[damage_priority[j]]) {
					damage_priority_weight[damage_priority[i]]=0.1f*(damage_propensity[damage_priority[i]]-damage_propensity[damage_priority[j]]);
				}
			}
		}
	}
	
	/// <summary>
	/// Saves part and tire condition to PlayerPrefs and sets is_damage and the repair cost when any
	/// group is below 1.
	/// </summary>
	public void SetDamage() {
		is_damage=false;
		damage_repair_amt=0f;
		for(int i=0;i<4;i++) {
			PlayerPrefs.SetFloat("part_condition["+DragsterClass+"]["+DragsterIndex+"]["+i+"]",part_condition[i]);
			damage_repair_amt+=part_condition[i];
		}
		if(damage_repair_amt<4f) {
			is_damage=true;
			// Cost grows with missing condition: a total of 3.5 gives (int)(5000 × 0.5 / 4) = 625.
			damage_repair_cost=(int)(5000f*((4f-damage_repair_amt)/4f));
		}
		PlayerPrefs.SetFloat("tire_condition["+DragsterClass+"]["+DragsterIndex+"]",tire_condition);
	}
	
	/// <summary>
	/// Recomputes bought-part gains against 10000 without the condition factor and adds each bought
	/// part's heat gain to temp_rate, which is not reset here, so every call adds again.
	/// </summary>
	public void SetTempRate() {
		for(int i=0;i<4;i++) {
			for(int j=0;j<4;j++) {
				if(part_bought[i][j]==1) {
					for(int k=0;k<11;k++) {
						hp_part_map[i][j][k]=PLib.hp_gain_pct[i][j][k]*(10000f-MLib.hp_table[m_type][k]);
					}
					// Part [1][0] adds its own heat minus that of parts [0][0] and [0][1] when
					// those are bought.
					if(i==1 && j==0) {
						temp_rate_holder=PLib.temp_gain[i][j];
						if(part_bought[0][0]==1) {
							temp_rate_holder-=PLib.temp_gain[0][0];
						}
						if(part_bought[0][1]==1) {
							temp_rate_holder-=PLib.temp_gain[0][1];
						}
						temp_rate+=temp_rate_holder;
					} else {
						temp_rate+=PLib.temp_gain[i][j];
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Hides all five add-on models, then shows and parents each bought one at its offset for this
	/// motor type, and sets the transmission, clutch and differential bonuses. The engine must
	/// already be placed.
	/// </summary>
	public void SetEngineComponentLocations() {
		engine_boost.SetActive(false);
		engine_ram.SetActive(false);
		engine_nos.SetActive(false);
		engine_bar.SetActive(false);
		engine_ignition.SetActive(false);
		// With a boost, the ram sits at ram_offset; without one, a bought ram takes the boost's
		// slot.
		if(part_bought[PLib.GP_BOOST[0]][PLib.GP_BOOST[1]]==1) {
			engine_boost.SetActive(true);
			engine_boost.transform.position=new Vector3(engine.transform.position.x+MLib.boost_offset[m_type].x,	engine.transform.position.y+MLib.boost_offset[m_type].y,	engine.transform.position.z+MLib.boost_offset[m_type].z);
			engine_boost.transform.parent=engine.transform;
			if(part_bought[PLib.GP_RAM[0]][PLib.GP_RAM[1]]==1) {
				engine_ram.SetActive(true);
				engine_ram.transform.position=new Vector3(engine.transform.position.x+MLib.ram_offset[m_type].x,	engine.transform.position.y+MLib.ram_offset[m_type].y,	engine.transform.position.z+MLib.ram_offset[m_type].z);
				engine_ram.transform.parent=engine.transform;
			}
		} else if(part_bought[PLib.GP_RAM[0]][PLib.GP_RAM[1]]==1) {
			engine_ram.SetActive(true);
			engine_ram.transform.position=new Vector3(engine.transform.position.x+MLib.boost_offset[m_type].x,	engine.transform.position.y+MLib.boost_offset[m_type].y,	engine.transform.position.z+MLib.boost_offset[m_type].z);
			engine_ram.transform.parent=engine.transform;
		}
		if(part_bought[PLib.GP_NOS[0]][PLib.GP_NOS[1]]==1) {
			engine_nos.SetActive(true);
			engine_nos.transform.position=new Vector3(engine.transform.position.x+MLib.nos_offset[m_type].x,	engine.transform.position.y+MLib.nos_offset[m_type].y,	engine.transform.position.z+MLib.nos_offset[m_type].z);
			engine_nos.transform.parent=engine.transform;
			nitrous_bought=true;
			// Saved nitrous is only loaded when the part is bought; the current amount is the
			// fallback.
			nitrous_amount=PlayerPrefs.GetFloat("nitrous_amount",nitrous_amount);
		} else {
			nitrous_bought=false;
		}
		if(part_bought[PLib.GP_BAR[0]][PLib.GP_BAR[1]]==1) {
			engine_bar.SetActive(true);
			engine_bar.transform.position=new Vector3(DragsterObject.transform.position.x+MLib.bar_offset[m_type].x,	DragsterObject.transform.position.y+MLib.bar_offset[m_type].y,	DragsterObject.transform.position.z+MLib.bar_offset[m_type].z);
			engine_bar.transform.parent=DragsterObject.transform;
		}
		if(part_bought[PLib.GP_IGNIT[0]][PLib.GP_IGNIT[1]]==1) {
			engine_ignition.SetActive(true);
			engine_ignition.transform.position=new Vector3(engine.transform.position.x+MLib.ignition_offset[m_type].x,	engine.transform.position.y+MLib.ignition_offset[m_type].y,	engine.transform.position.z+MLib.ignition_offset[m_type].z);
			engine_ignition.transform.parent=engine.transform;
		}
		// The transmission bonus raises the post-shift RPM factor from 0.5 to 0.53, and the
		// differential bonus of 5 softens the shift kick in updatePower.
		transmission_part_benefit=0f;
		if(part_bought[PLib.GP_TRANS[0]][PLib.GP_TRANS[1]]==1) {
			transmission_part_benefit=0.03f;
		}
		clutch_part_benefit=0f;
		if(part_bought[PLib.GP_CLUTCH[0]][PLib.GP_CLUTCH[1]]==1) {
			clutch_part_benefit=0.03f;
		}
		diff_part_benefit=0f;
		if(part_bought[PLib.GP_DIFF[0]][PLib.GP_DIFF[1]]==1) {
			diff_part_benefit=5f;
		}
	}

	public float TimeLeft=0f;
	public float tl_start=0f;
	public float tl_level=0f;

	public float diff_part_benefit=0f;
	public float clutch_part_benefit=0f;
	public float transmission_part_benefit=0f;

	/// <summary>
	/// Only its length (3) is read, as the gear limit for manual shifts.
	/// </summary>
	public float [] shift_point={6000f,6000f,6000f};
	/// <summary>
	/// The automatic shift RPM for each gear; its length of 4 also caps gear at 3.
	/// </summary>
	public float [] shift_rpm={60f,60f,60f,60f};
	/// <summary>
	/// Multiplies engine force per gear, and in updateRPM a larger ratio slows RPM growth slightly.
	/// </summary>
	public float [] gear_ratio=new float[]{0.5f,0.2f,0.4f,0.5f};

	public float spin_angle=0f;
	public float spin_angle_compensate=0f;
	public float spin_angle_rate=0f;
	
	float [][] wheel_angle_total_y;
	float [][] wheel_angle_total_last_y;
	float [][] wheel_angle_change_y;
	Vector3 [][] wheel_add;

	float rad;
	
	float front_wheel_angle;

	float temp_increase;
	
	float tire_condition_change;
	
	public float wheel_size_angle_amt=0f;
	
	public float wheel_size_up_amt=0f;
	
	MeshCollider mc0;
	MeshFilter mf;
	
	Vector3 [][] wheel_pos;
	
	public bool doing_nitrous;
	
	/// <summary>
	/// Accumulated rolling angle per axle and wheel, with room for three axles.
	/// </summary>
	float [][] wheel_rotation=new float [][]{new float[2],new float[2],new float[2]};
	
	public float nitrous_amount=1f;
	
	bool tire_smoke_do_loop;
	bool tire_smoke_looping;

	public bool do_z_shake=true;

	public bool tires_failed=false;

	public bool shift;

	public bool started;
	
	float wheel_size=0f;
	
	float wheel_size_angle_impact=0f;
	
	/// <summary>
	/// Vertical nose bounce for rail cars: releasePedals kicks the rate to 0.07, and FixedUpdate
	/// integrates it and lets it settle.
	/// </summary>
	float y_bounce_rate=0;
	float y_bounce_pos=0;
	
	public int clutch_release=-1;
	
	public bool control_enabled=true;
	
	/// <summary>
	/// Per-light countdowns that updateCrashSpark uses to flicker the two lights during a crash.
	/// </summary>
	float [] light_flicker_delay={0.2f,0.3f};
	
	Vector3 [] chute_pos={new Vector3(0f,0f,0f),new Vector3(0f,0f,0f)};
	
	bool chute_first=true;
	
	/// <summary>
	/// Seconds of crash animation before the wreck counts as stopped even if still moving.
	/// </summary>
	public float crash_timer=7f;

	/// <summary>
	/// Power factor from engine temperature, set in updatePower.
	/// </summary>
	private float hp_temp_mult=1f;
	
	/// <summary>
	/// Seconds until the next scrape sound may play; it starts negative so the first scrape plays
	/// at once.
	/// </summary>
	public float scrape_wait=-1;
	
	/// <summary>
	/// Seconds between burning sounds while crashed.
	/// </summary>
	public float burning_wait=3.4f;
	
	/// <summary>
	/// Seconds until the next crash smoke puff.
	/// </summary>
	public float smoke_add_wait=0.2f;

	/// <summary>
	/// Loads the six engine clips from columns 0 to 5 of this car's sound-type row, plus the shared
	/// alcohol, explosion, crash, scrape and burning clips.
	/// </summary>
	void LoadAudio(int t) {
		anfo=Resources.Load("Audio/"+DLib.dr_audio_clip_string[DLib.d_sound_type[d_type][m_type]][0]) as AudioClip;
		anfobg=Resources.Load("Audio/"+DLib.dr_audio_clip_string[DLib.d_sound_type[d_type][m_type]][1]) as AudioClip;
		afostart=Resources.Load("Audio/"+DLib.dr_audio_clip_string[DLib.d_sound_type[d_type][m_type]][2]) as AudioClip;
		AfoClip=Resources.Load("Audio/"+DLib.dr_audio_clip_string[DLib.d_sound_type[d_type][m_type]][3]) as AudioClip;
		doppler=Resources.Load("Audio/"+DLib.dr_audio_clip_string[DLib.d_sound_type[d_type][m_type]][4]) as AudioClip;
		stop=Resources.Load("Audio/"+DLib.dr_audio_clip_string[DLib.d_sound_type[d_type][m_type]][5]) as AudioClip;
		alcohol=Resources.Load("Audio/alcohol") as AudioClip;
		explode=Resources.Load("Audio/explode") as AudioClip;
		for(int i=0;i<3;i++) {
			crash[i]=Resources.Load("Audio/"+crash_audio_string[i]) as AudioClip;
		}
		scrape=Resources.Load("Audio/scrape") as AudioClip;
		burning=Resources.Load("Audio/burning") as AudioClip;
	}

	/// <summary>
	/// Dyno version of the launch firing sound: each time afo_timer passes afo_wait it plays one
	/// clip and resets the timer with a new random wait.
	/// </summary>
	public void presentSoundDyno() {
		if(afo_timer>afo_wait) {
			purpose=play;
			if(do_nitrous) {
				toPlay=SOUND_AFONITROUS;
				afo_wait=DLib.fo_delay[DLib.d_sound_type[d_type][m_type]]*0.9f;
			} else {
				// Pitch rises with dyno RPM: 60 gives 0.8 + 0.2 = 1.0, and active nitrous adds
				// 0.1.
				pitch=0.8f+DynoRpm/300f;
				if(doing_nitrous) {
					pitch+=0.1f;
				}
				toPlay=SOUND_AFO;
				// The wait is the clip delay minus 0 to 39%, so each gap falls between 61% and
				// 100% of the table value.
				afo_wait=DLib.fo_delay[DLib.d_sound_type[d_type][m_type]]-DLib.fo_delay[DLib.d_sound_type[d_type][m_type]]*(Random.Range(0,40)/100f);
			}
			audio.volume=1f;
			distance_for_volume=1f;
			playSound();
			afo_timer=0f;
		} else {
			afo_timer+=Time.deltaTime;
		}
	}

	/// <summary>
	/// Picks the engine sound for this step from the car's phase: idle, revving with the clutch out
	/// or after the burnout, the launch start clip once, then repeated firing clips. Exceptions are
	/// swallowed.
	/// </summary>
	public void presentSound() {
		try {
			if(!played_doppler && !exploded) {
				if(do_idle) {
					// idle_hold delays the first idle clip by up to a second after reset.
					if(idle_hold>0f) {
						idle_hold-=Time.deltaTime;
					} else if(jet) {
						if(alcohol_pop_timer>alcohol_pop) {
							purpose=play;
							toPlay=SOUND_ANFO;
							playSound();
							idle_rate=1f;
							idle_hold=0f;
							alcohol_pop=DLib.idle_clip_delay[DLib.d_sound_type[d_type][m_type]];
							alcohol_pop_timer=0f;
							gas_rate=1f;
						} else {
							alcohol_pop_timer+=Time.deltaTime;
						}
					} else {
						if(alcohol_bg_timer>alcohol_bg) {
							purpose=play;
							toPlay=SOUND_ANFOBG;
							playSound();
							// The background idle repeats at the table delay plus 0 to 0.119
							// seconds.
							alcohol_bg=DLib.idle_clip_delay[DLib.d_sound_type[d_type][m_type]]+Random.Range(0,120)/1000f;
							alcohol_bg_timer=0f;
							// For bikes each idle beat sets pitch (ang_pos.x) to a random 0 to
							// 0.98.
							if(moto) {
								ang_pos.x=Random.Range(0,99)/100f;
							}
						} else {
							alcohol_bg_timer+=Time.deltaTime;
						}
						if(do_idle_bg) {
							if(alcohol_pop_timer>alcohol_pop) {
								purpose=play;
								toPlay=SOUND_ANFO;
								playSound();
								idle_rate=1f;
								// Pops speed up with RPM: at EngineRpm 3 the next pop comes after
								// 0.6 − 0.05 = 0.55 s.
								alcohol_pop=0.6f-EngineRpm/60f;
								alcohol_pop_timer=0f;
								gas_rate=1f;
							} else {
								alcohol_pop_timer+=Time.deltaTime;
							}
						}
					}
				} else if(clutch_amt==0f || burnout_done && !dr_at_line) {
					if(EngineRpm>40f) {
						rate=2.25f;
					} else {
						rate*=0.05625f;
					}
					if(rate<0.19f) {
						rate=0.17f+Random.Range(0,10)*0.02f;
					} else if(rate>2f) {
						rate=1.8f+Random.Range(0,10)*0.02f;
					}
					if(jet && rate>1.65f) {
						rate=1.65f;
						engine_sound_rate=2.4f;
					}
					// The value of rate that reaches gas_rate is the absolute EngineRpm set here.
					if(EngineRpm<0f) {
						rate=EngineRpm*-1f;
					} else {
						rate=EngineRpm;
					}
					// Counts physics steps, not seconds. After a clip, engine_sound_rate becomes
					// (100 − RPM) / 20, so RPM 60 waits 2 steps and RPM 20 waits 4.
					if(engine_sound_hold<engine_sound_rate) {
						engine_sound_hold++;
					} else {
						gas_rate=rate;
						purpose=play;
						toPlay=SOUND_ANFOBG;
						playSound();
						engine_sound_rate=(100f-EngineRpm)/20f;
						engine_sound_hold=0f;
					}
				} else if(!did_afo_start) {
					did_afo_start=true;
					purpose=play;
					toPlay=SOUND_AFOSTART;
					playSound();
					afo_timer=0f;
					afo_wait=0.1f;
				} else if(afo_timer>afo_wait) {
					purpose=play;
					if(do_nitrous) {
						toPlay=SOUND_AFONITROUS;
						afo_wait=DLib.fo_delay[DLib.d_sound_type[d_type][m_type]]*0.9f;
					} else {
						pitch=0.8f+EngineRpm/300f;
						if(doing_nitrous) {
							pitch+=0.1f;
						}
						toPlay=SOUND_AFO;
						afo_wait=DLib.fo_delay[DLib.d_sound_type[d_type][m_type]]-DLib.fo_delay[DLib.d_sound_type[d_type][m_type]]*(Random.Range(0,40)/100f);
					}
					lvol=1f;
					rvol=1f;
					playSound();
					afo_timer=0f;
					gas_rate=1f;
					// Jets layer the alcohol clip at 0.3 volume every few steps, with the wait
					// (100 − 2 × RPM) / 20 giving 2 steps at RPM 30.
					if(jet) {
						if(rate<0.19f) {
							rate=0.17f+Random.Range(0,10)*0.02f;
						} else if(rate>2f) {
							rate=1.8f+Random.Range(0,10)*0.02f;
						}
						engine_sound_rate=(100f-EngineRpm*2f)/20f;
						if(rate>1.65f) {
							rate=1.65f;
							engine_sound_rate=2.4f;
						}
						if(engine_sound_hold<engine_sound_rate) {
							engine_sound_hold++;
						} else {
							gas_rate=rate;
							lvol=0.3f;
							rvol=0.3f;
							purpose=play;
							toPlay=SOUND_ALCOHOL;
							playSound();
							engine_sound_hold=0f;
						}
					}
				} else {
					afo_timer+=Time.deltaTime;
				}
			}
		} catch {
		}
	}

	/// <summary>
	/// Plays the clip picked by toPlay when purpose is 0. The player's car is centered at full
	/// volume and only clips 2 and 3 set its pitch; other cars are panned by lane and scaled by
	/// distance_for_volume.
	/// </summary>
	public void playSound() {
		if(me) {
			audio.panStereo=0f;
			audio.volume=1f;
			if(purpose==0) {
				if(toPlay==0) {
					audio.PlayOneShot(anfobg);
				} else if(toPlay==1) {
					audio.PlayOneShot(anfo);
				} else if(toPlay==2) {
					audio.pitch=pitch;
					audio.PlayOneShot(afostart);
				} else if(toPlay==3) {
					audio.pitch=pitch;
					audio.PlayOneShot(AfoClip);
				} else if(toPlay==4) {
					audio.PlayOneShot(AfoClip);
				} else if(toPlay==5) {
					audio.PlayOneShot(doppler);
				} else if(toPlay==6) {
					audio.PlayOneShot(stop);
				} else if(toPlay==7) {
					audio.PlayOneShot(alcohol);
				}
			}
		} else {
			// Lane 1 plays fully left and lane 0 fully right.
			if(lane==1) {
				audio.panStereo=-1f;
			} else {
				audio.panStereo=1f;
			}
			audio.volume=distance_for_volume;
			// This simplifies to 0.5 + 0.5 × distance_for_volume: a distance value of 1 gives
			// pitch 1.0 and 0.2 gives 0.6.
			pitch=1f-(1f-distance_for_volume*0.5f)+0.5f;
			if(pitch<0.3f) {
				pitch=0.3f;
			}
			audio.pitch=pitch;
			if(purpose==0) {
				if(toPlay==0) {
					audio.PlayOneShot(anfobg);
				} else if(toPlay==1) {
					audio.PlayOneShot(anfo);
				} else if(toPlay==2) {
					audio.PlayOneShot(afostart);
				} else if(toPlay==3) {
					audio.PlayOneShot(AfoClip);
				} else if(toPlay==4) {
					audio.PlayOneShot(AfoClip);
				} else if(toPlay==5) {
					audio.PlayOneShot(doppler);
				} else if(toPlay==6) {
					audio.PlayOneShot(stop);
				} else if(toPlay==7) {
					audio.PlayOneShot(alcohol);
				}
			}
		}
	}

	/// <summary>
	/// Runs one physics step: the local simulation, the networked copy, or the crash animation,
	/// depending on net_drs and the collider's crash flag.
	/// </summary>
	public void FixedUpdate() {
		if(Time.timeScale==1f) {
			// With a 0.02 s fixed step this gives 0.02 / 0.016 = 1.25; when time is scaled the
			// factor stays at 1.
			delta_fix=Time.deltaTime/delta_target;
		} else {
			delta_fix=1f;
		}
		if(!net_drs) {
			// A crash after the finish still takes this branch, and the inner check skips
			// everything, so no crash effects play after crossing the finish.
			if(!Collider.crashed || crossed_finish) {
				if(!Collider.crashed) {
					if(running) {
						if(crossed_finish) {
							add_tire_smoke=false;
						}
						if(loaded) {
							updateMove();
							if(crossed_finish) {
								ang_pos.y=0f;
								Velocity.x=0f;
							} else if(gear>0 || started || Velocity.y!=0f || pos.y!=0f) {
								if(Velocity.y!=0f || pos.y!=0f) {
									// Gravity of 2 per second takes speed off each step, and the
									// speed is then added to pos.y.
									Velocity.y-=2f*Time.deltaTime;
									pos.y+=Velocity.y;
									if(pos.y<=0f) {
										pos.y=0f;
										movement_radius*=1.001f;
										// Landing faster than 0.02 bounces back at 94% of the
										// speed; slower landings stop dead.
										if(Velocity.y<-0.02f) {
											Velocity.y*=-0.94f;
										} else {
											pos.y=0f;
											Velocity.y=0f;
										}
										// Landing while rolled turns the car in proportion to roll
										// and pedal pressure and reverses the roll rate.
										if(ang_pos.z!=0f) {
											AngularVelocity.y+=ang_pos.z/300f*(accel_amt*clutch_amt)*0.5f;
											AngularVelocity.z*=-1f;
										}
									}
								} else {
									AngularVelocity.y=0f;
								}
							}
							// Speed only builds with the tires on the ground. Drive left after
							// spin is divided by 50 before the burnout is done and by 25 after; a
							// jet divides its whole force by 100.
							if(pos.y<=0.01f) {
								if(jet) {
									movement_radius+=force/100f*delta_fix*(1f-ang_pos.x*-0.00005f);
								} else if(!burnout_done) {
									movement_radius+=(force-spin_amt)/50f*delta_fix*(1f-ang_pos.x*-0.00005f);
								} else {
									movement_radius+=(force-spin_amt)/25f*delta_fix*(1f-ang_pos.x*-0.00005f);
								}
							} else if(movement_radius!=0f) {
								movement_radius*=0.98f;
							}
							// Nose-up pitch is negative, so this scales speed by 1 + 0.005 ×
							// ang_pos.x: a 20 degree wheelie keeps 0.9 of the speed each step.
							movement_radius*=1f-ang_pos.x*-0.005f;
							// While the tires spin, the next pair of skid pieces is put under the
							// rear wheels, pulled back by 0.8 of the step and stretched along z by
							// speed.
							if(spin_amt>0f) {
								skid[0][next_skid_piece].SetActive(true);
								skid[1][next_skid_piece].SetActive(true);
								sp0=skid_mr[0][next_skid_piece].transform.position;
								sp1=skid_mr[1][next_skid_piece].transform.position;
								sp0.x=wheel[0][0].transform.position.x;
								sp1.x=wheel[0][1].transform.position.x;
								sp0.z=wheel[0][0].transform.position.z-Velocity.z*0.8f;
								sp1.z=wheel[0][1].transform.position.z-Velocity.z*0.8f;
								skid[0][next_skid_piece].transform.position=sp0;
								skid[1][next_skid_piece].transform.position=sp1;
								skid[0][next_skid_piece].transform.localScale=new Vector3(wheel[0][0].transform.localScale.x,1f,1f+Velocity.z*6.6f);
								skid[1][next_skid_piece].transform.localScale=new Vector3(wheel[0][1].transform.localScale.x,1f,1f+Velocity.z*6.6f);
								next_skid_piece++;
								if(next_skid_piece>=skid[0].Length) {
									next_skid_piece=0;
								}
								add_tire_smoke=true;
							}
							updateAngle();
							// Spin-induced angle fades in proportion to speed; at the line it is
							// clamped so it cannot cross zero.
							if(!dr_at_line) {
								if(spin_amt>0f) {
									spin_angle-=spin_angle*movement_radius;
								} else if(spin_amt<0f) {
									spin_angle+=spin_angle*movement_radius;
								}
							} else if(spin_amt>0f) {
								spin_angle-=spin_angle*movement_radius;
								if(spin_angle<0f) {
									spin_angle=0f;
								}
							} else if(spin_amt<0f) {
								spin_angle+=spin_angle*movement_radius;
								if(spin_angle>0f) {
									spin_angle=0f;
								}
							}
							ang_pos.y+=spin_angle*movement_radius;
							// With steering on, the lateral offset is pulled 4% per step back
							// toward the lane (at the line only while moving) and steering input
							// turns the car. With steering off, offset, yaw and compensation all
							// decay by 10%.
							if(me) {
								if(steering) {
									if(dr_at_line) {
										if(movement_radius!=0f) {
											pos.x*=0.96f;
										}
									} else {
										pos.x*=0.96f;
									}
									ang_pos.y+=steered*3f*movement_radius;
								} else {
									pos.x*=0.9f;
									spin_angle_compensate*=0.9f;
									ang_pos.y*=0.9f;
								}
							}
							// Yaw splits the step: at 2 degrees and radius 0.5, Velocity.x = sin ×
							// 0.5 ≈ 0.017 and Velocity.z ≈ 0.4997.
							rad=Mathf.Deg2Rad*ang_pos.y;
							// Shifts the body sideways for spin: spin_angle 10 gives Deg2Rad
							// 0.1745, atan ≈ 0.1728, times the car length.
							spin_angle_compensate=Mathf.Atan(Mathf.Deg2Rad*spin_angle)*DLib.length[d_type];
							Velocity.x=Mathf.Sin(rad)*movement_radius;
							Velocity.z=Mathf.Cos(rad)*movement_radius;
							pos.x+=Velocity.x;
							pos.z+=Velocity.z;
							// Rail cars bounce the nose with their own gravity of 0.5 per second
							// and 85% rebound, which stops at the line or once the rebound is
							// tiny.
							if(DLib.is_rail[d_type]) {
								if(y_bounce_rate!=0f || y_bounce_pos!=0f) {
									y_bounce_pos+=y_bounce_rate;
									y_bounce_rate+=-0.5f*Time.deltaTime;
									if(y_bounce_pos<=0f) {
										if(y_bounce_rate<-0.001f && !dr_at_line) {
											y_bounce_rate*=-0.85f;
											y_bounce_pos=0f;
										} else {
											y_bounce_rate=0f;
											y_bounce_pos=0f;
										}
									}
								}
							}
							// Lane center, spin compensation and the raise from tire growth are
							// added on top of the simulated position.
							DragsterObject.transform.position=new Vector3(pos.x+center+spin_angle_compensate,pos.y+wheel_size_up_amt,pos.z);
							if(!jet) {
								updateTireSmoke(wheel[0][0].transform.position,wheel[0][1].transform.position);
							} else {
								updateJetSmoke();
							}
							// The rear tires grow 0.01 per step toward the average of speed and
							// spin, up to about 0.15, and shrink 0.01 per step otherwise.
							if((Velocity.z+spin_amt)/2f>wheel_size) {
								if(wheel_size<0.15f) {
									wheel_size+=0.01f;
								}
							} else if(wheel_size>0f) {
								wheel_size-=0.01f;
							}
							updateWheels();
							// Header engines use updateFlame and stack engines updateStack; jets
							// only flicker the lights at pedal pressure plus noise.
							if(!jet) {
								if(DLib.motor_type[d_type]==0) {
									updateFlame();
								} else if(DLib.motor_type[d_type]==1) {
									updateStack();
								}
							} else {
								for(int i=0;i<2;i++) {
									flame_light[i].transform.position=engineflame_ps_go[0][0].transform.position;
									l[i].intensity=accel_amt*clutch_amt+Random.value;
								}
							}
							if(sound) {
								presentSound();
							}
						}
					}
					if(chute_opened) {
						if(chute_first) {
							chute_first=false;
							chute[0].SetActive(true);
							chute[1].SetActive(true);
							chute[0].transform.position=DragsterObject.transform.position;
							chute[1].transform.position=DragsterObject.transform.position;
						}
						// Starting from 0.1, nine steps of ×1.4 take the scale past 1.5, to about
						// 2.07.
						if(chute_scale.x<1.5f) {
							chute_scale.x*=1.4f;
							chute_scale.y*=1.4f;
							chute_scale.z*=1.4f;
							chute[0].transform.localScale=chute_scale;
							chute[1].transform.localScale=chute_scale;
						}
						// At speed the chutes are re-thrown 3 units behind the car, with random
						// sideways and upward jitter and a twist that grow with speed.
						if(Velocity.z>=0.1f) {
							if(chute[0].transform.position.z<=DragsterObject.transform.position.z-3f) {
								chute_pos[0]=DragsterObject.transform.position;
								chute_pos[1]=DragsterObject.transform.position;
								chute_pos[0].x+=0.35f+(Random.value-0.5f)*(Velocity.z*0.4f);
								chute_pos[1].x+=-0.35f+(Random.value-0.5f)*(Velocity.z*0.4f);
								chute_pos[0].y+=(Random.value+0.6f)*(Velocity.z*0.4f);
								chute_pos[1].y+=(Random.value+0.6f)*(Velocity.z*0.4f);
								chute_pos[0].z-=3f;
								chute_pos[1].z-=3f;
								chute[0].transform.position=chute_pos[0];
								chute[1].transform.position=chute_pos[1];
								chute[0].transform.Rotate(new Vector3(0f,0f,(Random.Range(0,30)-15)*Velocity.z));
								chute[1].transform.Rotate(new Vector3(0f,0f,(Random.Range(0,30)-15)*Velocity.z));
							}
						}
						// Below 0.01 the chutes lie flat on the track; between 0.01 and 0.1 they
						// flatten by 6% per step and sink.
						if(Velocity.z<0.01f) {
							chute_pos[0]=DragsterObject.transform.position;
							chute_pos[1]=DragsterObject.transform.position;
							chute_pos[0].x-=0.35f;
							chute_pos[1].x+=0.35f;
							chute_pos[0].y=0.01f;
							chute_pos[1].y=0.01f;
							chute_scale.y=0.01f;
							chute_pos[0].z-=3f;
							chute_pos[1].z-=3f;
							chute[0].transform.localScale=chute_scale;
							chute[1].transform.localScale=chute_scale;
							chute[0].transform.position=chute_pos[0];
							chute[1].transform.position=chute_pos[1];
							chute[0].transform.rotation=Quaternion.Euler(new Vector3(0f,0f,0f));
							chute[1].transform.rotation=Quaternion.Euler(new Vector3(0f,0f,0f));
						} else if(Velocity.z<0.1f) {
							chute_pos[0]=DragsterObject.transform.position;
							chute_pos[1]=DragsterObject.transform.position;
							chute_pos[0].x-=0.35f;
							chute_pos[1].x+=0.35f;
							chute_pos[0].y-=0.001f;
							chute_pos[1].y-=0.001f;
							chute_scale.y*=0.94f;
							chute_pos[0].z-=3f;
							chute_pos[1].z-=3f;
							chute[0].transform.localScale=chute_scale;
							chute[1].transform.localScale=chute_scale;
							chute[0].transform.position=chute_pos[0];
							chute[1].transform.position=chute_pos[1];
							chute[0].transform.rotation=Quaternion.Euler(new Vector3(0f,0f,0f));
							chute[1].transform.rotation=Quaternion.Euler(new Vector3(0f,0f,0f));
						}
					}
				}
			} else if(!crashed) {
				SetCrashed();
				run_crash=true;
			} else if(run_crash) {
				l[0].transform.parent=DragsterObject.transform;
				l[1].transform.parent=DragsterObject.transform;
				l[0].intensity=Random.Range(0,20);
				l[1].intensity=Random.Range(0,20);
				if(Collider.hit_track) {
					// While the wreck touches the track, a smoke puff is flagged at random gaps of
					// up to 0.1 seconds.
					if(smoke_add_wait>0f) {
						smoke_add_wait-=Time.deltaTime;
					} else {
						add_tire_smoke=true;
						smoke_add_wait=Random.value/10f;
					}
					if(!hit_track_done) {
						exp_ps.Clear();
						exp_ps.Stop();
						exp_ps_go.transform.position=DragsterObject.transform.position;
						exp_ps.Play();
						hit_track_done=true;
						if(sound) {
							int crash_index=Random.Range(0,3);
							print("to play = "+crash_index);
							audio.PlayOneShot(crash[crash_index]);
						}
					} else if(d_rb.velocity.z>0.01f || d_rb.velocity.z<-0.01f || d_rb.velocity.x>0.01f || d_rb.velocity.x<-0.01f) {
						if(Collider.on_track) {
							if(scrape_wait<0f) {
								scrape_wait=0.35f;
								if(sound) {
									audio.PlayOneShot(scrape);
								}
							} else {
								scrape_wait-=Time.deltaTime;
							}
						}
					}
				} else {
					hit_track_done=false;
				}
				burning_wait-=Time.deltaTime;
				if(burning_wait<=0f) {
					if(sound) {
						audio.PlayOneShot(burning);
					}
					burning_wait=3.4f;
				}
				// Once the wreck stands still or crash_timer runs out, the crash particles restart
				// whenever they have stopped.
				if(d_rb.velocity.x==0f && d_rb.velocity.y==0f && d_rb.velocity.z==0f || crash_timer<=0f) {
					stopped_after_crash=true;
					if(crash_ps.isStopped) {
						exp_ps.Stop();
						crash_ps.Clear();
						crash_ps.Play();
						crash_ps_go.transform.position=DragsterObject.transform.position;
					}
				} else {
					crash_timer-=Time.deltaTime;
				}
				// Both spark origins sit on the car with a random z of up to 1 unit forward.
				updateCrashSpark(new Vector3(DragsterObject.transform.localPosition.x,DragsterObject.transform.localPosition.y,DragsterObject.transform.localPosition.z+Random.value),new Vector3(DragsterObject.transform.localPosition.x,DragsterObject.transform.localPosition.y,DragsterObject.transform.localPosition.z+Random.value));
			}
		} else if(!Collider.crashed) {
			try {
				// At the line z builds up by the delta in field 8; elsewhere field 4 is the
				// absolute z.
				if(dr_at_line) {
					pos.z+=float.Parse(net_string[8]);
				} else {
					pos.z=float.Parse(net_string[4]);
				}
				pos.x=float.Parse(net_string[2]);
				pos.y=float.Parse(net_string[3]);
				ang_pos.x=float.Parse(net_string[5]);
				ang_pos.y=float.Parse(net_string[6]);
				ang_pos.z=float.Parse(net_string[7]);
				spin_angle=float.Parse(net_string[11]);
				spin_angle_compensate=float.Parse(net_string[12]);
				wheel_size_up_amt=float.Parse(net_string[13]);
				center=float.Parse(net_string[14]);
				burnout_started=bool.Parse(net_string[15]);
				burnout_done=bool.Parse(net_string[16]);
				dr_at_line=bool.Parse(net_string[17]);
				moving_to_line=bool.Parse(net_string[18]);
				Collider.crashed=bool.Parse(net_string[19]);
				foulStart=bool.Parse(net_string[20]);
				crossed_finish=bool.Parse(net_string[21]);
				ElapsedTime=float.Parse(net_string[22]);
				et_display=net_string[23];
				speed_display=net_string[24];
				time=float.Parse(net_string[25]);
				// At the line the shown z only follows the remote value when it moves forward,
				// otherwise the accumulated pos.z is used.
				if(float.Parse(net_string[4])>DragsterObject.transform.position.z || !dr_at_line) {
					DragsterObject.transform.position=new Vector3(float.Parse(net_string[2]),float.Parse(net_string[3]),float.Parse(net_string[4]));
				} else {
					DragsterObject.transform.position=new Vector3(float.Parse(net_string[2]),float.Parse(net_string[3]),pos.z);
				}
				DragsterObject.transform.rotation=Quaternion.Euler(new Vector3(ang_pos.x+wheel_size_angle_amt,ang_pos.y-spin_angle,ang_pos.z));
				updateWheels();
			} catch {
				if(started) {
					DragsterObject.transform.position=new Vector3(DragsterObject.transform.position.x,DragsterObject.transform.position.y,DragsterObject.transform.position.z+Velocity.z);
					updateWheels();
				}
			}
		} else if(!crashed) {
			SetCrashed();
			run_crash=true;
			crash_timer=7f;
		} else if(run_crash) {
			l[0].transform.parent=DragsterObject.transform;
			l[1].transform.parent=DragsterObject.transform;
			l[0].intensity=Random.Range(0,20);
			l[1].intensity=Random.Range(0,20);
			if(Collider.hit_track) {
				if(smoke_add_wait>0f) {
					smoke_add_wait-=Time.deltaTime;
				} else {
					add_tire_smoke=true;
					smoke_add_wait=Random.value/10f;
				}
				if(!hit_track_done) {
					hit_track_done=true;
					if(sound) {
						audio.PlayOneShot(crash[Random.Range(0,3)]);
					}
				} else if(d_rb.velocity.z>0.01f || d_rb.velocity.z<-0.01f || d_rb.velocity.x>0.01f || d_rb.velocity.x<-0.01f) {
					if(Collider.on_track) {
						if(scrape_wait<0f) {
							scrape_wait=0.35f;
							if(sound) {
								audio.PlayOneShot(scrape);
							}
						} else {
							scrape_wait-=Time.deltaTime;
						}
					}
				}
			} else {
				hit_track_done=false;
			}
			burning_wait-=Time.deltaTime;
			if(burning_wait<=0f) {
				if(sound) {
					audio.PlayOneShot(burning);
				}
				burning_wait=3.4f;
			}
			if(d_rb.velocity.x==0f && d_rb.velocity.y==0f && d_rb.velocity.z==0f || crash_timer<=0f) {
				stopped_after_crash=true;
				if(crash_ps.isStopped) {
					crash_ps.Clear();
					crash_ps.Play();
					crash_ps_go.transform.position=DragsterObject.transform.position;
				}
			} else {
				crash_timer-=Time.deltaTime;
			}
			updateCrashSpark(new Vector3(DragsterObject.transform.localPosition.x,DragsterObject.transform.localPosition.y,DragsterObject.transform.localPosition.z+Random.value),new Vector3(DragsterObject.transform.localPosition.x,DragsterObject.transform.localPosition.y,DragsterObject.transform.localPosition.z+Random.value));
		}
	}

	/// <summary>
	/// Switches the car from scripted motion to Unity physics: plays the explosion ahead of the
	/// car, builds the crash smoke emitter, frees the body, engine and wheels, throws them by
	/// speed, and cuts all engine input.
	/// </summary>
	public void SetCrashed() {
		exp_ps_go.transform.position=new Vector3(DragsterObject.transform.position.x,DragsterObject.transform.position.y,DragsterObject.transform.position.z+3f);
		exp_ps.Play();
		crash_ps_go=new GameObject();
		crash_ps_go.name="crash_particles";
		crash_ps=crash_ps_go.AddComponent<ParticleSystem>();
		crash_ps.transform.rotation=Quaternion.Euler(270f,0f,0f);
		crash_ps.Stop();
		// Very high start speed, limited by the limit-velocity curve, makes the smoke burst out
		// and then slow.
		crash_ps.startSpeed=1200f;
		crash_ps.startSize=0.2f;
		crash_ps.startLifetime=5f;
		flame_emission_rate.constantMax=10f;
		fix_cost=(int)(500f+(Random.value*15000f));
		Renderer crash_renderer=crash_ps.GetComponent<Renderer>();
		crash_renderer.sharedMaterial=Resources.Load("Materials/mobile_particle") as Material;
		ParticleSystem.EmissionModule crash_emission=crash_ps.emission;
		crash_emission.rate=flame_emission_rate;
		ParticleSystem.ShapeModule crash_shape=crash_ps.shape;
		crash_shape.enabled=true;
		crash_shape.angle=1f;
		crash_shape.radius=0.2f;
		ParticleSystem.SizeOverLifetimeModule crash_lifetime_size=crash_ps.sizeOverLifetime;
		crash_lifetime_size.enabled=true;
		crash_lifetime_size.size=crash_lifetime_size_minmax_curve;
		ParticleSystem.LimitVelocityOverLifetimeModule crash_velocity=crash_ps.limitVelocityOverLifetime;
		crash_velocity.enabled=true;
		crash_velocity.limit=crash_limit_velocity_lifetime_minmax_curve;
		ParticleSystem.ColorOverLifetimeModule crash_color=crash_ps.colorOverLifetime;
		crash_color.enabled=true;
		crash_color.color=crash_minmax_gradient;
		crashed=true;
		try {
			audio.PlayOneShot(explode);
		} catch {
		}
		// The trigger box becomes solid so the body can land on the track.
		d_bc[0].isTrigger=false;
		d_rb.isKinematic=false;
		e_rb.isKinematic=false;
		// When the tires failed, the engine stays parented to the body.
		if(!tires_failed) {
			engine.transform.parent=null;
		}
		// Wheels on axles 0 and 1 are released to physics.
		for(int i=0;i<2;i++) {
			for(int j=0;j<2;j++) {
				w_rb[i][j].isKinematic=false;
			}
		}
		d_rb.drag=0f;
		d_rb.mass=mass;
		// Forces scale with forward speed: at Velocity.z 0.5 the body gets 500 up, 500000 sideways
		// and 4500000 forward.
		d_rb.velocity=Velocity;
		d_rb.AddForce(Vector3.up*(1000f*Velocity.z));
		d_rb.AddForce(Vector3.right*(1000000f*Velocity.z));
		d_rb.AddForce(Vector3.forward*(9000000f*Velocity.z));
		e_rb.velocity=Velocity;
		e_rb.angularVelocity=AngularVelocity;
		e_rb.drag=1f;
		e_rb.mass=1500f;
		e_rb.AddForce(Vector3.up*(1000f*Velocity.z));
		e_rb.AddForce(Vector3.right*(1000000f*Velocity.z));
		e_rb.AddForce(Vector3.forward*(9000000f*Velocity.z));
		for(int i=0;i<2;i++) {
			for(int j=0;j<engineflame_ps_go[i].Length;j++) {
				engineflame_ps_go[i][j].SetActive(false);
			}
		}
		EngineRpm=0f;
		damage_on=false;
		temp=0f;
		// The pedals are released and locked so player input cannot restart the engine.
		releasePedals();
		disablePedals(20);
	}

	/// <summary>
	/// Places and spins every wheel from the body's position, yaw, pitch and tire growth, and
	/// records how much each wheel's yaw changed this step.
	/// </summary>
	public void updateWheels() {
		wheel_angle_total_y[0][0]=DLib.wheel_base_angle_y[d_type][0][0]+(ang_pos.y-spin_angle);
		wheel_angle_total_y[0][1]=DLib.wheel_base_angle_y[d_type][0][1]+(ang_pos.y-spin_angle);
		wheel_angle_total_y[1][0]=DLib.wheel_base_angle_y[d_type][1][0]+(ang_pos.y-spin_angle);
		wheel_angle_total_y[1][1]=DLib.wheel_base_angle_y[d_type][1][1]+(ang_pos.y-spin_angle);
		// This works out to scale.y × wheel_size / 4: y scale 1.2 at growth 0.15 lifts the body by
		// 0.045, and the tilt below is atan2 of that against the car length.
		wheel_size_up_amt=(DLib.wheel_scale[d_type][0].y/2f*(1f+wheel_size)-DLib.wheel_scale[d_type][0].y/2f)/2f;
		wheel_size_angle_amt=Mathf.Rad2Deg*Mathf.Atan2(wheel_size_up_amt,DLib.length[d_type]);
		for(int i=0;i<wheel.Length;i++) {
			for(int j=0;j<2;j++) {
				// Rear wheels orbit the body at their lateral offset x, turned by the base angle
				// plus yaw, and rise with tire growth.
				if(i==0) {
					rad=Mathf.Deg2Rad*(DLib.wheel_base_angle_y[d_type][i][j]+ang_pos.y);
					wheel_add[i][j].x=Mathf.Sin(rad)*DLib.wheel_offset[d_type][i][j].x;
					wheel_add[i][j].z=Mathf.Cos(rad)*DLib.wheel_offset[d_type][i][j].x;
					wheel_add[i][j].y=DLib.wheel_offset[d_type][i][j].y+wheel_size_up_amt;
				} else if(i==1) {
					rad=Mathf.Deg2Rad*wheel_angle_total_y[i][j];
					wheel_add[i][j].x=Mathf.Sin(rad)*DLib.wheel_offset[d_type][i][j].z;
					wheel_add[i][j].z=Mathf.Cos(rad)*DLib.wheel_offset[d_type][i][j].z;
					if(ang_pos.x>-2f) {
						rad=0f;
						wheel_add[i][j].y=DLib.wheel_offset[d_type][i][j].y;
					} else {
						rad=Mathf.Deg2Rad*(-ang_pos.x+2f);
						wheel_add[i][j].y=DLib.wheel_offset[d_type][i][j].y+Mathf.Sin(rad)*DLib.wheel_offset[d_type][i][j].z;
					}
				}
				wheel_pos[i][j]=new Vector3(DragsterObject.transform.position.x+wheel_add[i][j].x,wheel_add[i][j].y,DragsterObject.transform.position.z+wheel_add[i][j].z);
				wheel[i][j].transform.position=wheel_pos[i][j];
				// The change since last step is stored before the total becomes the new last
				// value.
				wheel_angle_change_y[i][j]=wheel_angle_total_y[i][j]-wheel_angle_total_last_y[i][j];
				wheel_angle_total_last_y[i][j]=wheel_angle_total_y[i][j];
			}
		}
		// Growing rear tires get narrower by wheel_size / 10 and taller by 1.5 × wheel_size.
		wheel[0][0].transform.localScale=new Vector3(DLib.wheel_scale[d_type][0].x-wheel_size/10f,DLib.wheel_scale[d_type][0].y+wheel_size*1.5f,DLib.wheel_scale[d_type][0].z+wheel_size*1.5f);
		wheel[0][1].transform.localScale=new Vector3(DLib.wheel_scale[d_type][0].x-wheel_size/10f,DLib.wheel_scale[d_type][0].y+wheel_size*1.5f,DLib.wheel_scale[d_type][0].z+wheel_size*1.5f);
		// Degrees per step are 360 × distance / (scale.y / 2 × π); the rear adds spin_amt × 100 so
		// slipping tires turn faster than the car moves.
		wheel_rotation[0][0]+=360f*((Velocity.z+spin_amt*100f)/(DLib.wheel_scale[d_type][0].y/2f*Mathf.PI));
		wheel_rotation[0][1]+=360f*((Velocity.z+spin_amt*100f)/(DLib.wheel_scale[d_type][0].y/2f*Mathf.PI));
		wheel_rotation[1][0]+=360f*(Velocity.z/(DLib.wheel_scale[d_type][1].y/2f*Mathf.PI));
		wheel_rotation[1][1]+=360f*(Velocity.z/(DLib.wheel_scale[d_type][1].y/2f*Mathf.PI));
		wheel[0][0].transform.rotation=Quaternion.Euler(wheel_rotation[0][0],ang_pos.y,0f);
		wheel[0][1].transform.rotation=Quaternion.Euler(wheel_rotation[0][1],ang_pos.y,0f);
		// Front wheels turn up to 60 degrees with the steering input.
		wheel[1][0].transform.rotation=Quaternion.Euler(wheel_rotation[1][0],ang_pos.y+steered*60f,0f);
		wheel[1][1].transform.rotation=Quaternion.Euler(wheel_rotation[1][1],ang_pos.y+steered*60f,0f);
		// A third axle copies the rear wheels' height and scale and spins with rear-wheel slip.
		if(wheel.Length>2) {
			wheel_angle_total_y[2][0]=DLib.wheel_base_angle_y[d_type][2][0]+(ang_pos.y-spin_angle);
			wheel_angle_total_y[2][1]=DLib.wheel_base_angle_y[d_type][2][1]+(ang_pos.y-spin_angle);
			for(int j=0;j<2;j++) {
				rad=Mathf.Deg2Rad*wheel_angle_total_y[2][j];
				wheel_add[2][j].x=Mathf.Sin(rad)*DLib.wheel_offset[d_type][2][j].z;
				wheel_add[2][j].z=Mathf.Cos(rad)*DLib.wheel_offset[d_type][2][j].z;
				if(ang_pos.x>-2f) {
					rad=0f;
				} else {
					rad=Mathf.Deg2Rad*(-ang_pos.x+2f);
				}
				wheel_add[2][j].y=wheel_add[0][j].y;
				wheel_pos[2][j]=DragsterObject.transform.position+wheel_add[2][j];
				wheel[2][j].transform.position=wheel_pos[2][j];
				wheel_angle_change_y[2][j]=wheel_angle_total_y[2][j]-wheel_angle_total_last_y[2][j];
				wheel_angle_total_last_y[2][j]=wheel_angle_total_y[2][j];
			}
			wheel_rotation[2][0]+=360f*((Velocity.z+spin_amt*100f)/(DLib.wheel_scale[d_type][2].y/2f*Mathf.PI));
			wheel_rotation[2][1]+=360f*((Velocity.z+spin_amt*100f)/(DLib.wheel_scale[d_type][2].y/2f*Mathf.PI));
			wheel[2][0].transform.rotation=Quaternion.Euler(wheel_rotation[2][0],ang_pos.y,0f);
			wheel[2][1].transform.rotation=Quaternion.Euler(wheel_rotation[2][1],ang_pos.y,0f);
			wheel[2][0].transform.localScale=wheel[0][0].transform.localScale;
			wheel[2][1].transform.localScale=wheel[0][1].transform.localScale;
		}
	}

	/// <summary>
	/// Moves pitch and roll one step and applies them to the body, with yaw minus spin_angle.
	/// Negative pitch is nose up.
	/// </summary>
	void updateAngle() {
		if(ang_pos.x!=0f || AngularVelocity.x!=0f) {
			// Gravity pushes pitch back down at 15 per second; hitting level bounces back at half
			// speed when the pitch rate is above 1, and stops it otherwise.
			AngularVelocity.x+=15f*Time.deltaTime;
			if(ang_pos.x>0f) {
				ang_pos.x=0f;
				if(AngularVelocity.x>1f) {
					AngularVelocity.x*=-0.5f;
				} else {
					AngularVelocity.x=0f;
				}
			} else if(part_bought[PLib.GP_BAR[0]][PLib.GP_BAR[1]]==1 && ang_pos.x<-10f && AngularVelocity.x<0f) {
				AngularVelocity.x*=-0.8f;
				Velocity.z*=0.999f;
			}
		}
		// Roll decays 20% per step and is held within ±4 with a half-speed bounce.
		if(ang_pos.z!=0f) {
			ang_pos.z*=0.8f;
		}
		if(AngularVelocity.z!=0f) {
			if(ang_pos.z>4f) {
				ang_pos.z=4f;
				AngularVelocity.z*=-0.5f;
			} else if(ang_pos.z<-4f) {
				ang_pos.z=-4f;
				AngularVelocity.z*=-0.5f;
			}
			AngularVelocity.z*=0.8f;
		}
		ang_pos.z+=AngularVelocity.z;
		ang_pos.x+=AngularVelocity.x;
		// Without z shake the body roll is not shown, though ang_pos.z still changes.
		if(do_z_shake) {
			DragsterObject.transform.rotation=Quaternion.Euler(new Vector3(ang_pos.x+wheel_size_angle_amt-y_bounce_pos,ang_pos.y-spin_angle,ang_pos.z));
		} else {
			DragsterObject.transform.rotation=Quaternion.Euler(new Vector3(ang_pos.x+wheel_size_angle_amt-y_bounce_pos,ang_pos.y-spin_angle,0f));
		}
	}

	/// <summary>
	/// Turns throttle, clutch and gear into engine RPM, heat, heat damage and the force for this
	/// step.
	/// </summary>
	void updatePower() {
		if(!gas) {
			flame_emission_rate.constantMax=10f;
			engineflame_ps_em[0][0].rate=flame_emission_rate;
			engineflame_ps_colm[0][0].color=jet_smoke_minmax_gradient;
			// Off the gas, RPM sinks 0.1% per step and is put back to 3 if it falls below 1.5;
			// heat also fades.
			if(EngineRpm<1.5f) {
				EngineRpm=3f;
			} else {
				EngineRpm*=0.999f;
			}
			if(temp>0f) {
				temp*=0.999f;
			}
		} else {
			if(ThrottlePosition>0f) {
				if(jet) {
					for(int i=0;i<engineflame_ps_go.Length;i++) {
						for(int j=0;j<engineflame_ps_go[i].Length;j++) {
							// The jet plume rate follows the accelerator, up to 340, and turns to
							// fire only when the clutch is engaged.
							flame_emission_rate.constantMax=accel_amt*340f;
							engineflame_ps_em[0][0].rate=flame_emission_rate;
						}
					}
					if(clutch_amt>0f) {
						engineflame_ps_colm[0][0].color=jet_fire_minmax_gradient;
					} else {
						engineflame_ps_colm[0][0].color=jet_smoke_minmax_gradient;
					}
				}
				// Heat rises toward a ceiling that scales with RPM: RPM 60 gives 90 and RPM 30
				// gives 45; above it heat drops 2% per step.
				if(temp<90f*(EngineRpm/60f)) {
					temp+=temp_rate+0.1f;
				} else {
					temp*=0.98f;
				}
				// Shifting only happens during the run. Automatic or AI cars shift when RPM
				// reaches 60 below top gear; a manual shift request beyond gear 2 is dropped,
				// otherwise it adds 10% to speed before the shift below.
				if(clutch_amt>0f && burnout_done) {
					if(gear<1) {
						gear=1;
					} else if(gear>shift_rpm.Length-1) {
						gear=shift_rpm.Length-1;
					}
					if(automatic || !me) {
						if(EngineRpm>=shift_rpm[gear] && gear<shift_rpm.Length-1) {
							shift=true;
							did_afo_start=false;
						}
					} else if(shift) {
						if(gear>shift_point.Length-1) {
							shift=false;
						} else {
							movement_radius*=1.1f;
						}
					}
				} else if(burnout_done) {
					gear=0;
				}
				// A shift halves RPM (0.53 with the transmission part) and kicks the car sideways.
				// With tire_temp 1, force 0.1, no differential and a random 0.5: 0.6 × 20 × 0.2 −
				// 10 × 0.1 = 1.4 degrees, with a random sign.
				if(shift) {
					shift=false;
					gear++;
					EngineRpm*=0.5f+transmission_part_benefit;
					spin_angle+=(Random.value+force)*((20f-diff_part_benefit)*(1.2f-tire_temp))-(10f-diff_part_benefit/2f)*((1.2f-tire_temp)/2f);
					if(Random.value>0.5f) {
						spin_angle*=-1f;
					}
				}
				// RPM grows by updateRPM only while the throttle is above it, and otherwise drifts
				// down 1% per step.
				if(ThrottlePosition>EngineRpm) {
					if(EngineRpm<1.5f) {
						EngineRpm=3f;
					} else {
						updateRPM();
					}
				} else if(EngineRpm<1.5f) {
					EngineRpm=3f;
				} else {
					EngineRpm*=0.99f;
				}
			} else if(ThrottlePosition<0f) {
				gear=-1;
				EngineRpm=-8.5f;
			} else {
				gear=0;
			}
			// Power is cut when cold or hot: temp 30 gives 1 − 0.2 × 15/45 ≈ 0.933, temp 80 gives
			// 1 − 0.2 × 5/15 ≈ 0.933, and full power lies between 45 and 75.
			if(temp<45f) {
				hp_temp_mult=1f-0.2f*((45f-temp)/45f);
			} else if(temp<75f) {
				hp_temp_mult=1f;
			} else if(temp<90f) {
				hp_temp_mult=1f-0.2f*((temp-75f)/15f);
			} else {
				hp_temp_mult=0.98f;
			}
			// From 75 degrees, outside practice, one part group loses condition each step, picked
			// by a random draw against priority thresholds of 0.25, 0.5 and 0.75 plus weights. At
			// temp 90 it loses 0.0025, so a full part lasts 400 steps; a group reaching 0 crashes
			// the car with a random swerve of up to 30 degrees.
			if(temp>=75f) {
				damage_on=true;
				if(!practice && gas) {
					damaged_part=Random.value;
					if(damaged_part<0.25f+damage_priority_weight[damage_priority[0]]) {
						damage_0++;
						part_condition[damage_priority[0]]-=0.0025f*((temp-75f)/15f);
						if(part_condition[damage_priority[0]]<=0f) {
							Collider.crashed=true;
							spin_angle+=60f*(Random.value-0.5f);
						}
					} else if(damaged_part<0.5f+damage_priority_weight[damage_priority[1]]) {
						damage_1++;
						part_condition[damage_priority[1]]-=0.0025f*((temp-75f)/15f);
						if(part_condition[damage_priority[1]]<=0f) {
							Collider.crashed=true;
							spin_angle+=60f*(Random.value-0.5f);
						}
					} else if(damaged_part<0.75f+damage_priority_weight[damage_priority[2]]) {
						damage_2++;
						part_condition[damage_priority[2]]-=0.0025f*((temp-75f)/15f);
						if(part_condition[damage_priority[2]]<=0f) {
							Collider.crashed=true;
							spin_angle+=60f*(Random.value-0.5f);
						}
					} else {
						damage_3++;
						part_condition[damage_priority[3]]-=0.0025f*((temp-75f)/15f);
						if(part_condition[damage_priority[3]]<=0f) {
							Collider.crashed=true;
							spin_angle+=60f*(Random.value-0.5f);
						}
					}
				}
			} else {
				damage_on=false;
			}
		}
		// Force scales with clutch, horsepower, heat factor and gear ratio, and is damped by mass.
		// Reverse skips the gear ratio and, with Horsepower at −2000, gives a negative force.
		updateHorsepower(EngineRpm);
		if(gear>=0) {
			force=clutch_amt*(Horsepower*hp_temp_mult*gear_ratio[gear]/50f)/(100f+mass/1000f);
		} else {
			force=clutch_amt*(Horsepower*hp_temp_mult/100f)/(100f+mass/1000f);
		}
		// Nitrous uses 0.01 per step for a flat 0.15 of extra force.
		if(doing_nitrous) {
			nitrous_amount-=0.01f;
			force+=0.15f;
			pitch=1.1f;
		}
	}

	/// <summary>
	/// In gear 1 (ratio 0.2) with the clutch fully in, RPM grows ×1.006 per step; with the clutch
	/// out it grows ×1.106.
	/// </summary>
	void updateRPM() {
		EngineRpm*=1f+(0.1f+(0.008f-gear_ratio[gear]/100f)-0.1f*clutch_amt);
	}

	/// <summary>
	/// Repairs one step: groups 0 to 3 gain 0.1 condition up to 1 and are saved, and 4 refills
	/// nitrous by 0.25. Returns false when nothing needed repair.
	/// </summary>
	public bool updateRepair(int p) {
		if(p<4) {
			if(part_condition[p]<1f) {
				part_condition[p]+=0.1f;
				if(part_condition[p]>1f) {
					part_condition[p]=1f;
				}
				PlayerPrefs.SetFloat("part_condition["+DragsterClass+"]["+DragsterIndex+"]["+p+"]",part_condition[p]);
				return true;
			}
		} else if(p==4 && nitrous_amount<1f) {
			nitrous_amount+=0.25f;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Looks up horsepower between hp_map samples. RPM 30 gives index 5, and with a rising table
	/// adds (30 − 5 × 5.54) × (hp_map[5] − hp_map[4]) / 11. Index 11 or above leaves Horsepower
	/// unchanged, and zero or negative RPM gives −2000.
	/// </summary>
	public void updateHorsepower(float rpm) {
		rpm_int=(int)(rpm/5.45f);
		if(rpm>0f) {
			if(rpm_int<11) {
				Horsepower=hp_map[rpm_int];
				if(rpm_int>0) {
					if(hp_map[rpm_int]-hp_map[rpm_int-1]>0f) {
						Horsepower+=(rpm-(int)(rpm/5.54f)*5.54f)*((hp_map[rpm_int]-hp_map[rpm_int-1])/11f);
					} else {
						// On a falling section the drop to the previous sample is added back
						// before the interpolated step.
						Horsepower+=hp_map[rpm_int-1]-hp_map[rpm_int]+(rpm-(int)(rpm/5.54f)*5.54f)*((hp_map[rpm_int]-hp_map[rpm_int-1])/11f);
					}
				} else {
					Horsepower+=(rpm-(int)(rpm/5.54f)*5.54f)*(hp_map[1]/5.54f);
				}
			}
		} else {
			Horsepower=-2000f;
		}
	}

	/// <summary>
	/// A simpler power model: RPM grows ×1.1 toward the throttle and falls ×0.95, and force is
	/// clutch × RPM / 100.
	/// </summary>
	void updatePowerOld() {
		if(!gas) {
			if(EngineRpm<1.5f) {
				EngineRpm=3f;
			} else {
				EngineRpm*=0.99f;
			}
		} else if(ThrottlePosition>0f) {
			gear=1;
			if(ThrottlePosition>EngineRpm) {
				if(EngineRpm<1.5f) {
					EngineRpm=3f;
				} else {
					EngineRpm=EngineRpm*1.1f;
				}
			} else if(EngineRpm<1.5f) {
				EngineRpm=3f;
			} else {
				EngineRpm*=0.95f;
			}
		} else if(ThrottlePosition<0f) {
			gear=-1;
			EngineRpm=-8.5f;
		} else {
			gear=0;
		}
		force=clutch_amt*EngineRpm/100f;
	}

	/// <summary>
	/// Runs updatePower, then decays released pedals, works out wheel spin and tire heat, and wears
	/// the tires.
	/// </summary>
	void updateMove() {
		updatePower();
		if(!gas) {
			if(ThrottlePosition!=0f) {
				// A released throttle drops by 90% per step and snaps to 0 below 0.1; the
				// accelerator fades 10% per step.
				ThrottlePosition*=0.1f;
				if(ThrottlePosition<0.1f) {
					ThrottlePosition=0f;
				}
			}
			if(accel_amt!=0f) {
				accel_amt*=0.9f;
				if(accel_amt<0.01f) {
					accel_amt=0f;
				}
			}
		}
		// A released clutch fades 5% per step, and with no clutch the car coasts at 1% speed loss
		// per step.
		if(!clutch && clutch_amt>0f) {
			clutch_amt*=0.95f;
			if(clutch_amt<0.01f) {
				clutch_amt=0f;
			}
		}
		if(clutch_amt==0f && movement_radius!=0f) {
			movement_radius*=0.99f;
		}
		if(gear>-1) {
			if(!jet) {
				// Before the burnout, spin is force not turned into speed, with a small minimum
				// while both pedals are pressed. After it, force 0.3 at tire_temp 1 and radius 0.5
				// gives 0.3 × 0.8 − 0.05 = 0.19.
				if(!burnout_done) {
					spin_amt=force*(0.99f-tire_temp*0.01f)-movement_radius;
					spin_angle+=ang_pos.z*0.01f*(accel_amt*clutch_amt)+spin_angle_rate;
					if(spin_amt<=0f) {
						spin_amt=0.01f*clutch_amt*accel_amt;
					}
				} else if(started) {
					spin_amt=force*(0.9f-tire_temp*0.1f)-movement_radius*0.1f;
					spin_angle+=ang_pos.z*0.01f*(accel_amt*clutch_amt)+spin_angle_rate;
					if(spin_amt<0f) {
						spin_amt=0f;
					}
				}
			} else {
				spin_amt=0f;
				spin_angle=0f;
			}
		} else if(gear==-1) {
			spin_amt=0f;
		}
		temp_increase=0f;
		tire_condition_change=0f;
		if(tire_temp<=1f) {
			if(gas) {
				// At the line tires heat slowly with pedal use and motor type; elsewhere heat
				// grows with spin over the tire's rate, and the growth shrinks as tire_temp nears
				// 1.05.
				if(dr_at_line) {
					temp_increase=1f+accel_amt*clutch_amt*(0.001f*(m_type+1));
				} else {
					temp_increase=1f+(1.05f-tire_temp)*(spin_amt/TLib.tire_temp_increase_rate[t_type]);
				}
				tire_temp*=temp_increase;
			}
			if(tire_temp>0.1f) {
				tire_temp*=0.9999f-TLib.tire_temp_decrease_rate[t_type];
			}
			// Above 0.95 tire heat wears the tires in proportion, up to the full damage rate at 1.
			if(tire_temp>0.95f && !practice) {
				tire_condition_change=TLib.tire_damage_rate[t_type]*(1f*((tire_temp-0.95f)/0.05f));
				tire_condition-=tire_condition_change;
				if(tire_condition<=0f) {
					tires_failed=true;
					Collider.crashed=true;
					stopped_after_crash=true;
				}
			}
			if(tire_temp>1f) {
				tire_temp=1f;
			}
		} else {
			tire_temp=1f;
		}
		// Spin wears the tires twice per step, once in proportion to spin and once by a flat
		// amount; failure only crashes a started car.
		if(spin_amt>0f && !practice) {
			tire_condition-=TLib.tire_wear_on_spin[t_type]*spin_amt;
			if(started && tire_condition<=0f) {
				tires_failed=true;
				Collider.crashed=true;
				stopped_after_crash=true;
			}
		}
		if(spin_amt>0f && !practice) {
			tire_condition-=TLib.tire_wear_on_spin[t_type];
		}
		if(tire_condition<0f) {
			tire_condition=0f;
		}
		if(spin_amt<0f) {
			spin_amt=0f;
		}
		if(pos.z<-1f && movement_radius<0f) {
			movement_radius=0f;
		}
	}

	/// <summary>
	/// Puts the car back at the origin with all motion, heat, pedal, chute, crash, burnout and
	/// sound state cleared, ready for another run on the same build.
	/// </summary>
	public void reset() {
		y_bounce_pos=0f;
		y_bounce_rate=0f;
		time=0f;
		tires_failed=false;
		temp=0.1f;
		tire_temp=0.1f;
		spin_amt=0f;
		damage_0=0;
		damage_1=0;
		damage_2=0;
		damage_3=0;
		doing_nitrous=false;
		started=false;
		// Only a crashed car has a crash particle object to remove.
		if(crashed) {
			DestroyImmediate(crash_ps_go);
			DestroyImmediate(crash_ps);
		}
		crashed=false;
		Collider.crashed=false;
		run_crash=false;
		chute_first=true;
		chute_opened=false;
		chute_scale=new Vector3(0.1f,0.1f,0.1f);
		chute[0].SetActive(false);
		chute[1].SetActive(false);
		stopped_after_crash=false;
		pos=new Vector3(0f,0f,0f);
		DragsterObject.transform.position=new Vector3(0f,0f,0f);
		burnout_started=false;
		burnout_time=2f;
		burnout_done=false;
		moving_to_line=false;
		dr_at_line=false;
		releasePedals();
		clutch_amt=0f;
		accel_amt=0f;
		force=0f;
		spin_amt=0f;
		control_enabled=true;
		crossed_finish=false;
		do_finish_stuff=true;
		moving_to_line=false;
		foulStart=false;
		steered=0f;
		movement_radius=0f;
		Velocity=new Vector3(0f,0f,0f);
		AngularVelocity=new Vector3(0f,0f,0f);
		ang_pos=new Vector3(0f,0f,0f);
		// Only the angle records for axles 0 and 1 are cleared.
		for(int i=0;i<2;i++) {
			for(int j=0;j<2;j++) {
				wheel_angle_change_y[i][j]=0f;
				wheel_angle_total_last_y[i][j]=0f;
				wheel_angle_total_y[i][j]=0f;
			}
		}
		burn_out_touched_up=false;
		do_nitrous=false;
		played_doppler=false;
		did_afo_start=false;
		exploded=false;
		idle_hold=1f;
		moto=false;
		alcohol_pop_timer=0f;
		alcohol_pop=1f;
		alcohol_bg_timer=0f;
		alcohol_bg=1f;
		do_idle=true;
		idle_rate=0f;
		gas_rate=0f;
		do_idle_bg=false;
		rate=0f;
		engine_sound_rate=0f;
		engine_sound_hold=0f;
		afo_timer=1f;
		afo_wait=0f;
	}

	/// <summary>
	/// Lets go of both pedals, returns to neutral and switches the sound back to idle; a jet plume
	/// turns to smoke.
	/// </summary>
	public void releasePedals() {
		if(jet) {
			flame_emission_rate.constantMax=10f;
			engineflame_ps_em[0][0].rate=flame_emission_rate;
			engineflame_ps_colm[0][0].color=jet_smoke_minmax_gradient;
		}
		// Both names then refer to the same arrays, so updateFlame's countdowns also change
		// flame_delay_start.
		flame_delay=flame_delay_start;
		accel_amt=0f;
		clutch_amt=0f;
		clutch_release=-1;
		// Lifting off the gas kicks the nose bounce used by rail cars, unless a bounce is already
		// running.
		if(gas && y_bounce_rate==0f) {
			y_bounce_rate=0.07f;
		}
		gas=false;
		clutch=false;
		gear=0;
		ThrottlePosition=0f;
		do_idle=true;
	}

	/// <summary>
	/// Only clears control_enabled; from is not read.
	/// </summary>
	public void disablePedals(int from) {
		control_enabled=false;
	}

	public void enablePedals(int from) {
		control_enabled=true;
	}

	/// <summary>
	/// Adds at most one smoke puff per call while add_tire_smoke is set: a coin flip picks the rear
	/// wheel, and tire_temp is the chance it appears, so cold tires rarely smoke.
	/// </summary>
	void updateTireSmoke(Vector3 position_a,Vector3 position_b) {
		if(add_tire_smoke) {
			tire_smokes_to_add=1;
			for(int i=0;i<tire_smokes_to_add;i++) {
				if(Random.value>=0.5f) {
					if(Random.value<tire_temp) {
						tire_smoke_ps_go[0][next_smoke_piece_l].SetActive(true);
						tire_smoke_ps_go[0][next_smoke_piece_l].transform.position=new Vector3(wheel[0][0].transform.position.x,0f,wheel[0][0].transform.position.z);
						// The emitter is stretched upward by speed: Velocity.z 0.2 makes it twice
						// as tall.
						tire_smoke_ps_go[0][next_smoke_piece_l].transform.localScale=new Vector3(1f,1f+Velocity.z*5f,1f);
						tire_smoke_ps_em[0][next_smoke_piece_l].rate=tire_smoke_emission_rate;
						// Before the line, the burnout curve grows puffs to full size; at the line
						// they stay at half.
						if(!dr_at_line) {
							tire_smoke_ps_solm[0][next_smoke_piece_l].size=tiresmoke_burnout_lifetime_size_minmax_curve;
						} else {
							tire_smoke_ps_solm[0][next_smoke_piece_l].size=tiresmoke_lifetime_size_minmax_curve;
						}
						next_smoke_piece_l++;
						if(next_smoke_piece_l>=tire_smoke_pieces) {
							next_smoke_piece_l=0;
						}
					}
				} else if(Random.value<tire_temp) {
					tire_smoke_ps_go[1][next_smoke_piece_r].SetActive(true);
					tire_smoke_ps_go[1][next_smoke_piece_r].transform.position=new Vector3(wheel[0][1].transform.position.x,0f,wheel[0][1].transform.position.z);
					tire_smoke_ps_go[1][next_smoke_piece_r].transform.localScale=new Vector3(1f,1f+Velocity.z*5f,1f);
					tire_smoke_ps_em[1][next_smoke_piece_r].rate=tire_smoke_emission_rate;
					if(!dr_at_line) {
						tire_smoke_ps_solm[1][next_smoke_piece_r].size=tiresmoke_burnout_lifetime_size_minmax_curve;
					} else {
						tire_smoke_ps_solm[1][next_smoke_piece_r].size=tiresmoke_lifetime_size_minmax_curve;
					}
					next_smoke_piece_r++;
					if(next_smoke_piece_r>=tire_smoke_pieces) {
						next_smoke_piece_r=0;
					}
				}
			}
		}
	}

	/// <summary>
	/// Each call restarts one exhaust emitter on a random side, 3 to 4 units behind the engine,
	/// using the side's ring index.
	/// </summary>
	void updateJetSmoke() {
		if(Random.value>=0.5f) {
			tire_smoke_ps_em[0][next_smoke_piece_l].rate=flame_emission_rate;
			tire_smoke_ps[0][next_smoke_piece_l].startSpeed=10f;
			tire_smoke_ps[0][next_smoke_piece_l].startLifetime=0.5f;
			tire_smoke_ps_solm[0][next_smoke_piece_l].size=jet_smoke_lifetime_size_minmax_curve;
			tire_smoke_ps_go[0][next_smoke_piece_l].SetActive(true);
			tire_smoke_ps_go[0][next_smoke_piece_l].transform.position=new Vector3(engine.transform.position.x,engine.transform.position.y,engine.transform.position.z-(3f+Random.value));
			tire_smoke_ps_go[0][next_smoke_piece_l].transform.localScale=new Vector3(1f,1f,1f);
			next_smoke_piece_l++;
			if(next_smoke_piece_l>=tire_smoke_pieces) {
				next_smoke_piece_l=0;
			}
		} else {
			tire_smoke_ps_em[1][next_smoke_piece_r].rate=flame_emission_rate;
			tire_smoke_ps[1][next_smoke_piece_r].startSpeed=10f;
			tire_smoke_ps[1][next_smoke_piece_r].startLifetime=0.5f;
			tire_smoke_ps_solm[1][next_smoke_piece_r].size=jet_smoke_lifetime_size_minmax_curve;
			tire_smoke_ps_go[1][next_smoke_piece_r].SetActive(true);
			tire_smoke_ps_go[1][next_smoke_piece_r].transform.position=new Vector3(engine.transform.position.x,engine.transform.position.y,engine.transform.position.z-(3f+Random.value));
			tire_smoke_ps_go[1][next_smoke_piece_r].transform.localScale=new Vector3(1f,1f,1f);
			next_smoke_piece_r++;
			if(next_smoke_piece_r>=tire_smoke_pieces) {
				next_smoke_piece_r=0;
			}
		}
		add_tire_smoke=false;
	}

	/// <summary>
	/// Runs crash effects each step: flickers both lights, throws new sparks while the wreck slides
	/// on the track, and moves, fades and drops the sparks already shown.
	/// </summary>
	void updateCrashSpark(Vector3 position_a,Vector3 position_b) {
		for(int i=0;i<2;i++) {
			light_flicker_delay[i]-=Time.deltaTime;
			// A dark light waits up to 0.5 s to come back, and a lit one up to 0.05 s before going
			// dark.
			if(!l[i].isActiveAndEnabled) {
				if(light_flicker_delay[i]<0f) {
					light_flicker_delay[i]=Random.value*0.5f;
					l[i].enabled=true;
				}
			} else if(light_flicker_delay[i]<0f) {
				light_flicker_delay[i]=Random.value*0.05f;
				l[i].enabled=false;
			}
		}
		if(Collider.hit_track && !did_explosion) {
			did_explosion=true;
			tire_smokes_to_add=20;
		} else if(!Collider.hit_track) {
			did_explosion=false;
		}
		// Sparks are only added while the wreck moves on all three axes and touches the track. A
		// started car at movement_radius 0.2 throws (int)(0.2 / 0.05) + 1 = 5 sparks, otherwise 1
		// to 3.
		if(d_rb.velocity.x!=0f && d_rb.velocity.y!=0f && d_rb.velocity.z!=0f && Collider.on_track) {
			if(started) {
				tire_smokes_to_add=(int)(movement_radius/0.05f)+1;
			} else {
				tire_smokes_to_add=Random.Range(1,4);
			}
			for(int i=0;i<tire_smokes_to_add;i++) {
				spark[next_spark].transform.position=new Vector3(position_a.x+(Random.value*0.1f-0.05f),0f,position_a.z-Random.value*0.1f);
				l[Random.Range(0,2)].transform.position=spark[next_spark].transform.position;
				spark_v[next_spark].x=d_rb.velocity.x*(Random.Range(0,10)-5)*0.11f;
				spark_v[next_spark].y=0.16f*Random.value;
				spark_v[next_spark].z=d_rb.velocity.z*(Random.Range(0,10)-5)*0.11f;
				spark[next_spark].transform.rotation=Quaternion.Euler(new Vector3(Random.Range(0,360),Random.Range(0,360),Random.Range(0,360)));
				spark[next_spark].transform.localScale=new Vector3(1f,1f,2f);
				spark_a[next_spark]=0.9f+Random.value*0.3f;
				t_col=spark_mr[next_spark].material.color;
				t_col.a=spark_a[next_spark];
				spark_mr[next_spark].material.color=t_col;
				spark_mr[next_spark].enabled=true;
				// 1f / Random.Range(1,3) is 1 or 0.5, choosing one of two texture columns.
				spark_mr[next_spark].material.SetTextureOffset("_MainTex",new Vector2(1f/Random.Range(1,3),1f));
				spark_mr[next_spark].material.SetTextureScale("_MainTex",new Vector2(0.25f,1f));
				next_spark++;
				if(next_spark>=spark_pieces) {
					next_spark=0;
				}
			}
		}
		// Each visible spark moves by its velocity, keeps 90% of its opacity, falls by gravity,
		// and is hidden once below the track.
		for(int i=0;i<spark_pieces;i++) {
			if(spark_mr[i].enabled) {
				l[0].transform.position=spark[i].transform.position;
				t_tmp=spark[i].transform.localPosition;
				t_tmp.x+=spark_v[i].x;
				t_tmp.y+=spark_v[i].y;
				t_tmp.z+=spark_v[i].z;
				spark[i].transform.localPosition=t_tmp;
				spark_a[i]*=0.9f;
				t_col=spark_mr[i].material.color;
				t_col.a=spark_a[i];
				spark_mr[i].material.color=t_col;
				spark_v[i].y+=-0.8f*Time.deltaTime;
				if(spark[i].transform.position.y<0f) {
					spark_mr[i].enabled=false;
					spark_a[i]=1f;
					spark[i].transform.localScale=new Vector3(1f,1f,1f);
				}
			}
		}
		add_spark=false;
	}

	/// <summary>
	/// Fires each of the eight headers on its own countdown, rocking the engine and setting flame,
	/// smoke and light for that header. The countdown reloads at 3 / RPM seconds, so RPM 30 fires
	/// every 0.1 s and reverse at −8.5 about every 0.35 s.
	/// </summary>
	void updateFlame() {
		// The engine's roll eases back to 80% of its signed angle each step after a header rocks
		// it to ±2 degrees.
		engine.transform.rotation=Quaternion.Euler(0f,0f,Mathf.DeltaAngle(0f,engine.transform.rotation.eulerAngles.z)*0.8f);
		for(int i=0;i<2;i++) {
			for(int j=0;j<4;j++) {
				flame_delay[i][j]-=Time.deltaTime;
				if(flame_delay[i][j]<0f) {
					if(i==0) {
						engine.transform.rotation=Quaternion.Euler(0f,0f,-2f);
					} else {
						engine.transform.rotation=Quaternion.Euler(0f,0f,2f);
					}
					// Off the gas, one firing in three shows a flame and the rest stay dark.
					if(!gas) {
						flame_emission_rate.constantMax=300f;
						engineflame_ps_em[i][j].rate=flame_emission_rate;
						engineflame_ps[i][j].startSpeed=3f;
						if(Random.Range(0,3)==0) {
							flame_light[i].transform.position=engineflame_ps_go[i][j].transform.position;
							engineflame_ps_go[i][j].transform.localScale=new Vector3(1f,flame_scale,1f);
							engineflame_ps_colm[i][j].color=flame_minmax_gradient;
							l[i].intensity=0.01f;
							engineflame_ps_go[i][j].SetActive(true);
							engineflame_ps_em[i][j].enabled=true;
						} else {
							engineflame_ps_go[i][j].SetActive(false);
							engineflame_ps_em[i][j].enabled=false;
							engineflame_ps_colm[i][j].color=smoke_minmax_gradient;
							l[i].intensity=0.1f;
						}
					} else {
						engineflame_ps_go[i][j].SetActive(true);
						engineflame_ps_em[i][j].enabled=true;
						if(EngineRpm<0f) {
							flame_scale=1f;
							l[i].intensity=flame_scale;
						} else {
							flame_scale=EngineRpm/60f+Random.value*0.3f;
							l[i].intensity=flame_scale;
						}
						// Precedence is reverse, or clutch below 0.051, or neutral with a 1 in 100
						// chance; then mostly smoke, with a flame flash 1 time in 40.
						if(gear==-1 || clutch_amt<0.051 || gear==0 && Random.Range(0,100)==0) {
							flame_emission_rate.constantMax=accel_amt*10f+400f+3f*clutch_amt;
							engineflame_ps_em[i][j].rate=flame_emission_rate;
							engineflame_ps[i][j].startSpeed=accel_amt*16f+3f;
							if(Random.Range(0,40)==0) {
								flame_light[i].transform.position=engineflame_ps_go[i][j].transform.position;
								engineflame_ps_go[i][j].transform.localScale=new Vector3(1f,flame_scale,1f);
								engineflame_ps_colm[i][j].color=flame_minmax_gradient;
								l[i].intensity=0.2f+accel_amt*0.4f;
							} else {
								l[i].intensity=0f;
								engineflame_ps_go[i][j].transform.localScale=new Vector3(1f,flame_scale,1f);
								engineflame_ps_colm[i][j].color=smoke_minmax_gradient;
							}
						} else {
							flame_emission_rate.constantMax=accel_amt*10f+400f+3f*clutch_amt;
							engineflame_ps_em[i][j].rate=flame_emission_rate;
							engineflame_ps[i][j].startSpeed=accel_amt*20f+3f;
							flame_light[i].transform.position=engineflame_ps_go[i][Random.Range(0,4)].transform.position;
							engineflame_ps_go[i][j].transform.localScale=new Vector3(1f,flame_scale,1f);
							l[i].intensity=1.8f+accel_amt*clutch_amt*0.4f;
							engineflame_ps_colm[i][j].color=flame_minmax_gradient;
						}
					}
					engineflame_ps_go[i][j].transform.rotation=Quaternion.Euler(MLib.motor_flame_rotation[m_type][i].x+Random.Range(0,10),MLib.motor_flame_rotation[m_type][i].y,MLib.motor_flame_rotation[m_type][i].z+Random.Range(0,10));
					if(EngineRpm<0f) {
						flame_delay[i][j]+=1f/(EngineRpm*-0.5f/1.5f);
						// Each firing rolls the car: bank 0 adds −2 × (accel − clutch) and bank 1
						// adds +2 × (accel − clutch), half that in reverse.
						AngularVelocity.z+=(i-0.5f)*2f*(accel_amt-clutch_amt);
					} else {
						flame_delay[i][j]+=1f/(EngineRpm*0.5f/1.5f);
						AngularVelocity.z+=(i-0.5f)*4f*(accel_amt-clutch_amt);
					}
				} else {
					l[i].intensity=0f;
					engineflame_ps_go[i][j].SetActive(false);
					engineflame_ps_em[i][j].enabled=false;
				}
			}
		}
	}

	/// <summary>
	/// Same firing logic as updateFlame for stack exhausts, without rocking the engine or
	/// randomizing the flame direction, because the emitters are fixed to the body.
	/// </summary>
	void updateStack() {
		for(int i=0;i<2;i++) {
			for(int j=0;j<4;j++) {
				flame_delay[i][j]-=Time.deltaTime;
				if(flame_delay[i][j]<0f) {
					if(!gas) {
						flame_emission_rate.constantMax=300f;
						engineflame_ps_em[i][j].rate=flame_emission_rate;
						engineflame_ps[i][j].startSpeed=3f;
						if(Random.Range(0,3)==0) {
							flame_light[i].transform.position=engineflame_ps_go[i][j].transform.position;
							engineflame_ps_go[i][j].transform.localScale=new Vector3(1f,flame_scale,1f);
							engineflame_ps_colm[i][j].color=flame_minmax_gradient;
							l[i].intensity=0.01f;
							engineflame_ps_go[i][j].SetActive(true);
							engineflame_ps_em[i][j].enabled=true;
						} else {
							engineflame_ps_go[i][j].SetActive(false);
							engineflame_ps_em[i][j].enabled=false;
							engineflame_ps_colm[i][j].color=smoke_minmax_gradient;
							l[i].intensity=0.1f;
						}
					} else {
						engineflame_ps_go[i][j].SetActive(true);
						engineflame_ps_em[i][j].enabled=true;
						if(EngineRpm<0f) {
							flame_scale=1f;
							l[i].intensity=flame_scale;
						} else {
							flame_scale=EngineRpm/60f+Random.value*0.3f;
							l[i].intensity=flame_scale;
						}
						if(gear==-1 || clutch_amt<0.051 || gear==0 && Random.Range(0,100)==0) {
							flame_emission_rate.constantMax=accel_amt*10f+400f+3f*clutch_amt;
							engineflame_ps_em[i][j].rate=flame_emission_rate;
							engineflame_ps[i][j].startSpeed=accel_amt*16f+3f;
							if(Random.Range(0,40)==0) {
								flame_light[i].transform.position=engineflame_ps_go[i][j].transform.position;
								engineflame_ps_go[i][j].transform.localScale=new Vector3(1f,flame_scale,1f);
								engineflame_ps_colm[i][j].color=flame_minmax_gradient;
								l[i].intensity=0.2f+accel_amt*0.4f;
							} else {
								l[i].intensity=0f;
								engineflame_ps_go[i][j].transform.localScale=new Vector3(1f,flame_scale,1f);
								engineflame_ps_colm[i][j].color=smoke_minmax_gradient;
							}
						} else {
							flame_emission_rate.constantMax=accel_amt*10f+400f+3f*clutch_amt;
							engineflame_ps_em[i][j].rate=flame_emission_rate;
							engineflame_ps[i][j].startSpeed=accel_amt*20f+3f;
							flame_light[i].transform.position=engineflame_ps_go[i][Random.Range(0,4)].transform.position;
							engineflame_ps_go[i][j].transform.localScale=new Vector3(1f,flame_scale,1f);
							l[i].intensity=1.8f+accel_amt*clutch_amt*0.4f;
							engineflame_ps_colm[i][j].color=flame_minmax_gradient;
						}
					}
					if(EngineRpm<0f) {
						flame_delay[i][j]+=1f/(EngineRpm*-0.5f/1.5f);
						AngularVelocity.z+=(i-0.5f)*2f*(accel_amt-clutch_amt);
					} else {
						flame_delay[i][j]+=1f/(EngineRpm*0.5f/1.5f);
						AngularVelocity.z+=(i-0.5f)*4f*(accel_amt-clutch_amt);
					}
				} else {
					l[i].intensity=0f;
					engineflame_ps_go[i][j].SetActive(false);
					engineflame_ps_em[i][j].enabled=false;
				}
			}
		}
	}

}
