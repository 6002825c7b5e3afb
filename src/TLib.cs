/// <summary>
/// Tyre data, indexed by t_type: 0 slicks, 1 street radial, 2 slick radial. Rates apply per
/// physics step.
/// </summary>
public static class TLib {
	public static readonly int [] tire_cost={800,300,500}; // one set
	public static readonly string [] tire_texture_string={"tire_slick","tire_radial","tire_slick_radial"}; // Texture/Parts/<name>
	public static readonly float [] tire_temp_increase_rate={2f,4f,3f}; // divides spin: lower heats faster
	public static readonly float [] tire_temp_decrease_rate={0.0006f,0.0012f,0.0009f};
	public static readonly float [] tire_damage_rate={0.001f,0.0004f,0.0007f}; // condition lost at full heat
	public static readonly float [] tire_wear_on_spin={0.0003f,0.0001f,0.0002f};
}
