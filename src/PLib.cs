/// <summary>
/// Performance parts, [category][slot]: 0 engine, 1 drivetrain, 2 body, 3 chute and brakes (the
/// same groups as part_condition and the pit). GP_* name the cell {category, slot} of a special part.
/// </summary>
public static class PLib {
	public static readonly int [] GP_RAM={0,0}, GP_IGNIT={0,1}, GP_BOOST={0,2}, GP_NOS={0,3};
	public static readonly int [] GP_TRANS={1,0}, GP_CLUTCH={1,1}, GP_DIFF={1,2}, GP_BAR={2,0};
	public static readonly string [] p_cat_name={"ENGINE","DRIVETRAIN","BODY","CHUTE"};
	public static readonly string [] p_cat_bg_string={"shop_banner_red","shop_banner_blue","shop_banner_grey","shop_banner_purple"}; // Texture/Parts/<name>
	public static readonly string [] p_cat_type={"cat_engine","cat_drivetrain","cat_body","cat_chute"}; // Texture/Parts/<name>
	public static readonly string [][] p_name_string={
		new []{"RAM AIR","IGNITION","BLOWER","NITROUS"},
		new []{"TRANSMISSION","CLUTCH","REAR END","AXLES"},
		new []{"WHEELIE BAR","CARBON BODY","WING","CHASSIS"},
		new []{"CHUTE","TWIN CHUTES","CARBON BRAKES","DATA LOGGER"}
	};
	public static readonly string [][] p_bg_type={ // part icon, Texture/Parts/<name>
		new []{"part_ram","part_ignition","part_blower","part_nos"},
		new []{"part_trans","part_clutch","part_rearend","part_axles"},
		new []{"part_bar","part_carbon","part_wing","part_chassis"},
		new []{"part_chute","part_twinchute","part_brakes","part_logger"}
	};
	public static readonly string [][] p_bg_string=new string [4][]; // part banner: its category's banner
	public static readonly int [][] p_cost_amt={new []{3000,2000,9000,5000},new []{4000,2500,3500,2000},new []{1500,2500,1800,1200},new []{600,1400,2200,900}};
	public static readonly float [][] temp_gain={new []{0.02f,0.01f,0.08f,0.05f},new []{0.03f,0.01f,0.01f,0f},new []{0f,0f,0f,0f},new []{0f,0f,0f,0f}}; // engine heat per step
	public static readonly float [][][] hp_gain_pct=new float [4][][]; // [cat][slot][rpm slot] share of the headroom gained

	static PLib() {
		// Gain per part, and its tilt: positive gives more at high rpm, negative more at low rpm.
		float [] gain={0.05f,0.03f,0.09f,0.02f, 0.03f,0.02f,0.02f,0.015f, 0.01f,0.015f,0.01f,0.01f, 0.005f,0.005f,0.01f,0.005f};
		float [] tilt={0.4f,0f,-0.3f,0f, 0.2f,0f,0f,0f, 0f,0f,0.2f,0f, 0f,0f,0f,0f};
		for(int c=0;c<4;c++) {
			p_bg_string[c]=new string [4];
			hp_gain_pct[c]=new float [4][];
			for(int s=0;s<4;s++) {
				p_bg_string[c][s]=p_cat_bg_string[c];
				hp_gain_pct[c][s]=new float [11];
				for(int k=0;k<11;k++) hp_gain_pct[c][s][k]=gain[c*4+s]*(1f+tilt[c*4+s]*(k-5)/5f);
			}
		}
	}
}
