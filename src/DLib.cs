using UnityEngine;

/// <summary>
/// Car data. Tables indexed [class][car 0..2] are built in the static constructor; body tables are
/// indexed by d_type = model_type[class][car] (0 rail, 1 funny car, 2 altered, 3 bike); sound tables
/// by d_sound_type[d_type][m_type]. Plain data only: no Unity calls, as the game's field initializers
/// read it.
/// </summary>
public static class DLib {
	public static readonly int [] jet_option={0,0,0,0,0,0,0,0,0,1,1,1,1,1,1}; // [class] 1 offers the jet motor; its length is the class count

	// [class][car]
	public static readonly int [][] model_type, wheel_default, wheel_texture_default, motor_default, dragster_default_texture, showroom_cost;
	public static readonly string [][] dragster_m_string, showroom_name;
	public static readonly string [][][] dragster_m_textures_string; // [class][car][paint] Texture/<name> and <name>_normalmap
	public static readonly Vector3 [][] showroomdrs_pos;

	// [d_type]
	public static readonly float [] d_scale={1f,1f,1f,1f};
	public static readonly float [] mass={700f,1100f,1250f,300f}; // stored as 1.5 times this
	public static readonly float [] length=new float [4]; // wheelbase, set below
	public static readonly int [] wheels_axle={2,2,2,2};
	public static readonly Vector3 [][][] wheel_offset=new Vector3 [4][][]; // [d][axle][side 0 left,1 right]; rear z 0, front z = wheelbase
	public static readonly Vector3 [][] wheel_scale=new Vector3 [4][]; // [d][axle] x width, y=z diameter
	public static readonly float [][][] wheel_base_angle_y=new float [4][][]; // [d][axle][side] rear 90, front asin(x/wheelbase)
	public static readonly Vector3 [][][] box_collider_info={ // [d][n] {centre, size}
		new []{new []{new Vector3(0f,0.5f,2.4f),new Vector3(1.2f,0.8f,6.4f)}},
		new []{new []{new Vector3(0f,0.6f,1.4f),new Vector3(1.8f,1.1f,5f)}},
		new []{new []{new Vector3(0f,0.6f,1.3f),new Vector3(1.8f,1.1f,4.4f)}},
		new []{new []{new Vector3(0f,0.5f,0.8f),new Vector3(0.6f,1f,2.6f)}}
	};
	// Engine place from the body (y absolute). x must stay 0: it is also read by m_type.
	public static readonly Vector3 [] motor_offset={new Vector3(0f,0.5f,1f),new Vector3(0f,0.5f,2.2f),new Vector3(0f,0.55f,2.2f),new Vector3(0f,0.35f,0.8f)};
	public static readonly Vector3 [] motor_offset_jet={new Vector3(0f,0.55f,0.9f),new Vector3(0f,0.7f,1f),new Vector3(0f,0.7f,1f),new Vector3(0f,0.5f,0.6f)};
	public static readonly Vector3 [] motor_scale={new Vector3(1f,1f,1f),new Vector3(1f,1f,1f),new Vector3(1f,1f,1f),new Vector3(0.6f,0.6f,0.6f)};
	public static readonly Vector3 [] motor_rotation=new Vector3 [4];
	public static readonly int [] motor_type={0,1,0,0}; // 0 open engine, header flames; 1 hidden engine, stack flames (other values leave the flame lights unmade)
	public static readonly Vector3 [][] stack_flame_offset={ // [d][side], read only for motor_type 1
		new []{new Vector3(-0.3f,0.8f,1.2f),new Vector3(0.3f,0.8f,1.2f)},
		new []{new Vector3(-0.45f,0.95f,1.6f),new Vector3(0.45f,0.95f,1.6f)},
		new []{new Vector3(-0.45f,0.95f,2f),new Vector3(0.45f,0.95f,2f)},
		new []{new Vector3(-0.15f,0.5f,0.6f),new Vector3(0.15f,0.5f,0.6f)}
	};
	public static readonly bool [] is_moto={false,false,false,true};
	public static readonly bool [] is_rail={true,false,false,false};
	public static readonly bool [] do_z_shake={true,true,true,false};
	public static readonly int [][] d_sound_type={new []{0,1,1,2},new []{0,1,1,2},new []{0,1,1,2},new []{3,3,3,2}}; // [d][m_type]
	public static readonly Vector3 [] cockpit_view_position={new Vector3(0f,1f,0.3f),new Vector3(0f,1.05f,0.2f),new Vector3(0f,1.05f,0.6f),new Vector3(0f,1.2f,0.6f)};
	public static readonly float [] cockpit_view_fov={60f,55f,55f,65f};

	// [sound set] 0 small block, 1 fuel, 2 jet, 3 bike
	public static readonly string [][] dr_audio_clip_string={ // Audio/<name>: idle pop, idle background, launch, firing pulse, pass-by, shut-off
		new []{"v8","v8bg","v8start","v8fire","v8doppler","v8stop"},
		new []{"anfo","anfobg","afostart","afo","afodoppler","afostop"},
		new []{"jet","jetbg","jetstart","jetfire","jetdoppler","jetstop"},
		new []{"bike","bikebg","bikestart","bikefire","bikedoppler","bikestop"}
	};
	public static readonly float [] fo_delay={0.12f,0.07f,0.2f,0.09f}; // seconds between firing pulses
	public static readonly float [] idle_clip_delay={0.5f,0.4f,0.8f,0.35f}; // seconds between idle clips

	static DLib() {
		// Wheels per body: wheelbase, rear x, rear diameter, rear width, front x, front diameter, front width.
		float [][] w={new []{5f,0.6f,0.7f,0.45f,0.3f,0.3f,0.08f},new []{3.2f,0.6f,0.7f,0.45f,0.55f,0.45f,0.15f},new []{2.8f,0.6f,0.65f,0.4f,0.6f,0.45f,0.18f},new []{1.7f,0f,0.55f,0.18f,0f,0.5f,0.1f}};
		for(int d=0;d<4;d++) {
			float[] b=w[d];
			float a=(float)(System.Math.Asin(b[4]/b[0])*180.0/System.Math.PI);
			length[d]=b[0];
			wheel_offset[d]=new []{new []{new Vector3(-b[1],b[2]/2f,0f),new Vector3(b[1],b[2]/2f,0f)},new []{new Vector3(-b[4],b[5]/2f,b[0]),new Vector3(b[4],b[5]/2f,b[0])}};
			wheel_scale[d]=new []{new Vector3(b[3],b[2],b[2]),new Vector3(b[6],b[5],b[5])};
			wheel_base_angle_y[d]=new []{new []{90f,90f},new []{-a,a}};
		}
		// Classes come in tiers of 3; each class offers three different bodies. Car [0][0] is the free
		// starter; prices grow 30% a class and 25% a car within the class.
		string [] body={"rail","funny","altered","bike"}, body_name={"RAIL","FUNNY CAR","ALTERED","BIKE"};
		string [] tier={"BRACKET","SPORTSMAN","PRO","TOP","UNLIMITED"}, roman={"I","II","III"};
		Vector3 [] pos={new Vector3(-1.8f,0f,1.8f),new Vector3(0f,0f,0f),new Vector3(1.8f,0f,-1.8f)}; // across the showroom camera's view
		int n=jet_option.Length;
		model_type=new int [n][]; wheel_default=new int [n][]; wheel_texture_default=new int [n][]; motor_default=new int [n][];
		dragster_default_texture=new int [n][]; showroom_cost=new int [n][]; dragster_m_string=new string [n][]; showroom_name=new string [n][];
		dragster_m_textures_string=new string [n][][]; showroomdrs_pos=new Vector3 [n][];
		float price=10000f;
		for(int c=0;c<n;c++,price*=1.3f) {
			model_type[c]=new int [3]; wheel_default[c]=new int [3]; wheel_texture_default[c]=new int [3]; motor_default[c]=new int [3];
			dragster_default_texture[c]=new int [3]; showroom_cost[c]=new int [3]; dragster_m_string[c]=new string [3]; showroom_name[c]=new string [3];
			dragster_m_textures_string[c]=new string [3][];
			showroomdrs_pos[c]=pos;
			for(int i=0;i<3;i++) {
				int d=(c+i)%4;
				model_type[c][i]=d;
				dragster_m_string[c][i]="dragster_"+body[d];
				dragster_m_textures_string[c][i]=new []{body[d]+"_red",body[d]+"_blue",body[d]+"_black"};
				dragster_default_texture[c][i]=(c+i)%3;
				wheel_default[c][i]=d==3?1:0;
				wheel_texture_default[c][i]=c%2;
				motor_default[c][i]=c/6; // stock motor 0, 1 from class 6, 2 from class 12
				showroom_cost[c][i]=c+i==0?0:(int)(price*(1f+0.25f*i)/100f)*100;
				showroom_name[c][i]=tier[c/3]+" "+body_name[d]+" "+roman[c%3];
			}
		}
	}
}
