using UnityEngine;

/// <summary>
/// Motor data, indexed by m_type: 0 small block, 1 blown alcohol, 2 fuel, 3 jet. Offsets are from
/// the engine, except bar_offset, which is from the body.
/// </summary>
public static class MLib {
	public static readonly int [] motor_cost={1500,12000,38000,95000};
	public static readonly string [] motor_shop_string={"engine_small","engine_blown","engine_fuel","engine_jet"}; // Texture/Parts/<name>
	public static readonly string [] motor_m_string={"motor_one","motor_two","motor_three","motor_jet"}; // prefab; the name must hold "motor"
	public static readonly int [] motor_type={0,0,0,1}; // 0 piston, 1 jet
	public static readonly float [][] hp_table={ // hp at the 11 rpm slots; below the 12000 part headroom
		new []{1500f,1750f,2000f,2250f,2500f,2750f,3000f,3200f,3400f,3500f,3400f},
		new []{2400f,2800f,3200f,3600f,4000f,4400f,4800f,5100f,5400f,5600f,5500f},
		new []{3800f,4300f,4800f,5300f,5800f,6300f,6800f,7200f,7600f,7900f,7800f},
		new []{6000f,6100f,6200f,6300f,6400f,6500f,6600f,6700f,6800f,6900f,7000f}
	};
	public static readonly Vector3 [][][] motor_flame_offset=new Vector3 [4][][]; // [m][side][pipe] header pipe ends, set below
	public static readonly Vector3 [][] motor_flame_rotation=new Vector3 [4][]; // [m][side]
	public static readonly Vector3 [] boost_offset={new Vector3(0f,0.5f,-0.2f),new Vector3(0f,0.5f,-0.2f),new Vector3(0f,0.55f,-0.2f),new Vector3(0f,0.45f,-0.5f)};
	public static readonly Vector3 [] ram_offset={new Vector3(0f,0.75f,-0.2f),new Vector3(0f,0.75f,-0.2f),new Vector3(0f,0.8f,-0.2f),new Vector3(0f,0.6f,-0.5f)};
	public static readonly Vector3 [] nos_offset={new Vector3(0.35f,0.2f,-0.2f),new Vector3(0.35f,0.2f,-0.2f),new Vector3(0.38f,0.2f,-0.2f),new Vector3(0.35f,0.2f,-0.6f)};
	public static readonly Vector3 [] ignition_offset={new Vector3(-0.3f,0.35f,-0.4f),new Vector3(-0.3f,0.35f,-0.4f),new Vector3(-0.32f,0.35f,-0.4f),new Vector3(-0.3f,0.3f,-0.7f)};
	public static readonly Vector3 [] bar_offset=new Vector3 [4]; // from the body, behind the rear axle; set below

	static MLib() {
		// Four pipes a side, left at -x, pointing out and up; bigger motors sit a little wider.
		for(int m=0;m<4;m++) {
			motor_flame_offset[m]=new Vector3 [2][];
			for(int s=0;s<2;s++) {
				motor_flame_offset[m][s]=new Vector3 [4];
				for(int p=0;p<4;p++) motor_flame_offset[m][s][p]=new Vector3((s*2-1)*(0.2f+0.02f*m),0.25f,-0.05f-0.1f*p);
			}
			motor_flame_rotation[m]=new []{new Vector3(-30f,-90f,0f),new Vector3(-30f,90f,0f)};
			bar_offset[m]=new Vector3(0f,0.2f,-1.2f);
		}
	}
}
